namespace ObriRex.Navigator
{
    /// <summary>
    /// Area background fill style enum
    /// </summary>
    internal enum AreaFillStyle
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
        /// Diagonal forward fading
        /// </summary>
        DiagonalForward,
        /// <summary>
        /// Diagonal backward fading
        /// </summary>
        DiagonalBackward,
        /// <summary>
        /// Vista fading
        /// </summary>
        VistaFading,
        /// <summary>
        /// Vertical fading 2
        /// </summary>
        VerticalFading2
    }
}
