using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ObriRex.Navigator.Design;
using Xunit;

namespace ObriRex.Navigator.Tests
{
	/// <summary>
	/// The Navigator's designer, GroupPanelDesigner's Fit Panel verb and the
	/// colour scheme picker, hosted on a Mono DesignSurface. The navigator is behind the licence
	/// gate, so where a test needs the hit-test maps the groups are painted on a bitmap first, as
	/// a paint between two mouse messages would.
	/// </summary>
	public class DesignerTests
	{
		/// <summary>
		/// The example's designer host (example/DesignHost.cs), with the calls the tests make.
		/// </summary>
		class DesignHost : ObriRex.Navigator.Example.DesignHost
		{
			public IDesignerHost Host
			{
				get { return (IDesignerHost)GetService(typeof(IDesignerHost)); }
			}

			public NavigatorDesigner Designer
			{
				get { return (NavigatorDesigner)Host.GetDesigner(Navigator); }
			}

			protected override void Dispose(bool disposing)
			{
				// Mono's MenuCommandService throws while the surface is disposed.
				try { base.Dispose(disposing); } catch (NullReferenceException) { }
			}

			/// <summary>
			/// Selects the component, as a click in the form or the property grid does, and invokes
			/// the host's verb of that text.
			/// </summary>
			public void Verb(IComponent oSelected, string sVerb)
			{
				SetSelectedComponents(new object[] { oSelected });
				foreach (DesignerVerb oVerb in ((IMenuCommandService)GetService(typeof(IMenuCommandService))).Verbs)
				{
					if (oVerb.Text == sVerb)
					{
						oVerb.Invoke();
						return;
					}
				}
				Assert.Fail("no verb " + sVerb);
			}

			ISelectionService Selection
			{
				get { return (ISelectionService)GetService(typeof(ISelectionService)); }
			}

			public object PrimarySelection
			{
				get { return Selection.PrimarySelection; }
			}

			public void SetSelectedComponents(ICollection aComponents)
			{
				Selection.SetSelectedComponents(aComponents);
			}

			public bool Contains(string sName)
			{
				return Host.Container.Components[sName] != null;
			}
		}

		/// <summary>
		/// Paints the groups on a bitmap as PaintGroups does, which fills the hit-test maps.
		/// </summary>
		static void Paint(Navigator oNavigator)
		{
			PaintingTests.Paint(oNavigator).Dispose();
		}

		const int WM_MOUSEMOVE = 0x200, WM_LBUTTONDOWN = 0x201, WM_LBUTTONUP = 0x202, MK_LBUTTON = 1, MK_CONTROL = 8;

		/// <summary>
		/// Sends a mouse message at a client point through the navigator's window target, which
		/// the designer has taken over. The designer shows any exception in a MessageBox; one is
		/// closed from inside its loop and fails the test.
		/// </summary>
		static void Send(Navigator oNavigator, int nMsg, int x, int y, int nKeys)
		{
			string sError = null;
			Message m = Message.Create(oNavigator.Handle, nMsg, (IntPtr)nKeys, (IntPtr)((y << 16) | x));
			oNavigator.BeginInvoke((Action)delegate
			{
				foreach (Form oForm in new ArrayList(Application.OpenForms))
				{
					if (oForm.GetType().Name == "MessageBoxForm")
					{
						sError = "the designer showed an error";
						oForm.Close();
					}
				}
			});
			oNavigator.WindowTarget.OnMessage(ref m);
			Application.DoEvents();
			Assert.Null(sError);
		}

		/// <summary>
		/// Right-clicks at a client point (the designer gets its context menu call) and clicks the
		/// row at y of the action menu that opens. Rows: title 22 px, group headers 20, items 18,
		/// separators 7.
		/// </summary>
		static Form ActionMenu(DesignHost oHost, Point oClient, int nRowY)
		{
			Point oScreen = oHost.Navigator.PointToScreen(oClient);
			typeof(ControlDesigner).GetMethod("OnContextMenu", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(oHost.Designer, new object[] { oScreen.X, oScreen.Y });
			Form oMenu = null;
			foreach (Form oForm in Application.OpenForms)
				if (oForm.GetType().Name == "MenuWindow" && oForm.Visible)
					oMenu = oForm;
			Assert.NotNull(oMenu);
			Assert.Equal(oScreen.X - 21, oMenu.Left);
			typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(oMenu, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 40, nRowY, 0) });
			return oMenu;
		}

