namespace ObriRex.Navigator
{
    /// <summary>
    /// Group drop mode enum
    /// </summary>
    internal enum GroupDropMode
    {
        /// <summary>
        /// Drop in front
        /// </summary>
        DropInfront,
        /// <summary>
        /// Drop after
        /// </summary>
        DropAfter
    }
}
