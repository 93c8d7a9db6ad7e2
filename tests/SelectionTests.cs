/*
 * Builds a navigator with two groups and nested nodes, records each Before and After event of
 * selection and expansion in a string log, and checks the order of those events and the state left
 * behind. Build wires the logging handlers, and Take drains the log, so each assertion sees only
 * the events since the last Take. The cancelling handlers are added by one test on top of Build's
 * logging ones, so cancelled Before events are still recorded while no After event may appear.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObriRex.Navigator;
using Xunit;

namespace ObriRex.Navigator.Tests
{
	// Selection and expansion of groups and nodes, with Before (cancellable) and After events.
	public class SelectionTests
	{
		// Mail: Inbox > Work > Urgent, Inbox > Home; Notes: Ideas
		static Navigator Build(List<string> log)
		{
			var nav = new Navigator();
			nav.AddNodeByPath(@"\Mail\Inbox\Work\Urgent");
			nav.AddNodeByPath(@"\Mail\Inbox\Home");
			nav.AddNodeByPath(@"\Notes\Ideas");
			// Each code is B or A for Before or After, then G or N for group or node, then C, E or
			// S for collapse, expand or select; "BNE Inbox" is the expand of Inbox about to
			// happen.
			nav.BeforeGroupCollapse += (g, e) => log.Add("BGC " + g.Text);
			nav.BeforeGroupExpand += (g, e) => log.Add("BGE " + g.Text);
			nav.AfterGroupCollapse += g => log.Add("AGC " + g.Text);
			nav.AfterGroupExpand += g => log.Add("AGE " + g.Text);
			nav.BeforeNodeSelect += (n, e) => log.Add("BNS " + n.Text);
			nav.AfterNodeSelect += n => log.Add("ANS " + n.Text);
			nav.BeforeNodeExpand += (n, e) => log.Add("BNE " + n.Text);
			nav.AfterNodeExpand += n => log.Add("ANE " + n.Text);
			nav.BeforeNodeCollapse += (n, e) => log.Add("BNC " + n.Text);
			nav.AfterNodeCollapse += n => log.Add("ANC " + n.Text);
			return nav;
		}

		static string Take(List<string> log)
		{
			// Joining and then clearing lets each comparison see only the events since the
			// previous Take.
			string s = string.Join(",", log);
			log.Clear();
			return s;
		}

		[Fact]
		public void GroupsAndNodesAreSelectedExpandedAndCollapsedWithEvents()
		{
			var log = new List<string>();
			Navigator nav = Build(log);
			Group mail = nav.Groups[0], notes = nav.Groups[1];
			Node inbox = mail.Nodes[0], work = inbox.Nodes[0], urgent = work.Nodes[0];

			mail.Select();
			nav.SelectedGroup = notes;
			// Selecting a group expands it, and switching groups fires both Before events,
			// collapsing the old one and expanding the new one, before either After event.
			Assert.Equal("BGE Mail,AGE Mail,BGC Mail,BGE Notes,AGC Mail,AGE Notes", Take(log));
			Assert.True(notes.IsSelected && !mail.IsSelected);

			nav.SelectedNode = urgent;
			// The node's Before event comes first, then the switch to its group Mail, and the
			// node's After event comes last.
			Assert.Equal("BNS Urgent,BGC Notes,BGE Mail,AGC Notes,AGE Mail,ANS Urgent", Take(log));
			Assert.Same(mail, nav.SelectedGroup);
			Assert.True(urgent.IsSelected);

			nav.ExpandPath(urgent);
			// Only the ancestors are expanded, from the top down; Urgent itself gets no expand
			// event.
			Assert.Equal("BNE Inbox,ANE Inbox,BNE Work,ANE Work", Take(log));
			inbox.Collapse();
			Assert.Equal("BNC Inbox,ANC Inbox", Take(log));
			Assert.True(work.IsExpanded && !inbox.IsExpanded);
			inbox.Expand();
			// Drains the events of the re-expansion so they stay out of later assertions.
			Take(log);

			mail.CollapseAll();
			Assert.False(inbox.IsExpanded || work.IsExpanded);
			inbox.ExpandAll();
			Assert.True(inbox.IsExpanded && work.IsExpanded && urgent.IsExpanded);
		}

		[Fact]
		public void CancelledBeforeEventsLeaveSelectionAndExpansionAsTheyWere()
		{
			var log = new List<string>();
			Navigator nav = Build(log);
			Group mail = nav.Groups[0], notes = nav.Groups[1];
			Node inbox = mail.Nodes[0], home = inbox.Nodes[1], ideas = notes.Nodes[0];
			inbox.Select();
			inbox.Expand();
			string cancel = null;
			// Each handler cancels only when cancel names its event, so one kind can be cancelled
			// at a time.
			nav.BeforeGroupExpand += (g, e) => e.Cancel = cancel == "BGE";
			nav.BeforeGroupCollapse += (g, e) => e.Cancel = cancel == "BGC";
			nav.BeforeNodeSelect += (n, e) => e.Cancel = cancel == "BNS";
			nav.BeforeNodeExpand += (n, e) => e.Cancel = cancel == "BNE";
			nav.BeforeNodeCollapse += (n, e) => e.Cancel = cancel == "BNC";
			Take(log);

			foreach (string c in new[] { "BGE", "BGC" })
			{
				cancel = c;
				notes.Select();
				nav.SelectedGroup = notes;
				// Ideas belongs to Notes, so selecting it needs the same group switch that is
				// being cancelled.
				ideas.Select();
				Assert.Same(mail, nav.SelectedGroup);
				Assert.True(mail.IsSelected && !notes.IsSelected);
				Assert.Same(inbox, nav.SelectedNode);
			}
			Assert.DoesNotContain(log, s => s.StartsWith("A"));
			Take(log);

			cancel = "BNS";
			home.Select();
			nav.SelectedNode = home;
			// Ideas is in another group; cancelling the node select also stops the group switch,
			// so Mail stays selected.
			nav.SelectedNode = ideas;
			Assert.Same(inbox, nav.SelectedNode);
			Assert.True(inbox.IsSelected && !home.IsSelected && !ideas.IsSelected);
			Assert.Same(mail, nav.SelectedGroup);
			Assert.True(mail.IsSelected);

			cancel = "BNC";
			inbox.Collapse();
			Assert.True(inbox.IsExpanded);
			cancel = "BNE";
			home.Expand();
			Assert.False(home.IsExpanded);
			Assert.DoesNotContain(log, s => s.StartsWith("A"));
		}

		[Fact]
		public void ClearingSelectionAndAutoCollapse()
		{
			var log = new List<string>();
			Navigator nav = Build(log);
			Group mail = nav.Groups[0];
			Node inbox = mail.Nodes[0], work = inbox.Nodes[0], urgent = work.Nodes[0], home = inbox.Nodes[1];

			urgent.Select();
			nav.ClearNodeSelection();
			Assert.Null(nav.SelectedNode);
			Assert.False(urgent.IsSelected);
			// Clearing the node selection keeps the group selected; ClearAllSelection below clears
			// both.
			Assert.True(mail.IsSelected);

			urgent.Select();
			nav.SelectedNode = null;
			Assert.Null(nav.SelectedNode);
			Assert.True(mail.IsSelected);

			home.Select();
			nav.ClearAllSelection();
			Assert.Null(nav.SelectedNode);
			Assert.False(home.IsSelected || mail.IsSelected);

			// With AutoCollapse, selecting a node collapses the expanded nodes off its path.
			nav.Style.DefaultGroupStyle.TreeStyle.AutoCollapse = true;
			mail.ExpandAll();
			home.Select();
			Assert.True(inbox.IsExpanded);
			// Inbox lies on Home's path and stays expanded, while Work is off it and collapses.
			Assert.False(work.IsExpanded);
		}
	}
}
