namespace AxSOFTLOCX6Lib
{
	/// <summary>
	/// Arguments of the registration status event.
	/// </summary>
	public class _DSoftlocx6Events_RegisterstatusEvent
	{
		public string status;
		public int level;

		public _DSoftlocx6Events_RegisterstatusEvent(string status, int level)
		{
			this.status = status;
			this.level = level;
		}
	}
}
