namespace ObriRex.Navigator
{
    /// <summary>
    /// Paragraph alignment enum
    /// </summary>
    internal enum ParagraphAlignment
    {
        /// <summary>
        /// Alignment left
        /// </summary>
        Left,
        /// <summary>
        /// Alignment center
        /// </summary>
        Center,
        /// <summary>
        /// Alignment right
        /// </summary>
        Right,
        /// <summary>
        /// Alignment full
        /// </summary>
        Full
    }

    /// <summary>
    /// Paragraph vertical alignment enum
    /// </summary>
    internal enum ParagraphVerticalAlignment
    {
        /// <summary>
        /// Alignment top
        /// </summary>
        Top,
        /// <summary>
        /// Alignment center
        /// </summary>
        Center,
        /// <summary>
        /// Alignment bottom
        /// </summary>
        Bottom
    }
}
