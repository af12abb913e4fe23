/*
 * Names four XML node kinds with fixed integer values 0 through 3.
 */
namespace ObreVia
{
	public enum XMLNODE_TYPE
	{
		Element = 0,
		Attribute = 1,
		SimpleType = 2,
		ComplexType = 3
	}
}
