namespace ObriRex.Navigator
{
    /// <summary>
    /// Node drop mode enum
    /// </summary>
    internal enum NodeDropMode
    {
        /// <summary>
        /// Drop under
        /// </summary>
        DropUnder,
        /// <summary>
        /// Drop in front
        /// </summary>
        DropInfront,
        /// <summary>
        /// Drop after
        /// </summary>
        DropAfter,
        /// <summary>
        /// Drop left
        /// </summary>
        DropLeft,
        /// <summary>
        /// Drop right
        /// </summary>
        DropRight
    }
}
