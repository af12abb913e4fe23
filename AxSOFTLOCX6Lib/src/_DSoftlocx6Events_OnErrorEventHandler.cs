/*
 * Handler signature for the OnError event: sender plus its event object.
 */
namespace AxSOFTLOCX6Lib
{
	public delegate void _DSoftlocx6Events_OnErrorEventHandler(object sender, _DSoftlocx6Events_OnErrorEvent e);
}