		/// <summary>
		/// Rows of the navigator menu's Editing group, below the collapsed Layout header.
		/// </summary>
		const int NAV_ADD_GROUP = 22 + 20 + 20 + 9, NAV_PICKER = NAV_ADD_GROUP + 18;

		[Fact]
		public void VerbsAddAndDeleteGroupsAndNodes()
		{
			using (DesignHost oHost = new DesignHost())
			{
				Navigator oNavigator = oHost.Navigator;

				oHost.SetSelectedComponents(new object[] { oNavigator });
				ArrayList aVerbs = new ArrayList();
				foreach (DesignerVerb oVerb in ((IMenuCommandService)oHost.GetService(typeof(IMenuCommandService))).Verbs)
					aVerbs.Add(oVerb.Text);
				Assert.Equal(new object[] { "Add Group", "Delete group", "Add node", "Delete node", "Navigator color scheme", "Apply color scheme" }, aVerbs.ToArray());

				oHost.Verb(oNavigator, "Add Group");
				Group oGroup = oNavigator.Groups[0];
				Assert.Equal("Group1", oGroup.Text);
				Assert.Same(oGroup, oHost.Host.Container.Components["Group1"]);

				oHost.Verb(oNavigator, "Add node");
				Assert.Equal("Node1", oGroup.Nodes[0].Text);
				Assert.True(oHost.Contains("Node1"));

				oHost.Verb(oNavigator, "Delete node");
				Assert.Empty(oGroup.Nodes);
				Assert.False(oHost.Contains("Node1"));

				// Deleting a group takes its nodes with it.
				oHost.Verb(oNavigator, "Add node");
				oHost.Verb(oNavigator, "Delete group");
				Assert.Empty(oNavigator.Groups);
				Assert.False(oHost.Contains("Group1"));
				Assert.False(oHost.Contains("Node1"));
			}
		}

		[Fact]
		public void VerbsActOnTheGroupOrNodeSelectedLast()
		{
			using (DesignHost oHost = new DesignHost())
			{
				Navigator oNavigator = oHost.Navigator;
				oHost.Verb(oNavigator, "Add Group");
				oHost.Verb(oNavigator, "Add node");
				oHost.Verb(oNavigator, "Add Group");
				Group oGroup1 = oNavigator.Groups[0], oGroup2 = oNavigator.Groups[1];
				Node oNode1 = oGroup1.Nodes[0];

				// A node, then a group, picked in the property grid: the new node goes into that
				// group, not under the node picked before.
				oHost.SetSelectedComponents(new object[] { oNode1 });
				oHost.SetSelectedComponents(new object[] { oGroup2 });
				oHost.Verb(oNavigator, "Add node");
				Assert.Empty(oNode1.Nodes);
				Assert.Single(oGroup2.Nodes);
				// Nor does Delete Node then delete the node picked before; the group is picked with
				// the scroll bar up, as a paint puts it when the nodes overflow.
				oHost.SetSelectedComponents(new object[] { oNode1 });
				oNavigator.Controls.Add(oNavigator.m_oScrollBar);
				oHost.SetSelectedComponents(new object[] { oGroup2 });
				oHost.Verb(oNavigator, "Delete node");
				Assert.True(oHost.Contains("Node1"));

				// A node clicked in the navigator after the form was selected can be deleted.
				oHost.SetSelectedComponents(new object[] { oHost.Host.RootComponent });
				oGroup1.Select();
				Paint(oNavigator);
				Rectangle oRect = oNavigator.GetNodeRect(oNode1);
				Send(oNavigator, WM_LBUTTONDOWN, oRect.X + 5, oRect.Y + 5, MK_LBUTTON);
				Send(oNavigator, WM_LBUTTONUP, oRect.X + 5, oRect.Y + 5, 0);
				Assert.Same(oNode1, oHost.PrimarySelection);
				oHost.Verb(oNavigator, "Delete node");
				Assert.Empty(oGroup1.Nodes);
				Assert.False(oHost.Contains("Node1"));
			}
		}

