namespace ObriRex.Navigator
{
	/// <summary>
	/// Underline style enum
	/// </summary>
    public enum UnderlineStyle
    {
		/// <summary>
		/// Solid
		/// </summary>
        Solid = 1,
		/// <summary>
		/// Dot
		/// </summary>
        Dot = 2,
		/// <summary>
		/// Dash
		/// </summary>
        Dash = 3,
		/// <summary>
		/// Tilde
		/// </summary>
        Tilde = 4
    }
}
