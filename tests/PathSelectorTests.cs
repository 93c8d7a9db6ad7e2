using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ObriRex.Navigator.Tests
{
	/// <summary>
	/// NavigatorPathSelector paints the selected path, and its drop-downs select a group or
	/// a node. The selector is not behind the licence gate, so it is painted and clicked as such.
	/// </summary>
	public class PathSelectorTests
	{
		/// <summary>
		/// The selector with its paint and mouse handlers callable, as the window calls them.
		/// </summary>
		class Selector : NavigatorPathSelector
		{
			public Bitmap Paint()
			{
				Bitmap oBitmap = new Bitmap(Width, Height);
				using (Graphics g = Graphics.FromImage(oBitmap))
				{
					g.Clear(Color.White);
					OnPaint(new PaintEventArgs(g, new Rectangle(0, 0, Width, Height)));
				}
				return oBitmap;
			}

			/// <summary>
			/// Moves the pointer to x (which picks the label or the arrow part) and releases the
			/// button there.
			/// </summary>
			public void Click(int x)
			{
				OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, x, 5, 0));
				OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, 5, 0));
			}

			/// <summary>
			/// The painted hit areas in their order from left to right: a Group, a Node, or null for
			/// the leading button.
			/// </summary>
			public SortedList Areas()
			{
				Hashtable oMap = (Hashtable)typeof(NavigatorPathSelector).GetField("m_MapBtn2Node", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
				SortedList aAreas = new SortedList();
				foreach (DictionaryEntry oEntry in oMap)
					aAreas.Add(((Rectangle)oEntry.Key).X, oEntry);
				return aAreas;
			}

			public Rectangle AreaOf(object oItem)
			{
				foreach (DictionaryEntry oEntry in Areas().Values)
					if (oEntry.Value == oItem)
						return (Rectangle)oEntry.Key;
				return Rectangle.Empty;
			}

			/// <summary>
			/// Clicks at x, which opens a drop-down menu; from inside the menu's own message loop the
			/// item with the given text is clicked and the menu closed, as a user picks it.
			/// </summary>
			public void Pick(int x, string sItem)
			{
				BeginInvoke((Action)delegate
				{
					Hashtable oItems = (Hashtable)typeof(NavigatorPathSelector).GetField("m_MapItem2Node", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
					foreach (MenuItem oItem in new ArrayList(oItems.Keys))
					{
						if (oItem.Text == sItem)
							oItem.PerformClick();
						// Mono's menu loop runs until the menu is hidden (internal ContextMenu.Hide).
						typeof(ContextMenu).GetMethod("Hide", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oItem.Parent, null);
					}
				});
				Click(x);
			}
		}

		/// <summary>
		/// Mail\Inbox\Personal (selected) and Mail\Inbox\Work, Mail\Sent, Calendar\Meetings, with
		/// a 300 px selector bound to it on a shown form.
		/// </summary>
		static Selector Create(out Navigator oNavigator)
		{
			oNavigator = new Navigator();
			oNavigator.AddNodeByPath("\\Mail\\Inbox\\Personal");
			oNavigator.AddNodeByPath("\\Mail\\Inbox\\Work");
			oNavigator.AddNodeByPath("\\Mail\\Sent");
			oNavigator.AddNodeByPath("\\Calendar\\Meetings");
			oNavigator.SelectedNode = oNavigator.GetNodeByPath("\\Mail\\Inbox\\Personal");

			Form oForm = new Form();
			Selector oSelector = new Selector();
			oSelector.Width = 300;
			oSelector.Navigator = oNavigator;
			oForm.Controls.Add(oSelector);
			oForm.Show();
			oSelector.Paint().Dispose();
			return oSelector;
		}

		[Fact]
		public void PaintsThePathOfTheSelectedNode()
		{
			Navigator oNavigator;
			Selector oSelector = Create(out oNavigator);
			try
			{
				Group oMail = oNavigator.Groups[0];
				Node oInbox = oMail.Nodes[0];
				Node oPersonal = oInbox.Nodes[0];

				// The leading button, then the group and each node of the path from the root.
				ArrayList aItems = new ArrayList();
				foreach (DictionaryEntry oEntry in oSelector.Areas().Values)
					aItems.Add(oEntry.Value);
				Assert.Equal(new object[] { null, oMail, oInbox, oPersonal }, aItems.ToArray());

				// Each node's label is drawn in its area (left of an arrow's 13 px), in the style's
				// fore colour.
				oSelector.Style.ForeColor = Color.Red;
				using (Bitmap oBitmap = oSelector.Paint())
				{
					foreach (object oItem in new object[] { oInbox, oPersonal })
					{
						Rectangle oArea = oSelector.AreaOf(oItem);
						oArea.Width -= 13;
						Assert.True(HasRed(oBitmap, oArea), "no red text drawn for " + oItem);
					}
				}

				// The path follows the selected node.
				oNavigator.SelectedNode = oMail.Nodes[1];
				oSelector.Paint().Dispose();
				Assert.Equal(3, oSelector.Areas().Count);
				Assert.NotEqual(Rectangle.Empty, oSelector.AreaOf(oMail.Nodes[1]));

				// A navigator with no groups yet gets the leading button alone, then its path.
				oNavigator = new Navigator();
				oSelector.Navigator = oNavigator;
				oSelector.Paint().Dispose();
				Assert.Equal(1, oSelector.Areas().Count);
				oNavigator.AddNodeByPath("\\Notes\\Ideas");
				oNavigator.SelectedNode = oNavigator.GetNodeByPath("\\Notes\\Ideas");
				oSelector.Paint().Dispose();
				Assert.Equal(3, oSelector.Areas().Count);
			}
			finally
			{
				oSelector.FindForm().Dispose();
			}
		}

		[Fact]
		public void DropDownsSelectANodeOrAGroup()
		{
			Navigator oNavigator;
			Selector oSelector = Create(out oNavigator);
			try
			{
				Node oInbox = oNavigator.Groups[0].Nodes[0];

				// The arrow of Inbox lists its children.
				oSelector.Pick(oSelector.AreaOf(oInbox).Right - 4, "Work");
				Assert.Same(oInbox.Nodes[1], oNavigator.SelectedNode);

				// The leading button lists the groups.
				oSelector.Paint().Dispose();
				oSelector.Pick(5, "Calendar");
				Assert.Same(oNavigator.Groups[1], oNavigator.SelectedGroup);
			}
			finally
			{
				oSelector.FindForm().Dispose();
			}
		}

		[Fact]
		public void LabelsArrowsAndALongPath()
		{
			Navigator oNavigator;
			Selector oSelector = Create(out oNavigator);
			try
			{
				Group oMail = oNavigator.Groups[0];
				Node oInbox = oMail.Nodes[0];
				Node oPersonal = oInbox.Nodes[0];
				int nPersonalWidth = oSelector.AreaOf(oPersonal).Width;

				// A click on a label, left of its arrow, selects at once with no menu.
				oSelector.Click(oSelector.AreaOf(oInbox).Left + 2);
				Assert.Same(oInbox, oNavigator.SelectedNode);

				// The group's arrow lists its top-level nodes.
				oSelector.Paint().Dispose();
				oSelector.Pick(oSelector.AreaOf(oMail).Right - 4, "Sent");
				Assert.Same(oMail.Nodes[1], oNavigator.SelectedNode);

				// Too narrow for the whole path: the group and Inbox are left out, the selected
				// node is drawn first, and Inbox is offered in the leading menu.
				oNavigator.SelectedNode = oPersonal;
				oSelector.Width = nPersonalWidth + 40;
				oSelector.Paint().Dispose();
				Assert.Equal(Rectangle.Empty, oSelector.AreaOf(oMail));
				Assert.Equal(Rectangle.Empty, oSelector.AreaOf(oInbox));
				Assert.Equal(17, oSelector.AreaOf(oPersonal).X);
				oSelector.Pick(5, "Inbox");
				Assert.Same(oInbox, oNavigator.SelectedNode);
			}
			finally
			{
				oSelector.FindForm().Dispose();
			}
		}

		/// <summary>
		/// True when the rectangle holds a red pixel (text) on the white background.
		/// </summary>
		static bool HasRed(Bitmap oBitmap, Rectangle oRect)
		{
			for (int x = oRect.Left; x < oRect.Right && x < oBitmap.Width; x++)
			{
				for (int y = oRect.Top; y < oRect.Bottom && y < oBitmap.Height; y++)
				{
					Color c = oBitmap.GetPixel(x, y);
					if (c.R > 200 && c.G < 100 && c.B < 100)
						return true;
				}
			}
			return false;
		}
	}
}
