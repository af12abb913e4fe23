/*
 * Handler signature for the NetworkLicenseStatus event: sender plus its event object.
 */
namespace AxSOFTLOCX6Lib
{
	public delegate void _DSoftlocx6Events_NetworkLicenseStatusEventHandler(object sender, _DSoftlocx6Events_NetworkLicenseStatusEvent e);
}
