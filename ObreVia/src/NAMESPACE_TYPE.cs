/*
 * Names three namespace kinds with fixed integer values 0, 1 and 2.
 */
namespace ObreVia
{
	public enum NAMESPACE_TYPE
	{
		Document = 0,
		External = 1,
		Nothing = 2
	}
}
