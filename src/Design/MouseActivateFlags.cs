namespace ObriRex.Navigator.Design
{
    /// <summary>
    /// Mouse activateflags enum
    /// </summary>
    internal enum MouseActivateFlags
    {
        /// <summary>
        /// ma activate
        /// </summary>
        MA_ACTIVATE = 1,
        /// <summary>
        /// ma activateandeat
        /// </summary>
        MA_ACTIVATEANDEAT = 2,
        /// <summary>
        /// ma no activate
        /// </summary>
        MA_NOACTIVATE = 3,
        /// <summary>
        /// ma no activateand eat
        /// </summary>
        MA_NOACTIVATEANDEAT = 4
    }
}
