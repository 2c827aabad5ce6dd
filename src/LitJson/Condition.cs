namespace LitJson
{
	/// <summary>
	/// Parser states for the table of allowed tokens.
	/// </summary>
	internal enum Condition
	{
		InArray = 0,
		InObject = 1,
		NotAProperty = 2,
		Property = 3,
		Value = 4
	}
}
