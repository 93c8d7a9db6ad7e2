using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Xunit;

namespace ObriRex.Navigator.Tests
{
	/// <summary>
	/// The property editors, reached as the property grid reaches them, through the
	/// properties' TypeConverter and Editor attributes.
	/// </summary>
	public class EditorTests
	{
		/// <summary>
		/// The property grid's side: the edited instance, and the editor service whose drop-down
		/// or dialog the test drives as the user would.
		/// </summary>
		class Grid : ITypeDescriptorContext, IWindowsFormsEditorService
		{
			public object Edited;
			public Action<Control> OnDropDown;
			public Action<Form> OnDialog;

			public IContainer Container { get { return null; } }
			public object Instance { get { return Edited; } }
			public PropertyDescriptor PropertyDescriptor { get { return null; } }
			public bool OnComponentChanging() { return true; }
			public void OnComponentChanged() { }
			public object GetService(Type oType) { return oType == typeof(IWindowsFormsEditorService) ? this : null; }
			public void CloseDropDown() { }
			public void DropDownControl(Control oControl) { OnDropDown(oControl); }
			public DialogResult ShowDialog(Form oForm)
			{
				// Shown modally; the user's part runs once it is up, and the dialog is closed if
				// that part left it open.
				oForm.Shown += delegate
				{
					try { OnDialog(oForm); }
					finally { if (oForm.Visible) oForm.Close(); }
				};
				return oForm.ShowDialog();
			}
		}

		static Control Find(Control oParent, Type oType, string sText)
		{
			foreach (Control oChild in oParent.Controls)
			{
				if (oType.IsInstanceOfType(oChild) && (sText == null || oChild.Text == sText))
					return oChild;
				Control oFound = Find(oChild, oType, sText);
				if (oFound != null)
					return oFound;
			}
			return null;
		}

		/// <summary>
		/// A navigator whose GroupImageList holds a blank and a red image, with group "Mail".
		/// </summary>
		static Group CreateGroup()
		{
			Navigator oNavigator = new Navigator();
			ImageList oImages = new ImageList();
			oImages.Images.Add(new Bitmap(16, 16));
			Bitmap oRed = new Bitmap(16, 16);
			using (Graphics g = Graphics.FromImage(oRed))
				g.Clear(Color.Red);
			oImages.Images.Add(oRed);
			oNavigator.GroupImageList = oImages;
			return oNavigator.Groups.Add("Mail");
		}

		[Fact]
		public void ImageIndexOffersAndPaintsTheGroupsImages()
		{
			Group oGroup = CreateGroup();
			PropertyDescriptor oProperty = TypeDescriptor.GetProperties(oGroup)["ImageIndex"];
			Grid oGrid = new Grid { Edited = oGroup };

			// The converter offers "(none)" and each image of the list.
			TypeConverter oConverter = oProperty.Converter;
			Assert.Equal(new object[] { -1, 0, 1 }, new System.Collections.ArrayList(oConverter.GetStandardValues(oGrid)).ToArray());
			Assert.Equal("(none)", oConverter.ConvertToString(oGrid, -1));
			Assert.Equal(1, oConverter.ConvertFromString(oGrid, "1"));

			// The editor paints the image of the index beside the value.
			UITypeEditor oEditor = (UITypeEditor)oProperty.GetEditor(typeof(UITypeEditor));
			Assert.True(oEditor.GetPaintValueSupported(oGrid));
			using (Bitmap oBitmap = new Bitmap(20, 14))
			{
				using (Graphics g = Graphics.FromImage(oBitmap))
					oEditor.PaintValue(new PaintValueEventArgs(oGrid, 1, g, new Rectangle(1, 1, 18, 12)));
				Assert.Equal(Color.Red.ToArgb(), oBitmap.GetPixel(10, 7).ToArgb());
			}
		}

		[Fact]
		public void ImageIndexWithSeveralGroupsNoNavigatorOrABadIndex()
		{
			Group oGroup = CreateGroup();
			PropertyDescriptor oProperty = TypeDescriptor.GetProperties(oGroup)["ImageIndex"];

			// Several groups edited at once: the first one's list.
			Assert.Equal(3, oProperty.Converter.GetStandardValues(new Grid { Edited = new object[] { oGroup, new Group() } }).Count);

			// A group outside any navigator has no list, only "(none)".
			Assert.Equal(new object[] { -1 }, new System.Collections.ArrayList(oProperty.Converter.GetStandardValues(new Grid { Edited = new Group() })).ToArray());

			// An index outside the list paints nothing.
			UITypeEditor oEditor = (UITypeEditor)oProperty.GetEditor(typeof(UITypeEditor));
			using (Bitmap oBitmap = new Bitmap(20, 14))
			{
				using (Graphics g = Graphics.FromImage(oBitmap))
				{
					g.Clear(Color.White);
					oEditor.PaintValue(new PaintValueEventArgs(new Grid { Edited = oGroup }, 2, g, new Rectangle(1, 1, 18, 12)));
				}
				Assert.Equal(Color.White.ToArgb(), oBitmap.GetPixel(10, 7).ToArgb());
			}
		}

		[Fact]
		public void ColorEditorPicksAColourInItsDropDown()
		{
			GroupStyle oStyle = new GroupStyle();
			UITypeEditor oEditor = (UITypeEditor)TypeDescriptor.GetProperties(oStyle)["BackColor"].GetEditor(typeof(UITypeEditor));
			Assert.Equal(UITypeEditorEditStyle.DropDown, oEditor.GetEditStyle(null));
			Assert.True(oEditor.GetPaintValueSupported(null));

			// The user picks Red in the drop-down's list of web colours.
			Grid oGrid = new Grid { Edited = oStyle };
			oGrid.OnDropDown = delegate(Control oDropDown)
			{
				ListBox oList = (ListBox)Find(Find(oDropDown, typeof(TabPage), "Web"), typeof(ListBox), null);
				oList.SelectedIndex = oList.Items.IndexOf(Color.Red);
			};
			Assert.Equal(Color.Red, oEditor.EditValue(oGrid, oGrid, Color.Blue));
		}

		[Fact]
		public void GroupCollectionEditorReordersTheGroups()
		{
			Navigator oNavigator = new Navigator();
			Group oMail = oNavigator.Groups.Add("Mail");
			Group oNotes = oNavigator.Groups.Add("Notes");
			Group oTasks = oNavigator.Groups.Add("Tasks");

			// In the editor's dialog the user selects Notes, moves it up, removes Tasks and
			// presses OK.
			Grid oGrid = new Grid { Edited = oNavigator };
			oGrid.OnDialog = delegate(Form oDialog)
			{
				ListBox oList = (ListBox)Find(oDialog, typeof(ListBox), null);
				oList.ClearSelected();
				oList.SelectedIndex = 1;
				((Button)Find(oDialog, typeof(Button), "Up")).PerformClick();
				oList.ClearSelected();
				oList.SelectedIndex = 2;
				((Button)Find(oDialog, typeof(Button), "Remove")).PerformClick();
				((Button)Find(oDialog, typeof(Button), "OK")).PerformClick();
			};
			object oResult = new ObriRex.Navigator.GroupCollectionEditor().EditValue(oGrid, oGrid, oNavigator.Groups);

			Assert.Same(oNavigator.Groups, oResult);
			Assert.Equal(new Group[] { oNotes, oMail }, oNavigator.Groups.ToGroupArray());
			Assert.Same(oNavigator, oNotes.Navigator);
		}
	}
}
