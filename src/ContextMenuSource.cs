namespace ObriRex.Navigator
{
	/// <summary>
	/// Context menu source enum
	/// </summary>
    public enum ContextMenuSource
    {
		/// <summary>
		/// No context menus
		/// </summary>
        None,
		/// <summary>
		/// From parent
		/// </summary>
        Parent,
		/// <summary>
		/// From local
		/// </summary>
        Local
    }
}
