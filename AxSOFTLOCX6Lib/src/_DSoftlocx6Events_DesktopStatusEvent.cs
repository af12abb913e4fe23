namespace AxSOFTLOCX6Lib
{
	/// <summary>
	/// Arguments of the desktop licence status event.
	/// </summary>
	public class _DSoftlocx6Events_DesktopStatusEvent
	{
		public string status;
		public int level;
		public string serial;
		public string expireVal;

		public _DSoftlocx6Events_DesktopStatusEvent(string status, int level, string serial, string expireVal)
		{
			this.status = status;
			this.level = level;
			this.serial = serial;
			this.expireVal = expireVal;
		}
	}
}
