namespace ObriRex.Navigator
{
	/// <summary>
	/// Panel dock enum
	/// </summary>
    public enum GroupPanelDock
    {
		/// <summary>
		/// Dock group panel to top
		/// </summary>
        Top,
		/// <summary>
		/// Dock group panel to bottom
		/// </summary>
        Bottom
    }
}