		[Fact]
		public void ActionMenuItemReachesItsHandler()
		{
			using (DesignHost oHost = new DesignHost())
			{
				// Right-click on empty space opens the navigator menu; its Add Group item adds.
				ActionMenu(oHost, new Point(100, 120), NAV_ADD_GROUP);
				Assert.Single(oHost.Navigator.Groups);
				Assert.True(oHost.Contains("Group1"));
			}
		}

		[Fact]
		public void GroupMenuHeadersOpenAndSeparatorsDoNothing()
		{
			using (DesignHost oHost = new DesignHost())
			{
				Navigator oNavigator = oHost.Navigator;
				oHost.Verb(oNavigator, "Add Group");
				Group oGroup = oNavigator.Groups[0];
				Paint(oNavigator);
				Point oHeader = new Point(60, oNavigator.GetGroupRect(oGroup).Top + 10);

				// Group menu rows: Editing (open) with 9 items, two of them separators; then the
				// collapsed Arranging and Color Schemes headers.
				int nEditing = 22 + 20, nArranging = nEditing + 7 * 18 + 2 * 7, nSchemes = nArranging + 20;

				// The first separator, between Delete Group and Copy, raises nothing: the menu,
				// which every item click closes, stays open.
				Assert.True(ActionMenu(oHost, oHeader, nEditing + 4 * 18 + 3).Visible);

				// A click on the collapsed Color Schemes header opens it; its second item (Forest)
				// then reaches the handler, which gives the group the Forest style.
				ActionMenu(oHost, oHeader, nSchemes + 5);
				ActionMenu(oHost, oHeader, nSchemes + 20 + 18 + 9);
				Assert.Equal(NavigatorStyleFactory.GetInstance().GetForestGroupStyle().BackColor, oGroup.GroupStyle.BackColor);
			}
		}

		[Fact]
		public void DraggingAGroupMovesIt()
		{
			using (DesignHost oHost = new DesignHost())
			{
				Navigator oNavigator = oHost.Navigator;
				for (int i = 0; i < 3; i++)
					oHost.Verb(oNavigator, "Add Group");
				Group oGroup1 = oNavigator.Groups[0], oGroup2 = oNavigator.Groups[1], oGroup3 = oNavigator.Groups[2];
				oGroup1.Select();

				// Press on Group2, move past the 3 px threshold, then over the lower half of
				// Group3's header and release: Group2 goes after Group3 and is selected.
				DragGroup(oNavigator, oGroup2, oGroup3, false, false);
				Assert.Equal(new Group[] { oGroup1, oGroup3, oGroup2 }, Groups(oNavigator));
				Assert.Same(oGroup2, oNavigator.SelectedGroup);
				Assert.Same(oGroup2, oHost.PrimarySelection);
			}
		}

		[Fact]
		public void GroupDropPlacesByHeaderHalfAndCtrlCopies()
		{
			using (DesignHost oHost = new DesignHost())
			{
				Navigator oNavigator = oHost.Navigator;
				for (int i = 0; i < 3; i++)
					oHost.Verb(oNavigator, "Add Group");
				Group oGroup1 = oNavigator.Groups[0], oGroup2 = oNavigator.Groups[1], oGroup3 = oNavigator.Groups[2];
				oHost.Verb(oNavigator, "Add node");
				oGroup1.Select();

				// Upper half of the target header: in front of it.
				DragGroup(oNavigator, oGroup3, oGroup2, true, false);
				Assert.Equal(new Group[] { oGroup1, oGroup3, oGroup2 }, Groups(oNavigator));

				// With Ctrl the group (here Group3 with its node) is copied after the target, and
				// the original stays.
				DragGroup(oNavigator, oGroup3, oGroup1, true, true);
				Assert.Equal(4, oNavigator.Groups.Count);
				Group oCopy = oNavigator.Groups[1];
				Assert.Equal(new Group[] { oGroup1, oCopy, oGroup3, oGroup2 }, Groups(oNavigator));
				Assert.Equal("Group3", oCopy.Text);
				Assert.Equal("Group4", oCopy.Site.Name);
				Assert.Equal("Node1", oCopy.Nodes[0].Text);
				Assert.NotSame(oGroup3.Nodes[0], oCopy.Nodes[0]);
			}
		}

