/*
 * Tests the node tree below groups: adds and removals, links to parent, group and navigator, moves
 * between siblings and levels, and sorting. The Add helper attaches nodes through
 * NodeCollection.Add, so links and events are set as in normal use. The sorting test paints an
 * expanded group with GroupPainter on a bitmap and reads the NodeOrder values that paint assigns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ObriRex.Navigator;
using Xunit;

namespace ObriRex.Navigator.Tests
{
	// The node tree under groups and nodes; adds, removes, moves and sorting with events.
	public class NodeTreeTests
	{
		/// <summary>
		/// A node without text gives an empty entry, so three nodes with the last untitled read
		/// "First,Child,".
		/// </summary>
		static string Texts(NodeCollection nodes)
		{
			return string.Join(",", nodes.ToNodeArray().Select(n => n.Text));
		}

		/// <summary>
		/// Returns the node so that later steps can attach children to it and assert on it.
		/// </summary>
		static Node Add(NodeCollection nodes, string text)
		{
			var node = new Node { Text = text };
			nodes.Add(node);
			return node;
		}

		[Fact]
		public void NodesAreAddedUnderGroupsAndNodesAndRemovedWithEvents()
		{
			var nav = new Navigator();
			Group mail = nav.Groups.Add("Mail");
			var log = new List<string>();
			nav.NodeAdded += n => log.Add("+" + n.Text);
			nav.NodeRemoved += n => log.Add("-" + n.Text);

			Node inbox = Add(mail.Nodes, "Inbox");
			Node work = Add(inbox.Nodes, "Work");
			Node home = Add(inbox.Nodes, "Home");
			Add(work.Nodes, "Urgent");
			Add(mail.Nodes, "Sent");
			Assert.Same(inbox, work.Parent);
			Assert.Same(mail, work.Group);
			Assert.Same(nav, work.Navigator);
			// The count of 5 takes in nodes at every depth: Inbox, Work, Home, Urgent and Sent.
			Assert.Equal(5, mail.GetNodeCount());

			inbox.Nodes.Remove(home);
			Assert.Equal("Work", Texts(inbox.Nodes));
			Assert.Equal(4, mail.GetNodeCount());
			Assert.Equal("+Inbox,+Work,+Home,+Urgent,+Sent,-Home", string.Join(",", log));
		}

		[Fact]
		public void MovesReorderSiblingsAndChangeLevelWithPositionEventsOnly()
		{
			var nav = new Navigator();
			Group g = nav.Groups.Add("G");
			Node a = Add(g.Nodes, "A"), b = Add(g.Nodes, "B"), c = Add(g.Nodes, "C");
			b.Select();
			var log = new List<string>();
			nav.BeforeNodePositionChange += n => log.Add("before " + n.Text);
			nav.AfterNodePositionChange += n => log.Add("after " + n.Text);
			nav.NodeAdded += n => log.Add("added " + n.Text);
			nav.NodeRemoved += n => log.Add("removed " + n.Text);

			c.MoveUp();
			Assert.Equal("A,C,B", Texts(g.Nodes));
			b.MoveTop();
			Assert.Equal("B,A,C", Texts(g.Nodes));
			b.MoveDown();
			Assert.Equal("A,B,C", Texts(g.Nodes));
			a.MoveBottom();
			Assert.Equal("B,C,A", Texts(g.Nodes));
			Assert.Equal(new[] { "before C", "after C" }, log.Take(2));
			// Four moves, each logging a before/after pair, give 8, and no added or removed event
			// is raised.
			Assert.Equal(8, log.Count);

			// MoveRight puts the node under its previous sibling, MoveLeft puts it back after it.
			a.MoveRight();
			Assert.Equal("B,C", Texts(g.Nodes));
			Assert.Same(c, a.Parent);
			Assert.Equal("A", Texts(c.Nodes));
			// B is first in its list and has no previous sibling, so this move does nothing. Only
			// A's two level changes add pairs, giving 8 + 4 = 12 below.
			b.MoveRight();
			a.MoveLeft();
			Assert.Null(a.Parent);
			Assert.Equal("B,C,A", Texts(g.Nodes));
			Assert.Equal(12, log.Count);

			// The display order follows the list after every move, and the selection stays.
			Assert.Equal(g.Nodes.ToNodeArray(), g.Nodes.GetNodesCollectionSorted());
			Assert.Same(b, nav.SelectedNode);
			Assert.True(b.IsSelected);
		}

		[Fact]
		public void AttachingIsIdempotentAndRemovalClearsTheSelectionBelow()
		{
			var nav = new Navigator();
			Group g = nav.Groups.Add("G");
			Node a = Add(g.Nodes, "A");
			int added = 0, removed = 0;
			nav.NodeAdded += n => added++;
			nav.NodeRemoved += n => removed++;

			// Setting Parent attaches; a second Add of the same node changes nothing.
			var child = new Node { Text = "Child" };
			// Setting Parent attaches the node and raises NodeAdded. The following Add returns its
			// existing index 0 and raises nothing more.
			child.Parent = a;
			Assert.Equal(0, a.Nodes.Add(child));
			Assert.Equal(1, added);
			Assert.Same(g, child.Group);

			// A node with a preset order is placed by it, as deserialization does.
			var first = new Node { Text = "First", _Order = 0 };
			child._Order = 1;
			// First carries order 0 and Child order 1, so adding First places it before Child.
			a.Nodes.Add(first);
			Assert.Equal("First,Child", Texts(a.Nodes));

			// Nodes without text raise no events.
			a.Nodes.Add(new Node());
			// The count of 2 covers Child and First only; the untitled node raised no NodeAdded.
			Assert.Equal(2, added);

			// Moves at the ends do nothing.
			int moved = 0;
			nav.BeforeNodePositionChange += n => moved++;
			// First is first and has no previous sibling, and A has no parent node to move left
			// from. a.Nodes[2] is the untitled last node.
			first.MoveUp(); first.MoveTop(); first.MoveRight(); a.MoveLeft();
			a.Nodes[2].MoveDown(); a.Nodes[2].MoveBottom();
			Assert.Equal(0, moved);
			Assert.Equal("First,Child,", Texts(a.Nodes));

			// Child lies under A, not directly in the group's list, so the group's Remove refuses
			// it.
			Assert.Throws<ArgumentException>(() => g.Nodes.Remove(child));
			child.Select();
			g.Nodes.Remove(a);
			Assert.Null(nav.SelectedNode);
			// Removing A clears the selection held by its descendant, and only A's removal raises
			// NodeRemoved.
			Assert.Equal(1, removed);
		}

		[Fact]
		public void SortedNavigatorPaintsNodesInTextOrder()
		{
			var nav = new Navigator { Sorted = true };
			Group g = nav.Groups.Add("G");
			Node b = Add(g.Nodes, "beta"), a = Add(g.Nodes, "Alpha");
			Node y = Add(a.Nodes, "y"), x = Add(a.Nodes, "X");
			a.Expand();
			g.Select();

			using (var bmp = new Bitmap(nav.Width, nav.Height))
			using (var gr = Graphics.FromImage(bmp))
			{
				int top = 0;
				// The painter advances top from 0 as it lays out rows and assigns NodeOrder in
				// painted order.
				new GroupPainter(nav).PaintGroupExpanded(g, gr, ref top);
			}

			// The painted order is by text, ignoring case, with each expanded node's children
			// right after it: Alpha 0, X 1, y 2, beta 3. The collection keeps its insertion order.
			Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { a.NodeOrder, x.NodeOrder, y.NodeOrder, b.NodeOrder });
			Assert.Equal("beta,Alpha", Texts(g.Nodes));
		}
	}
}
