namespace ObriRex.Navigator.Design
{
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Windows.Forms;

	/// <summary>
	/// Editor of a group's image index: paints the image of the index from the edited object's
	/// ImageList beside the value. The values themselves come from ImageIndexConverter.
	/// </summary>
	internal class ImageIndexEditor : UITypeEditor
	{
		/// <summary>
		/// The value is painted.
		/// </summary>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Draws Images[index] in the given bounds when the index is valid.
		/// </summary>
		public override void PaintValue(PaintValueEventArgs e)
		{
			ImageList oImageList = ImageIndexConverter.GetImageList(e.Context);
			if (oImageList == null || !(e.Value is int))
				return;
			int nIndex = (int)e.Value;
			if (nIndex >= 0 && nIndex < oImageList.Images.Count)
				e.Graphics.DrawImage(oImageList.Images[nIndex], e.Bounds);
		}
	}
}
