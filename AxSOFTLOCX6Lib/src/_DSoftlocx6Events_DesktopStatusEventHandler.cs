/*
 * Handler signature for the DesktopStatus event: sender plus its event object.
 */
namespace AxSOFTLOCX6Lib
{
	public delegate void _DSoftlocx6Events_DesktopStatusEventHandler(object sender, _DSoftlocx6Events_DesktopStatusEvent e);
}
