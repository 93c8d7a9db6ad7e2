namespace ObriRex.Navigator.Design
{
	using System.Drawing.Design;

	/// <summary>
	/// Editor of the colour properties of the styles and the group panel: the framework's
	/// drop-down colour picker, with a colour swatch painted in the property grid.
	/// </summary>
	internal class ColorUIEditor : ColorEditor
	{
	}
}
