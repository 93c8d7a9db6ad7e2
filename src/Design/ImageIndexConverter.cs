namespace ObriRex.Navigator.Design
{
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Converter of a group's image index: -1 shows as "(none)", and the standard values are -1
	/// and every index of the edited object's ImageList.
	/// </summary>
	internal class ImageIndexConverter : System.Windows.Forms.ImageIndexConverter
	{
		/// <summary>
		/// Gets -1 and the indexes 0 to Images.Count - 1 of the edited object's ImageList.
		/// </summary>
		/// <param name="context">context of the edited property</param>
		/// <returns>the image indexes</returns>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			ImageList oImageList = GetImageList(context);
			int nCount = (oImageList != null) ? oImageList.Images.Count : 0;
			int[] aValues = new int[nCount + 1];
			for (int i = 0; i < aValues.Length; i++)
			{
				aValues[i] = i - 1;
			}
			return new StandardValuesCollection(aValues);
		}

		/// <summary>
		/// Gets the ImageList property of the edited object (the first one when several are
		/// edited), or null when there is none.
		/// </summary>
		/// <param name="context">context of the edited property</param>
		/// <returns>the image list or null</returns>
		internal static ImageList GetImageList(ITypeDescriptorContext context)
		{
			if (context == null || context.Instance == null)
				return null;
			object oInstance = context.Instance;
			if (oInstance is object[])
				oInstance = ((object[])oInstance)[0];

			PropertyDescriptor oProperty = TypeDescriptor.GetProperties(oInstance)["ImageList"];
			if (oProperty == null || oProperty.PropertyType != typeof(ImageList))
				return null;
			try
			{
				return (ImageList)oProperty.GetValue(oInstance);
			}
			catch
			{
				// Group.ImageList throws while the group has no navigator.
				return null;
			}
		}
	}
}
