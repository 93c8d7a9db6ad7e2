namespace ObriRex.Navigator
{
    /// <summary>
    /// Navigator theme enum
    /// </summary>
    public enum NavigatorTheme
    {
        /// <summary>
        /// Classic
        /// </summary>
        Classic,
        /// <summary>
        /// Messenger
        /// </summary>
        Messenger,
        /// <summary>
        /// Windows XP
        /// </summary>
        WindowsXP
    }
}
