namespace ObriRex.Navigator
{
    /// <summary>
    /// Node, tab, group fill style enum
    /// </summary>
    public enum FillStyle
    {
        /// <summary>
        /// Flat fill
        /// </summary>
        Flat,
        /// <summary>
        /// Vertical fading
        /// </summary>
        VerticalFading,
        /// <summary>
        /// Horizontal fading
        /// </summary>
        HorizontalFading,
        /// <summary>
        /// Tab vertical fading
        /// </summary>
        TabVerticalFading,
        /// <summary>
        /// Tab horizontal fading
        /// </summary>
        TabHorizontalFading,
        /// <summary>
        /// Group vertical fading
        /// </summary>
        GroupVerticalFading,
        /// <summary>
        /// Group horizontal fading
        /// </summary>
        GroupHorizontalFading,
        /// <summary>
        /// Vista fading
        /// </summary>
        VistaFading,
        /// <summary>
        /// Tab vista fading
        /// </summary>
        TabVistaFading,
        /// <summary>
        /// Group vista fading
        /// </summary>
        GroupVistaFading
    }
}
