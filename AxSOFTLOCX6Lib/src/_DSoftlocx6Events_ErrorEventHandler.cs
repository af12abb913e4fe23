/*
 * Handler signature for the Error event: sender plus its event object.
 */
namespace AxSOFTLOCX6Lib
{
	public delegate void _DSoftlocx6Events_ErrorEventHandler(object sender, _DSoftlocx6Events_ErrorEvent e);
}