		/// <summary>
		/// Drags oDrag onto the upper or lower half of oTarget's header, repainting after the press
		/// as the navigator would.
		/// </summary>
		static void DragGroup(Navigator oNavigator, Group oDrag, Group oTarget, bool bUpperHalf, bool bCtrl)
		{
			int nKeys = MK_LBUTTON | (bCtrl ? MK_CONTROL : 0);
			Paint(oNavigator);
			Rectangle oRect = oNavigator.GetGroupRect(oDrag);
			Send(oNavigator, WM_LBUTTONDOWN, 60, oRect.Top + 12, MK_LBUTTON);
			Paint(oNavigator);
			oRect = oNavigator.GetGroupRect(oDrag);
			Send(oNavigator, WM_MOUSEMOVE, 66, oRect.Top + 12, nKeys);
			oRect = oNavigator.GetGroupRect(oTarget);
			int y = bUpperHalf ? oRect.Top + 5 : oRect.Bottom - 5;
			Send(oNavigator, WM_MOUSEMOVE, 60, y, nKeys);
			Send(oNavigator, WM_LBUTTONUP, 60, y, nKeys & MK_CONTROL);
		}

		static Group[] Groups(Navigator oNavigator)
		{
			return oNavigator.Groups.ToGroupArray();
		}

		[Fact]
		public void FitPanelFillsTheGroupsArea()
		{
			using (DesignHost oHost = new DesignHost())
			{
				Navigator oNavigator = oHost.Navigator;
				oHost.Verb(oNavigator, "Add Group");
				Group oGroup = oNavigator.Groups[0];
				Paint(oNavigator);

				// Add Panel from the group's action menu (Editing, third item).
				ActionMenu(oHost, new Point(60, 10), 22 + 20 + 2 * 18 + 9);
				GroupPanel oPanel = oGroup.Panel;
				Assert.NotNull(oPanel);
				Assert.Same(oPanel, oHost.PrimarySelection);
				Paint(oNavigator);

				// Classic with a solid border: right of the header icons, from the header down to
				// the navigator's last line, anchored on every side. The host hears of each change
				// while the panel still has its old bounds and anchor, as undo needs.
				Rectangle oOld = oPanel.Bounds, oAtChanging = Rectangle.Empty;
				AnchorStyles eAtChanging = AnchorStyles.None;
				((IComponentChangeService)oHost.GetService(typeof(IComponentChangeService))).ComponentChanging += delegate(object o, ComponentChangingEventArgs e)
				{
					oAtChanging = oPanel.Bounds;
					eAtChanging = oPanel.Anchor;
				};
				oHost.Verb(oPanel, "Fit Panel");
				Assert.Equal(oOld, oAtChanging);
				Assert.Equal(AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right, eAtChanging);
				Rectangle oHeader = oNavigator.GetGroupRect(oGroup);
				Assert.Equal(new Rectangle(oNavigator.GroupSize + 1, oHeader.Bottom, oNavigator.Width - 1 - oNavigator.GroupSize, oNavigator.Height - 1 - oHeader.Bottom), oPanel.Bounds);
				Assert.Equal(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, oPanel.Anchor);

				// Messenger: the fixed area right of the group bar.
				oNavigator.Theme = NavigatorTheme.Messenger;
				oHost.Verb(oPanel, "Fit Panel");
				Assert.Equal(new Rectangle(31, 26, oNavigator.Width - 32, oNavigator.Height - 28), oPanel.Bounds);
			}
		}

		[Fact]
		public void ADeletedNavigatorsDesignerLeavesTheNextOneAlone()
		{
			using (DesignHost oHost = new DesignHost())
			{
				// The navigator is deleted and a new one dropped; a click on its collapsed node
				// selects it and expands nothing.
				oHost.Host.DestroyComponent(oHost.Navigator);
				Navigator oNavigator = (Navigator)oHost.Host.CreateComponent(typeof(Navigator), "navigator2");
				((Control)oHost.Host.RootComponent).Controls.Add(oNavigator);
				oHost.Verb(oNavigator, "Add Group");
				oHost.Verb(oNavigator, "Add node");
				oHost.Verb(oNavigator, "Add node");
				Node oNode = oNavigator.Groups[0].Nodes[0];
				oNode.Collapse();
				Paint(oNavigator);
				Rectangle oRect = oNavigator.GetNodeRect(oNode);
				Send(oNavigator, WM_LBUTTONDOWN, oRect.X + 5, oRect.Y + 5, MK_LBUTTON);
				Assert.Same(oNode, oHost.PrimarySelection);
				Assert.False(oNode.IsExpanded);
			}
		}

