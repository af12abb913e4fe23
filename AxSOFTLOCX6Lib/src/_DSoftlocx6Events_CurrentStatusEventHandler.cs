/*
 * Handler signature for the CurrentStatus event: sender plus its event object.
 */
namespace AxSOFTLOCX6Lib
{
	public delegate void _DSoftlocx6Events_CurrentStatusEventHandler(object sender, _DSoftlocx6Events_CurrentStatusEvent e);
}
