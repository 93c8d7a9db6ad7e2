namespace ObriRex.Navigator
{
	/// <summary>
	/// Group size enum
	/// </summary>
    public enum GroupSize
    {
		/// <summary>
		/// Normal
		/// </summary>
        Normal = 26,
		/// <summary>
		/// Small
		/// </summary>
        Small = 18,
		/// <summary>
		/// Large
		/// </summary>
        Large = 34
    }
}
