namespace ObriRex.Navigator
{
    /// <summary>
    /// Border style enum
    /// </summary>
    public enum BorderStyle
    {
        /// <summary>
        /// Represents no border
        /// </summary>
        None,
        /// <summary>
        /// Represents a dot border
        /// </summary>
        Dot,
        /// <summary>
        /// Represents a solid border
        /// </summary>
        Solid,
        /// <summary>
        /// Represents a raised border
        /// </summary>
        Raised,
        /// <summary>
        /// Represents a sunken border
        /// </summary>
        Sunken
    }
}
