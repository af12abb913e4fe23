/*
 * Defines two public severity values; ERROR is zero, so an unset or default value reads as ERROR.
 */
namespace ObreVia
{
	public enum VALIDATION_ERRORTYPE
	{
		ERROR = 0x0,
		WARNING = 0x1,
	}
}
