namespace ObriRex.Navigator
{
    /// <summary>
    /// Group panel background fill style enum
    /// </summary>
    public enum GroupPanelFillStyle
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
        /// Forward diagonal fading
        /// </summary>
        ForwardDiagonalFading,
        /// <summary>
        /// Backward diagonal fading
        /// </summary>
        BackwardDiagonalFading
    }
}
