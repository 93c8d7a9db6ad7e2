/*
 * Drives the Navigator's key handling by calling its non-public ProcessCmdKey through reflection.
 * Each test builds groups from paths, selects a node or group, presses keys and checks what
 * changed. The checks cover the expanded state, the selected group, the bool each press returns,
 * and the order or count of expand, collapse and group-expand events.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using ObriRex.Navigator;
using Xunit;

namespace ObriRex.Navigator.Tests
{
	// Left/Right collapse and expand the selected node, Tab/Shift+Tab change group.
	public class KeyboardTests
	{
		/// <summary>
		/// ProcessCmdKey is protected, hence the reflection. The Message is a default value, so the
		/// tests rely on the key data alone. The returned bool is true when the navigator handled
		/// the key; false lets the focus move on.
		/// </summary>
		static bool Press(Navigator nav, Keys keys)
		{
			MethodInfo m = typeof(Navigator).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance);
			return (bool)m.Invoke(nav, new object[] { new Message(), keys });
		}

		[Fact]
		public void ArrowsExpandAndCollapseTheSelectedNodeAndTabChangesGroup()
		{
			var nav = new Navigator();
			nav.AddNodeByPath(@"\Mail\Inbox\Work");
			nav.AddNodeByPath(@"\Notes\Ideas");
			Group mail = nav.Groups[0], notes = nav.Groups[1];
			Node inbox = mail.Nodes[0];
			var log = new List<string>();
			nav.AfterNodeExpand += n => log.Add("expand " + n.Text);
			nav.AfterNodeCollapse += n => log.Add("collapse " + n.Text);
			nav.AfterGroupExpand += g => log.Add("group " + g.Text);
			// Selecting Inbox may itself log events, so the log is cleared before the first key.
			inbox.Select();
			log.Clear();

			Assert.True(Press(nav, Keys.Right));
			Assert.True(inbox.IsExpanded);
			Assert.True(Press(nav, Keys.Left));
			Assert.False(inbox.IsExpanded);
			Assert.True(Press(nav, Keys.Tab));
			Assert.Same(notes, nav.SelectedGroup);
			Assert.True(Press(nav, Keys.Tab | Keys.Shift));
			Assert.Same(mail, nav.SelectedGroup);
			// Tab and Shift+Tab each raise one AfterGroupExpand for the group they select.
			Assert.Equal("expand Inbox,collapse Inbox,group Notes,group Mail", string.Join(",", log));
		}

		[Fact]
		public void KeysAtTheEdgesChangeNothing()
		{
			var nav = new Navigator();
			nav.AddNodeByPath(@"\Mail\Inbox\Work");
			nav.AddNodeByPath(@"\Notes\Ideas");
			Group mail = nav.Groups[0], notes = nav.Groups[1];
			Node inbox = mail.Nodes[0], work = inbox.Nodes[0];
			int events = 0;
			nav.AfterNodeExpand += n => events++;
			nav.AfterNodeCollapse += n => events++;
			nav.AfterGroupExpand += g => events++;
			mail.Select();

			// Nothing selected, a collapsed node on Left, an expanded one on Right, a leaf.
			Assert.True(Press(nav, Keys.Right));
			inbox.Select();
			Assert.True(Press(nav, Keys.Left));
			inbox.Expand();
			Assert.True(Press(nav, Keys.Right));
			work.Select();
			Assert.True(Press(nav, Keys.Right));
			// Every press here returns true even when nothing changes, and the leaf Work stays
			// collapsed.
			Assert.False(work.IsExpanded);
			Assert.Equal(2, events);

			// Shift+Tab on the first group and Tab on the last let the focus leave.
			Assert.False(Press(nav, Keys.Tab | Keys.Shift));
			notes.Select();
			Assert.False(Press(nav, Keys.Tab));
			Assert.Same(notes, nav.SelectedGroup);
			Assert.Equal(3, events);
		}

		[Fact]
		public void TabFollowsTheSortedOrder()
		{
			var nav = new Navigator();
			nav.Groups.AddRange(new[] { "d", "b" });
			// Groups are sorted before A is added. Tab then walks the text order A, b, d, not the
			// order of insertion, and returns false on the last group.
			nav.Sorted = true;
			Group a = nav.Groups.Add("A");
			a.Select();

			Press(nav, Keys.Tab);
			Assert.Equal("b", nav.SelectedGroup.Text);
			Press(nav, Keys.Tab);
			Assert.Equal("d", nav.SelectedGroup.Text);
			Assert.False(Press(nav, Keys.Tab));
			Press(nav, Keys.Tab | Keys.Shift);
			Assert.Equal("b", nav.SelectedGroup.Text);
		}
	}
}
