namespace ObriRex.Navigator
{
    /// <summary>
    /// Nodes and tabs style source enum
    /// </summary>
    public enum NodeStyleSource
    {
        /// <summary>
        /// Default
        /// </summary>
        Default,
        /// <summary>
        /// Group
        /// </summary>
        Group,
        /// <summary>
        /// Parent
        /// </summary>
        Parent,
        /// <summary>
        /// Local
        /// </summary>
        Local
    }
}
