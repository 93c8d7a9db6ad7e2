namespace ObriRex.Navigator.Design
{
	/// <summary>
	/// Cursors enum
	/// </summary>
    internal enum Cursors : uint
    { 
		/// <summary>
		/// Arrow
		/// </summary>
		IDC_ARROW       = 32512,
		/// <summary>
		/// I beam
		/// </summary>
		IDC_IBEAM       = 32513,
		/// <summary>
		/// Wait
		/// </summary>
		IDC_WAIT        = 32514,
		/// <summary>
		/// Cross
		/// </summary>
		IDC_CROSS       = 32515,
		/// <summary>
		/// Up arrow 
		/// </summary>
		IDC_UPARROW     = 32516,
		/// <summary>
		/// Size
		/// </summary>
		IDC_SIZE        = 32640,
		/// <summary>
		/// Icon
		/// </summary>
		IDC_ICON        = 32641,
		/// <summary>
		/// SizeNWSE
		/// </summary>
		IDC_SIZENWSE    = 32642,
		/// <summary>
		/// SizeNESW
		/// </summary>
		IDC_SIZENESW    = 32643,
		/// <summary>
		/// SizeWE
		/// </summary>
		IDC_SIZEWE      = 32644,
		/// <summary>
		/// SizeNS
		/// </summary>
		IDC_SIZENS      = 32645,
		/// <summary>
		/// SizeAll
		/// </summary>
		IDC_SIZEALL     = 32646,
		/// <summary>
		/// No
		/// </summary>
		IDC_NO          = 32648,   /*not in win3.1 */
		/// <summary>
		/// Hand
		/// </summary>
		IDC_HAND        = 32649, /* not in Win3.1 */
		/// <summary>
		/// APP starting
		/// </summary>
		IDC_APPSTARTING = 32650, /* not in Win3.1 */
		/// <summary>
		/// Help
		/// </summary>
		IDC_HELP        = 32651
    }
}
