namespace AxSOFTLOCX6Lib
{
	/// <summary>
	/// Arguments of the current licence status event.
	/// </summary>
	public class _DSoftlocx6Events_CurrentStatusEvent
	{
		public string status;
		public int level;
		public string serial;
		public string expireVal;

		public _DSoftlocx6Events_CurrentStatusEvent(string status, int level, string serial, string expireVal)
		{
			this.status = status;
			this.level = level;
			this.serial = serial;
			this.expireVal = expireVal;
		}
	}
}
