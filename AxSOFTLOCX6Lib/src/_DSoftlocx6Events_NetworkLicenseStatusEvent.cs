namespace AxSOFTLOCX6Lib
{
	/// <summary>
	/// Arguments of the network licence status event.
	/// </summary>
	public class _DSoftlocx6Events_NetworkLicenseStatusEvent
	{
		public string status;
		public string unc;
		public string netLicenses;

		public _DSoftlocx6Events_NetworkLicenseStatusEvent(string status, string unc, string netLicenses)
		{
			this.status = status;
			this.unc = unc;
			this.netLicenses = netLicenses;
		}
	}
}
