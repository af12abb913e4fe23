namespace ObreVia
{
	public enum NAMESPACE_TYPE
	{
		/// <summary>
		/// External and Nothing share the value 1, so they compare equal and cannot be told apart.
		/// </summary>
		Document = 0,
		External = 1,
		Nothing = 1
	}
}
