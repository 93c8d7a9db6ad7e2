namespace ObriRex.Navigator
{
    /// <summary>
    /// Node tab selected background fill style enum
    /// </summary>
    public enum SelectedFillStyle
    {
        /// <summary>
        /// Flat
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
        /// Vista fading
        /// </summary>
        VistaFading
    }
}
