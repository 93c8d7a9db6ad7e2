namespace ObriRex.Navigator
{
	/// <summary>
	/// Line style enum
	/// </summary>
    public enum LineStyle
    {
		/// <summary>
		/// Dot
		/// </summary>
        Dot = 1,
		/// <summary>
		/// Solid
		/// </summary>
        Solid = 2
    }
}
