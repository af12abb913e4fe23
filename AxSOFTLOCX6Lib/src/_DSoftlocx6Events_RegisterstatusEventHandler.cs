/*
 * Handler signature for the Registerstatus event: sender plus its event object.
 */
namespace AxSOFTLOCX6Lib
{
	public delegate void _DSoftlocx6Events_RegisterstatusEventHandler(object sender, _DSoftlocx6Events_RegisterstatusEvent e);
}
