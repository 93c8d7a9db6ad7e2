using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ObriRex.Navigator.Tests
{
	/// <summary>
	/// From behind the licence gate: OnPaint of a new Navigator returns before
	/// painting, so the groups are painted by GroupPainter (which calls NodePainter) on a bitmap,
	/// as PaintGroups would, and the hit-test maps that fills feed the panels and the mouse.
	/// </summary>
	public class PaintingTests
	{
		/// <summary>
		/// A shown form holding a navigator with the groups Mail (Inbox with Projects, Sent) and
		/// Notes (Ideas); Mail is selected.
		/// </summary>
		private static Form Host(out Navigator nav)
		{
			// The pointer is kept off the form, so no real mouse event reaches the navigator.
			Cursor.Position = Point.Empty;
			Form form = new Form();
			form.StartPosition = FormStartPosition.Manual;
			form.Location = new Point(40, 40);
			form.ClientSize = new Size(320, 260);
			nav = new Navigator();
			nav.Size = new Size(308, 240);
			form.Controls.Add(nav);
			form.Show();
			nav.AddNodeByPath(@"\Mail\Inbox\Projects");
			nav.AddNodeByPath(@"\Mail\Sent");
			nav.AddNodeByPath(@"\Notes\Ideas");
			nav.Groups[0].Select();
			return form;
		}

		/// <summary>
		/// Paints every group as Navigator.PaintGroups does: maps cleared, closed headers and the
		/// selected group's body in group order, from 2 pixels down inside a 3-D border.
		/// </summary>
		internal static Bitmap Paint(Navigator nav)
		{
			Bitmap bitmap = new Bitmap(nav.Width, nav.Height);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.Clear(Color.White);
				nav.m_mapGroupToRect.Clear(); nav.m_mapRectToGroup.Clear();
				nav.m_mapSubItemToRect.Clear(); nav.m_mapRectToSubItem.Clear();
				nav.m_mapItemBoxToRect.Clear(); nav.m_mapRectToItemBox.Clear();
				GroupPainter painter = new GroupPainter(nav);
				int top = (nav.Style.BorderStyle == BorderStyle.Raised || nav.Style.BorderStyle == BorderStyle.Sunken) ? 2 : 0;
				int order = 0;
				foreach (Group group in nav.Groups)
				{
					group.GroupOrder = order++;
					if (group.IsSelected)
						painter.PaintGroupExpanded(group, graphics, ref top);
					else
						painter.PaintGroupClosed(group, graphics, ref top);
				}
			}
			return bitmap;
		}

		private static bool Same(Color expected, Color actual)
		{
			return expected.ToArgb() == actual.ToArgb();
		}

		/// <summary>
		/// Counts the pixels in a rectangle of the bitmap that match.
		/// </summary>
		private static int Count(Bitmap bitmap, Rectangle rect, Func<Color, bool> match)
		{
			int n = 0;
			rect.Intersect(new Rectangle(0, 0, bitmap.Width, bitmap.Height));
			for (int x = rect.Left; x < rect.Right; x++)
				for (int y = rect.Top; y < rect.Bottom; y++)
					if (match(bitmap.GetPixel(x, y)))
						n++;
			return n;
		}

		#region Group panels

		[Fact]
		public void AddAndRemovePanel()
		{
			Navigator nav;
			using (Form form = Host(out nav))
			{
				Group mail = nav.Groups[0], notes = nav.Groups[1];
				Paint(nav).Dispose();
				mail.AddPanel();
				GroupPanel panel = mail.Panel;
				Assert.Same(nav, panel.Parent);
				Assert.True(panel.Visible);
				// Right of the icon column, from the header down to the next header.
				Assert.Equal(new Rectangle(26, 26, 308 - 1 - 26, nav.GetGroupRect(notes).Top - 26), panel.Bounds);

				mail.RemovePanel();
				Assert.Null(mail.Panel);
				Assert.False(nav.Controls.Contains(panel));

				// Removing the selected last group takes its panel out of view; clearing the groups
				// while the last one is selected and holds a panel ends without an exception.
				notes.Select();
				notes.AddPanel();
				panel = notes.Panel;
				notes.Remove();
				Assert.False(panel.Visible);
				mail.Select();
				mail.AddPanel();
				panel = mail.Panel;
				nav.Groups.Clear();
				Assert.False(panel.Visible);
				// Removing the selected group by index does the same.
				Group stock = nav.Groups.Add("Stock");
				stock.Select();
				stock.AddPanel();
				nav.Groups.RemoveAt(0);
				Assert.False(stock.Panel.Visible);
				Assert.False(stock.IsSelected);
				// A selected group keeps its panel and selection when moved, but not when removed
				// through the collection.
				Group tools = nav.Groups.Add("Tools");
				nav.Groups.Add("Parts");
				tools.Select();
				tools.AddPanel();
				tools.MoveDown();
				Assert.True(tools.Panel.Visible);
				Assert.True(tools.IsSelected);
				nav.Groups.Remove(tools);
				Assert.False(tools.Panel.Visible);
				Assert.False(tools.IsSelected);
			}
		}

		[Fact]
		public void PanelDockingFittingAndShowing()
		{
			Navigator nav;
			using (Form form = Host(out nav))
			{
				Group mail = nav.Groups[0], notes = nav.Groups[1];
				Node inbox = mail.Nodes[0];
				Paint(nav).Dispose();
				mail.AddPanel();
				GroupPanel panel = mail.Panel;
				Rectangle full = panel.Bounds;

				// A shorter panel docked on top pushes the nodes under it.
				panel.Height = 60;
				Paint(nav).Dispose();
				Assert.Equal(panel.Bottom + 4, nav.GetNodeRect(inbox).Y);
				// Docked at the bottom it meets the next header and the nodes start under the header.
				panel.Dock = GroupPanelDock.Bottom;
				Assert.Equal(nav.GetGroupRect(notes).Top - 60, panel.Top);
				Paint(nav).Dispose();
				Assert.Equal(26 + 6, nav.GetNodeRect(inbox).Y);
				mail.FitPanel();
				Assert.Equal(full, panel.Bounds);

				// Only the selected group's panel is shown.
				notes.Select();
				Assert.False(panel.Visible);
				mail.Select();
				Assert.True(panel.Visible);
			}
		}

		[Fact]
		public void PanelGeometryPerThemeAndBorder()
		{
			Navigator nav;
			using (Form form = Host(out nav))
			{
				Group mail = nav.Groups[0], notes = nav.Groups[1];
				nav.Style.BorderStyle = BorderStyle.None;
				Paint(nav).Dispose();
				mail.AddPanel();
				GroupPanel panel = mail.Panel;
				int drawing = nav.GetGroupDrawingHeight(mail);
				Assert.Equal(new Rectangle(26, 26, 308 - 26, drawing + 3), panel.Bounds);

				nav.Style.BorderStyle = BorderStyle.Sunken;
				Paint(nav).Dispose();
				mail.FitPanel();
				drawing = nav.GetGroupDrawingHeight(mail);
				Assert.Equal(new Rectangle(26, nav.GetGroupRect(mail).Bottom, 308 - 1 - 26 - 2, drawing), panel.Bounds);

				// WindowsXP spans the control under the header its own painter mapped.
				nav.Theme = NavigatorTheme.WindowsXP;
				Paint(nav).Dispose();
				mail.FitPanel();
				Assert.Equal(new Rectangle(1, 26 + 2, 308 - 2, nav.GetGroupDrawingHeight(mail) - 1), panel.Bounds);

				nav.Theme = NavigatorTheme.Messenger;
				mail.FitPanel();
				Assert.Equal(new Rectangle(31, 31, 308 - 32, 240 - 35), panel.Bounds);
				mail.RemovePanel();
				mail.AddPanel();
				Assert.Equal(new Rectangle(31, 31, 308 - 32, 240 - 35), mail.Panel.Bounds);
			}
		}

		/// <summary>
		/// Paints the panel as the screen shows it.
		/// </summary>
		private static Bitmap PaintPanel(GroupPanel panel)
		{
			Bitmap bitmap = new Bitmap(panel.Width, panel.Height);
			panel.DrawToBitmap(bitmap, new Rectangle(0, 0, panel.Width, panel.Height));
			return bitmap;
		}

		[Fact]
		public void PanelFillAndBorderLine()
		{
			Navigator nav;
			using (Form form = Host(out nav))
			{
				Group mail = nav.Groups[0];
				Paint(nav).Dispose();
				mail.AddPanel();
				GroupPanel panel = mail.Panel;
				panel.Height = 40;
				panel.BackColor = Color.Red;
				panel.BackFadeColor = Color.Blue;
				panel.BorderLineColor = Color.Lime;
				using (Bitmap bitmap = PaintPanel(panel))
				{
					Assert.True(Same(Color.Red, bitmap.GetPixel(5, 5)) && Same(Color.Red, bitmap.GetPixel(panel.Width - 5, 5)));
					// The line runs along the edge away from the header: the bottom when docked on top.
					Assert.True(Same(Color.Lime, bitmap.GetPixel(20, panel.Height - 1)));
					Assert.False(Same(Color.Lime, bitmap.GetPixel(20, 0)));
				}

				panel.FillStyle = GroupPanelFillStyle.HorizontalFading;
				panel.Dock = GroupPanelDock.Bottom;
				using (Bitmap bitmap = PaintPanel(panel))
				{
					Color left = bitmap.GetPixel(1, 20), right = bitmap.GetPixel(panel.Width - 2, 20);
					Assert.True(left.R > 230 && left.B < 25 && right.B > 230 && right.R < 25);
					Assert.True(Same(Color.Lime, bitmap.GetPixel(20, 0)));
					Assert.False(Same(Color.Lime, bitmap.GetPixel(20, panel.Height - 1)));
				}

				panel.BorderLine = false;
				using (Bitmap bitmap = PaintPanel(panel))
					Assert.Equal(0, Count(bitmap, new Rectangle(0, 0, panel.Width, panel.Height), c => Same(Color.Lime, c)));

				// A bottom panel in Messenger has its lower corners cut round, line or no line.
				nav.Theme = NavigatorTheme.Messenger;
				PaintPanel(panel).Dispose();
				using (Graphics graphics = panel.CreateGraphics())
				{
					Assert.NotNull(panel.Region);
					Assert.False(panel.Region.IsVisible(0, panel.Height - 1, graphics));
					Assert.True(panel.Region.IsVisible(10, panel.Height - 1, graphics));
				}
				// A grown panel gets its corners cut at its new bottom edge.
				panel.Height += 20;
				PaintPanel(panel).Dispose();
				using (Graphics graphics = panel.CreateGraphics())
				{
					Assert.False(panel.Region.IsVisible(0, panel.Height - 1, graphics));
					Assert.True(panel.Region.IsVisible(10, panel.Height - 1, graphics));
				}
			}
		}

		#endregion

		#region Painting

		[Fact]
		public void PainterDrawsGroupsAndNodesAndFillsTheMaps()
		{
			Navigator nav;
			using (Form form = Host(out nav))
			{
				Group mail = nav.Groups[0], notes = nav.Groups[1];
				Node inbox = mail.Nodes[0], sent = mail.Nodes[1];
				GroupStyle style = nav.Style.DefaultGroupStyle;
				using (Bitmap bitmap = Paint(nav))
				{
					Assert.Equal(new Rectangle(1, 0, 305, 26), nav.GetGroupRect(mail));
					Assert.Equal(new Rectangle(1, 240 - 26 - 1, 305, 26), nav.GetGroupRect(notes));
					Assert.Same(notes, nav.GetSubObjectAtPoint(new Point(100, 220)));
					Rectangle inboxRect = nav.GetNodeRect(inbox), sentRect = nav.GetNodeRect(sent);
					Assert.Equal(new Point(26 + 5 + 12, 26 + 6), inboxRect.Location);
					Assert.Equal(inboxRect.Bottom, sentRect.Top);
					Assert.Same(sent, nav.GetSubObjectAtPoint(new Point(sentRect.X + 5, sentRect.Y + 5)));
					Assert.Equal(new Rectangle(inboxRect.X - 12, inboxRect.Y, 10, 10), nav.GetNodeBoxRect(inbox));
					// Children of a collapsed node are neither painted nor mapped.
					Assert.Equal(Rectangle.Empty, nav.GetNodeRect(inbox.Nodes[0]));

					// Selected header and icon, closed header and icon, tree back, border.
					Assert.True(Same(style.SelectedBackColor, bitmap.GetPixel(200, 5)));
					Assert.True(Same(style.IconSelectedBackColor, bitmap.GetPixel(5, 5)));
					Assert.True(Same(style.BackColor, bitmap.GetPixel(200, 225)));
					Assert.True(Same(style.IconBackColor, bitmap.GetPixel(5, 225)));
					Assert.True(Same(style.TreeStyle.BackColor, bitmap.GetPixel(200, 150)));
					Assert.True(Same(nav.Style.BorderColor, bitmap.GetPixel(150, 0)));
					// Text: dark pixels in the node row and the header caption.
					Assert.True(Count(bitmap, inboxRect, c => c.R < 80 && c.G < 80 && c.B < 80) > 10);
					Assert.True(Count(bitmap, new Rectangle(28, 0, 100, 26), c => c.R < 80 && c.G < 80 && c.B < 80) > 10);
				}
			}
		}

		[Fact]
		public void TreeBranchesLinesBoxesAndSelection()
		{
			Navigator nav;
			using (Form form = Host(out nav))
			{
				Group mail = nav.Groups[0];
				Node inbox = mail.Nodes[0], projects = inbox.Nodes[0], sent = mail.Nodes[1];
				Color line = nav.Style.DefaultGroupStyle.TreeStyle.LineColor;
				inbox.Expand();
				sent.Select();
				using (Bitmap bitmap = Paint(nav))
				{
					Rectangle inboxRect = nav.GetNodeRect(inbox), projectsRect = nav.GetNodeRect(projects), sentRect = nav.GetNodeRect(sent);
					Rectangle box = nav.GetNodeBoxRect(inbox);
					Assert.Equal(new Point(inboxRect.X + 12, inboxRect.Bottom), projectsRect.Location);
					Assert.Equal(projectsRect.Bottom, sentRect.Top);
					// Minus on the expanded node, a line from its box down to the child.
					Assert.True(Same(line, bitmap.GetPixel(box.X + 3, box.Y + 5)));
					Assert.False(Same(line, bitmap.GetPixel(box.X + 5, box.Y + 3)));
					Assert.True(Same(line, bitmap.GetPixel(box.X + 5, projectsRect.Y + 2)));
					// The selected node is framed in its border colour and filled from the fade
					// colour at the top to the back colour.
					NodeStyle nodeStyle = sent.GetNodeStyle();
					Assert.True(Same(nodeStyle.SelectedBorderColor, bitmap.GetPixel(sentRect.X + 1, sentRect.Y - 2)));
					Color top = bitmap.GetPixel(sentRect.Right - 10, sentRect.Y), bottom = bitmap.GetPixel(sentRect.Right - 10, sentRect.Bottom - 4);
					Assert.True(Math.Abs(top.R - nodeStyle.SelectedBackFadeColor.R) < 25 && Math.Abs(bottom.R - nodeStyle.SelectedBackColor.R) < 10);
				}

				inbox.Collapse();
				sent.Visible = false;
				using (Bitmap bitmap = Paint(nav))
				{
					Rectangle box = nav.GetNodeBoxRect(inbox);
					// Plus on the collapsed node; the hidden node is neither painted nor mapped.
					Assert.True(Same(line, bitmap.GetPixel(box.X + 5, box.Y + 3)));
					Assert.Equal(Rectangle.Empty, nav.GetNodeRect(projects));
					Assert.Equal(Rectangle.Empty, nav.GetNodeRect(sent));
				}

				// Without plus/minus the rows move 12 pixels left and no box is drawn.
				nav.Style.DefaultGroupStyle.TreeStyle.ShowPlusMinus = false;
				using (Bitmap bitmap = Paint(nav))
				{
					Rectangle box = nav.GetNodeBoxRect(inbox);
					Assert.Equal(26 + 5, nav.GetNodeRect(inbox).X);
					Assert.Equal(0, Count(bitmap, box, c => Same(line, c)));
				}

				// Sorted, the nodes are painted in text order, whatever the collection order.
				nav.AddNodeByPath(@"\Mail\Archive");
				Node archive = mail.Nodes[2];
				Paint(nav).Dispose();
				Assert.True(nav.GetNodeRect(archive).Y > nav.GetNodeRect(inbox).Y);
				nav.Sorted = true;
				Paint(nav).Dispose();
				Assert.True(nav.GetNodeRect(archive).Y < nav.GetNodeRect(inbox).Y);
				Assert.Same(archive, mail.Nodes[2]);
			}
		}

		[Fact]
		public void ImagesAndTruncatedText()
		{
			Navigator nav;
			using (Form form = Host(out nav))
			using (Bitmap red = new Bitmap(8, 8))
			using (Bitmap green = new Bitmap(16, 16))
			{
				using (Graphics g = Graphics.FromImage(red)) g.Clear(Color.Red);
				using (Graphics g = Graphics.FromImage(green)) g.Clear(Color.Lime);
				Group mail = nav.Groups[0], notes = nav.Groups[1];
				Node inbox = mail.Nodes[0], sent = mail.Nodes[1];
				inbox.Image = red;
				mail.Image = green;
				sent.Text = new string('W', 80);
				notes.Text = new string('W', 80);
				using (Bitmap bitmap = Paint(nav))
				{
					Rectangle inboxRect = nav.GetNodeRect(inbox), sentRect = nav.GetNodeRect(sent);
					// The node image sits before the text, the group image in the icon square.
					Assert.Equal(64, Count(bitmap, new Rectangle(inboxRect.X, inboxRect.Y - 2, 14, inboxRect.Height + 4), c => Same(Color.Red, c)));
					Assert.Equal(256, Count(bitmap, new Rectangle(0, 0, 26, 26), c => Same(Color.Lime, c)));
					// Text too long is cut before the right edge and marked for the tooltip.
					Func<Color, bool> dark = c => c.R < 80 && c.G < 80 && c.B < 80;
					Assert.True(sent.TextTruncated);
					Assert.False(inbox.TextTruncated);
					Assert.True(Count(bitmap, sentRect, dark) > 10);
					Assert.Equal(0, Count(bitmap, new Rectangle(nav.Width - 12, sentRect.Y, 12, sentRect.Height), dark));
					Assert.Equal(0, Count(bitmap, new Rectangle(nav.Width - 12, 214, 10, 24), dark));
				}
				// A shorter text clears the mark at the next paint.
				sent.Text = "Sent";
				using (Bitmap bitmap = Paint(nav))
					Assert.False(sent.TextTruncated);
			}
		}

		[Fact]
		public void HeaderFillAndBorderStyles()
		{
			Navigator nav;
			using (Form form = Host(out nav))
			{
				GroupStyle style = nav.Style.DefaultGroupStyle;
				nav.Style.BorderStyle = BorderStyle.None;
				nav.Style.FillStyle = FillStyle.VerticalFading;
				using (Bitmap bitmap = Paint(nav))
				{
					Rectangle notes = nav.GetGroupRect(nav.Groups[1]);
					// The closed header fades from the fade colour at the top to the back colour,
					// with no border line around it.
					Color top = bitmap.GetPixel(200, notes.Top), bottom = bitmap.GetPixel(200, notes.Bottom - 1);
					Assert.True(Math.Abs(top.R - style.BackFadeColor.R) < 12 && Math.Abs(bottom.R - style.BackColor.R) < 12);
					Assert.Equal(0, Count(bitmap, new Rectangle(0, 0, nav.Width, nav.Height), c => Same(nav.Style.BorderColor, c)));
				}

				// Sunken and Raised borders sit 2 pixels inside the control.
				nav.Style.BorderStyle = BorderStyle.Sunken;
				nav.Style.FillStyle = FillStyle.Flat;
				using (Bitmap bitmap = Paint(nav))
				{
					Assert.Equal(2, nav.GetGroupRect(nav.Groups[0]).Y);
					Assert.Equal(240 - 26 - 1 - 2, nav.GetGroupRect(nav.Groups[1]).Y);
					Assert.True(Same(nav.Style.BorderColor, bitmap.GetPixel(2, nav.GetGroupRect(nav.Groups[1]).Y + 10)));
				}
			}
		}

		[Fact]
		public void ThemedGroupsPaintTheirImagesAndFillTheMaps()
		{
			Navigator nav;
			using (Form form = Host(out nav))
			{
				Group mail = nav.Groups[0], notes = nav.Groups[1];
				// The centre pixel of a theme image as the library embeds it.
				Func<string, Color> image = name =>
				{
					using (Bitmap bitmap = new Bitmap(typeof(Navigator).Assembly.GetManifestResourceStream("ObriRex.Navigator.Images." + name)))
						return bitmap.GetPixel(bitmap.Width / 2, bitmap.Height / 2);
				};

				// WindowsXP: 26-pixel tabs of two end caps with the middle tiled between them.
				nav.Theme = NavigatorTheme.WindowsXP;
				using (Bitmap bitmap = Paint(nav))
				{
					Assert.Equal(new Rectangle(1, 0, 305, 26), nav.GetGroupRect(mail));
					Assert.Equal(new Rectangle(1, 240 - 26 - 1, 305, 26), nav.GetGroupRect(notes));
					Assert.Same(notes, nav.GetSubObjectAtPoint(new Point(100, 220)));
					Assert.Equal(new Point(5 + 12, 26 + 6), nav.GetNodeRect(mail.Nodes[0]).Location);
					Assert.True(Same(image("Theme2_MiddleOfTab_Selected.png"), bitmap.GetPixel(200, 13)));
					Assert.True(Same(image("Theme2_MiddleOfTab.png"), bitmap.GetPixel(200, 213 + 13)));
					Assert.True(Same(image("Theme2_RightSideOfTab.png"), bitmap.GetPixel(308 - 3, 213 + 13)));
				}
				notes.IsHover = true;
				using (Bitmap bitmap = Paint(nav))
					Assert.True(Same(image("Theme2_MiddleOfTab_Hover.png"), bitmap.GetPixel(200, 213 + 13)));

				// Messenger: tabs in the strip left of the tree, 44 pixels apart; the selected tab is
				// as wide as its image, which reaches into the tree.
				notes.IsHover = false;
				nav.Theme = NavigatorTheme.Messenger;
				using (Bitmap bitmap = Paint(nav))
				{
					Assert.Equal(new Rectangle(1, 0, 33, 44), nav.GetGroupRect(mail));
					Assert.Equal(new Rectangle(1, 44, 31, 44), nav.GetGroupRect(notes));
					Assert.Same(notes, nav.GetSubObjectAtPoint(new Point(15, 60)));
					Assert.Equal(new Point(33 - 2 + 5 + 12, 26 + 7), nav.GetNodeRect(mail.Nodes[0]).Location);
					Assert.True(Same(image("Theme1_SelectedTab1.png"), bitmap.GetPixel(15, 24)));
					Assert.True(Same(image("Theme1_UnselectedTab.png"), bitmap.GetPixel(15, 44 + 24)));
				}
				notes.IsHover = true;
				using (Bitmap bitmap = Paint(nav))
					Assert.True(Same(image("Theme1_UnselectedTab_Hover.png"), bitmap.GetPixel(15, 44 + 24)));
			}
		}

		[Fact]
		public void NodesOffTheSelectedPathAreDimmedExceptWhileFlashing()
		{
			Navigator nav;
			using (Form form = Host(out nav))
			{
				Node inbox = nav.Groups[0].Nodes[0], sent = nav.Groups[0].Nodes[1];
				TreeStyle tree = nav.Style.DefaultGroupStyle.TreeStyle;
				Func<Color, bool> dark = c => c.R < 80 && c.G < 80 && c.B < 80;
				tree.HighlightSelectedPath = true;
				sent.Select();
				using (Bitmap bitmap = Paint(nav))
				{
					// The rows overlap by the selection frame, so the text band alone is counted.
					Rectangle text = nav.GetNodeRect(inbox);
					text.Height -= 3;
					Assert.Equal(0, Count(bitmap, text, dark));
					Assert.True(Count(bitmap, nav.GetNodeRect(sent), dark) > 10);
				}

				// A flashing node is painted opaque in the flash colour.
				nav.Flash(inbox);
				DateTime end = DateTime.Now.AddSeconds(2);
				int flashPixels = 0;
				while (flashPixels == 0 && DateTime.Now < end)
				{
					if (inbox.Flash)
						using (Bitmap bitmap = Paint(nav))
							flashPixels = Count(bitmap, nav.GetNodeRect(inbox), c => Same(tree.FlashColor, c));
					Application.DoEvents();
				}
				Assert.True(flashPixels > 10);
				while (nav.FlashingNode != null)
					Application.DoEvents();
			}
		}

		#endregion

		#region Mouse

		/// <summary>
		/// Calls a mouse handler of the control, as the window's message does.
		/// </summary>
		private static void Mouse(Navigator nav, string handler, EventArgs e)
		{
			typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(nav, new object[] { e });
		}

		private static void Click(Navigator nav, Point point, MouseButtons button)
		{
			MouseEventArgs e = new MouseEventArgs(button, 1, point.X, point.Y, 0);
			Mouse(nav, "OnMouseDown", e);
			Mouse(nav, "OnClick", e);
			Mouse(nav, "OnMouseUp", e);
		}

		private static Point Inside(Rectangle rect)
		{
			return new Point(rect.X + 5, rect.Y + 5);
		}

		[Fact]
		public void ClickSelectsGroupAndExpandsNode()
		{
			Navigator nav;
			using (Form form = Host(out nav))
			{
				Group mail = nav.Groups[0], notes = nav.Groups[1];
				Node inbox = mail.Nodes[0];
				string log = "";
				nav.GroupMouseDown += (e, g) => log += "down " + g.Text + ",";
				nav.BeforeGroupCollapse += (g, e) => log += "before collapse " + g.Text + ",";
				nav.BeforeGroupExpand += (g, e) => log += "before expand " + g.Text + ",";
				nav.AfterGroupCollapse += g => log += "collapse " + g.Text + ",";
				nav.AfterGroupExpand += g => log += "expand " + g.Text + ",";
				nav.BeforeNodeExpand += (n, e) => log += "before expand " + n.Text + ",";
				nav.AfterNodeExpand += n => log += "expand " + n.Text + ",";

				Paint(nav).Dispose();
				Click(nav, Inside(nav.GetGroupRect(notes)), MouseButtons.Left);
				Assert.Same(notes, nav.SelectedGroup);
				Assert.Equal("down Notes,before collapse Mail,before expand Notes,collapse Mail,expand Notes,", log);

				Paint(nav).Dispose();
				Click(nav, Inside(nav.GetGroupRect(mail)), MouseButtons.Left);
				Paint(nav).Dispose();
				log = "";
				Click(nav, Inside(nav.GetNodeBoxRect(inbox)), MouseButtons.Left);
				Assert.True(inbox.IsExpanded);
				Assert.Equal("before expand Inbox,expand Inbox,", log);
				Paint(nav).Dispose();
				Assert.NotEqual(Rectangle.Empty, nav.GetNodeRect(inbox.Nodes[0]));
			}
		}

		[Fact]
		public void ClicksOnNodesAndRefusedOrRightClicks()
		{
			Navigator nav;
			using (Form form = Host(out nav))
			{
				Group mail = nav.Groups[0], notes = nav.Groups[1];
				Node inbox = mail.Nodes[0], sent = mail.Nodes[1];
				string log = "";
				nav.NodeMouseDown += (e, n) => log += "down " + n.Text + ",";
				nav.NodeMouseClick += (e, n) => log += "click " + n.Text + ",";
				nav.NodeMouseUp += (e, n) => log += "up " + n.Text + ",";
				nav.NodeMouseDblClick += (e, n) => log += "double " + n.Text + ",";
				nav.GroupMouseUp += (e, g) => log += "up " + g.Text + ",";
				Paint(nav).Dispose();

				// A click on the text selects the node; a double click toggles it.
				Click(nav, Inside(nav.GetNodeRect(sent)), MouseButtons.Left);
				Assert.Same(sent, nav.SelectedNode);
				Assert.Equal("down Sent,click Sent,up Sent,", log);
				log = "";
				Point overInbox = Inside(nav.GetNodeRect(inbox));
				Mouse(nav, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, overInbox.X, overInbox.Y, 0));
				Mouse(nav, "OnDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, overInbox.X, overInbox.Y, 0));
				Assert.True(inbox.IsExpanded);
				Assert.Equal("down Inbox,double Inbox,", log);

				// A right click raises the mouse events but selects no group.
				log = "";
				Click(nav, Inside(nav.GetGroupRect(notes)), MouseButtons.Right);
				Assert.Same(mail, nav.SelectedGroup);
				Assert.Equal("up Notes,", log);

				// A refused expansion keeps the selected group.
				nav.BeforeGroupExpand += (g, args) => args.Cancel = true;
				Click(nav, Inside(nav.GetGroupRect(notes)), MouseButtons.Left);
				Assert.Same(mail, nav.SelectedGroup);
				Assert.True(mail.IsSelected);
				Assert.False(notes.IsSelected);
			}
		}

		[Fact]
		public void HoverHighlightsGroupsAndNodes()
		{
			Navigator nav;
			using (Form form = Host(out nav))
			{
				Group mail = nav.Groups[0], notes = nav.Groups[1];
				Node sent = mail.Nodes[1];
				GroupStyle style = nav.Style.DefaultGroupStyle;
				nav.Style.TrackNodeHover = true;
				nav.Tooltips = false;
				string log = "";
				nav.GroupMouseEnter += g => log += "enter " + g.Text + ",";
				nav.GroupMouseLeave += g => log += "leave " + g.Text + ",";
				nav.NodeMouseEnter += n => log += "enter " + n.Text + ",";
				nav.NodeMouseLeave += n => log += "leave " + n.Text + ",";
				Paint(nav).Dispose();

				Point overNotes = Inside(nav.GetGroupRect(notes));
				Mouse(nav, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, overNotes.X, overNotes.Y, 0));
				Assert.True(notes.IsHover);
				using (Bitmap bitmap = Paint(nav))
				{
					Assert.True(Same(style.HoverBackColor, bitmap.GetPixel(200, overNotes.Y)));
					Assert.True(Same(style.IconHoverBackColor, bitmap.GetPixel(5, overNotes.Y)));
				}

				Point overSent = Inside(nav.GetNodeRect(sent));
				Mouse(nav, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, overSent.X, overSent.Y, 0));
				Assert.False(notes.IsHover);
				Assert.Same(sent, nav.HighlightedNode);
				using (Bitmap bitmap = Paint(nav))
				{
					Rectangle rect = nav.GetNodeRect(sent);
					Assert.True(Same(sent.GetNodeStyle().HoverBackColor, bitmap.GetPixel(rect.Right - 10, rect.Y)));
				}

				Mouse(nav, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 200, 150, 0));
				Assert.Null(nav.HighlightedNode);
				Assert.Equal("enter Notes,leave Notes,enter Sent,leave Sent,", log);
			}
		}

		/// <summary>
		/// Pumps messages until the tooltip window shows, or the time is up.
		/// </summary>
		private static Form WaitForTooltip(int milliseconds)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while (DateTime.Now < end)
			{
				Application.DoEvents();
				Form tooltip = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "TooltipForm" && f.Visible);
				if (tooltip != null)
					return tooltip;
				Thread.Sleep(10);
			}
			return null;
		}

		private static void MoveTo(Navigator nav, Point point)
		{
			Cursor.Position = nav.PointToScreen(point);
			Mouse(nav, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, point.X, point.Y, 0));
		}

		[Fact]
		public void TooltipTimerShowsGroupAndTruncatedNodeTooltips()
		{
			// The tooltip window is made on the thread the first navigator is built on; test
			// threads here are pool threads, so this test runs on a UI thread of its own.
			Exception failure = null;
			Thread thread = new Thread(() =>
			{
				try
				{
					Navigator nav;
					using (Form form = Host(out nav))
					{
						Group mail = nav.Groups[0], notes = nav.Groups[1];
						Node inbox = mail.Nodes[0], sent = mail.Nodes[1];
						sent.Text = new string('W', 80);
						notes.Tooltip = "All the notes";
						nav.TooltipPopDelay = 400;
						Paint(nav).Dispose();

						// A node whose text is whole gets no tooltip.
						MoveTo(nav, Inside(nav.GetNodeRect(inbox)));
						Assert.Null(WaitForTooltip(1200));

						// A cut text is shown whole after the delay, right of the pointer.
						Point overSent = Inside(nav.GetNodeRect(sent));
						MoveTo(nav, overSent);
						Form tooltip = WaitForTooltip(3000);
						Assert.NotNull(tooltip);
						Assert.Equal(nav.PointToScreen(overSent).X + 20, tooltip.Left);
						Assert.True(tooltip.Width > 300);

						// A group shows its own tooltip.
						MoveTo(nav, Inside(nav.GetGroupRect(notes)));
						tooltip = WaitForTooltip(3000);
						Assert.NotNull(tooltip);
						Assert.True(tooltip.Width < 150);
						// It hides itself after the pop delay.
						Cursor.Position = Point.Empty;
						DateTime end = DateTime.Now.AddSeconds(2);
						while (tooltip.Visible && DateTime.Now < end)
							WaitForTooltip(20);
						Assert.False(tooltip.Visible);
					}
				}
				catch (Exception e)
				{
					failure = e;
				}
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			thread.Join();
			if (failure != null)
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
		}

		[Fact]
		public void WheelScrollsTheSelectedGroup()
		{
			Navigator nav;
			using (Form form = Host(out nav))
			{
				Group mail = nav.Groups[0];
				Node inbox = mail.Nodes[0], sent = mail.Nodes[1];
				Paint(nav).Dispose();
				int sentTop = nav.GetNodeRect(sent).Y;
				// As PaintGroups sets them when the nodes overflow the group.
				nav.Controls.Add(nav.m_oScrollBar);
				nav.m_oScrollBar.LargeChange = 100;
				nav.m_oScrollBar.SmallChange = 20;
				nav.m_nGroupScrollSize = 40;

				MouseEventArgs down = new MouseEventArgs(MouseButtons.None, 0, 100, 100, -120);
				Mouse(nav, "OnMouseWheel", down);
				Assert.Equal(-20, nav.m_mapScrollPos[mail]);
				Mouse(nav, "OnMouseWheel", down);
				Mouse(nav, "OnMouseWheel", down);
				Assert.Equal(-40, nav.m_mapScrollPos[mail]);

				// The rows move up by the scroll; a row scrolled under the header is not hit.
				Paint(nav).Dispose();
				Assert.Equal(sentTop - 40, nav.GetNodeRect(sent).Y);
				Assert.Equal(Rectangle.Empty, nav.GetNodeRect(inbox));

				MouseEventArgs up = new MouseEventArgs(MouseButtons.None, 0, 100, 100, 120);
				for (int i = 0; i < 4; i++)
					Mouse(nav, "OnMouseWheel", up);
				Assert.Equal(0, nav.m_mapScrollPos[mail]);
			}
		}

		#endregion
	}
}
