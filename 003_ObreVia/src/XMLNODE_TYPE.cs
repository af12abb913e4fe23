namespace ObreVia
{
	public enum XMLNODE_TYPE
	{
		Element = 0,
		Attribute = 1,
		/// <summary>
		/// SimpleType and ComplexType share the value 2, so they compare equal.
		/// </summary>
		SimpleType = 2,
		ComplexType = 2
	}
}