		[Fact]
		public void DroppingTextFromAnotherApplicationAddsNothing()
		{
			using (DesignHost oHost = new DesignHost())
			{
				// Text is no designer data: the drop adds nothing and throws nothing at the host.
				DragEventArgs oDrop = new DragEventArgs(new DataObject("some text"), 0, 100, 120, DragDropEffects.Copy, DragDropEffects.Copy);
				typeof(ControlDesigner).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(DragEventArgs) }, null).Invoke(oHost.Designer, new object[] { oDrop });
				Assert.Empty(oHost.Navigator.Groups);
			}
		}

		/// <summary>
		/// Opens the picker from the navigator's action menu; from inside its modal loop, ticks
		/// "Dark colors" if asked, picks the scheme and presses the button.
		/// </summary>
		static void Picker(DesignHost oHost, bool bDark, string sScheme, string sButton)
		{
			GC.KeepAlive(oHost.Navigator.Handle);
			oHost.Navigator.BeginInvoke((Action)delegate
			{
				foreach (Form oForm in new ArrayList(Application.OpenForms))
				{
					if (!(oForm is ColorSchemePickerForm))
						continue;
					((CheckBox)Find(oForm, "Dark colors")).Checked = bDark;
					((RadioButton)Find(oForm, sScheme)).Checked = true;
					((Button)Find(oForm, sButton)).PerformClick();
					if (oForm.Visible)
						((Button)Find(oForm, "Cancel")).PerformClick();
				}
			});
			ActionMenu(oHost, new Point(100, 120), NAV_PICKER);
			Application.DoEvents();
		}

		static Control Find(Control oParent, string sText)
		{
			foreach (Control oChild in oParent.Controls)
			{
				if (oChild.Text == sText)
					return oChild;
				Control oFound = Find(oChild, sText);
				if (oFound != null)
					return oFound;
			}
			return null;
		}

		[Fact]
		public void PickingASchemeGivesTheNavigatorItsStyle()
		{
			using (DesignHost oHost = new DesignHost())
			{
				Navigator oNavigator = oHost.Navigator;
				oNavigator.Style.GroupSize = GroupSize.Small;
				oNavigator.Style.BorderStyle = BorderStyle.Raised;
				int nChanges = 0;
				((IComponentChangeService)oHost.GetService(typeof(IComponentChangeService))).ComponentChanged += delegate(object o, ComponentChangedEventArgs e)
				{
					if (e.Component == oNavigator && e.Member.Name == "Style")
						nChanges++;
				};

				Picker(oHost, false, "Ocean", "OK");

				// The scheme's colours, the navigator's own size and border; the host is told.
				GroupStyle oOcean = NavigatorStyleFactory.GetInstance().GetOceanGroupStyle();
				Assert.Equal(oOcean.BackColor, oNavigator.Style.DefaultGroupStyle.BackColor);
				Assert.Equal(oOcean.TreeStyle.BackColor, oNavigator.Style.DefaultGroupStyle.TreeStyle.BackColor);
				Assert.Equal(GroupSize.Small, oNavigator.Style.GroupSize);
				Assert.Equal(BorderStyle.Raised, oNavigator.Style.BorderStyle);
				Assert.True(nChanges > 0);
			}
		}

		[Fact]
		public void PickerCancelKeepsTheStyleAndApplyAppliesTheDarkVariant()
		{
			using (DesignHost oHost = new DesignHost())
			{
				Navigator oNavigator = oHost.Navigator;
				Color oBack = oNavigator.Style.DefaultGroupStyle.BackColor;

				Picker(oHost, true, "Sky", "Cancel");
				Assert.Equal(oBack, oNavigator.Style.DefaultGroupStyle.BackColor);

				Picker(oHost, true, "Sky", "Apply");
				Assert.Equal(NavigatorStyleFactory.GetInstance().GetDarkSkyGroupStyle().BackColor, oNavigator.Style.DefaultGroupStyle.BackColor);
			}
		}
	}
}
