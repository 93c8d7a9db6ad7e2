namespace ObriRex.Navigator
{
    /// <summary>
    /// Algorithm enum
    /// </summary>
    internal enum PAlgorithm
    {
        /// <summary>
        /// A
        /// </summary>
        A = 1,
        /// <summary>
        /// B
        /// </summary>
        B = 2,
        /// <summary>
        /// C
        /// </summary>
        C = 3
    }
}
