namespace AxSOFTLOCX6Lib
{
	/// <summary>
	/// Arguments of the OnError event.
	/// </summary>
	public class _DSoftlocx6Events_OnErrorEvent
	{
		public int errorCode;
		public string errorMessage;

		public _DSoftlocx6Events_OnErrorEvent(int errorCode, string errorMessage)
		{
			this.errorCode = errorCode;
			this.errorMessage = errorMessage;
		}
	}
}
