/*
 * Tests for Navigator covering adding nodes by separator-delimited path, finding them by path, key
 * and tag, and keeping keys unique. Each test builds its own Navigator, so no state carries from
 * one test to another. A path that starts with the separator names a group first. A path without
 * it resolves inside the selected group.
 */
using System;
using System.Linq;
using ObriRex.Navigator;
using Xunit;

namespace ObriRex.Navigator.Tests
{
	// Paths, keys and tags.
	public class PathKeyTagTests
	{
		[Fact]
		public void NodesAreAddedAndFoundByPathKeyAndTag()
		{
			var nav = new Navigator();
			Assert.True(nav.AddNodeByPath(@"\Mail\Inbox\Work"));
			// The second argument is the key. The existing Mail group and Inbox node are reused
			// rather than duplicated, as the count check below confirms.
			Assert.True(nav.AddNodeByPath(@"\Mail\Inbox\Home", "home"));

			Group mail = nav.Groups[0];
			Assert.Equal("Mail", mail.Text);
			Node inbox = mail.Nodes[0];
			Assert.Equal("Inbox", inbox.Text);
			Assert.Equal(1, mail.Nodes.Count);
			Node home = nav.GetNodeByPath(@"\Mail\Inbox\Home");
			Assert.Same(inbox.Nodes[1], home);
			Assert.Same(home, nav.GetNodeByKey("home"));

			home.Tag = "t";
			inbox.Tag = "t";
			// Tagged nodes come back parent before child, not in the order the tags were set.
			Assert.Equal(new[] { inbox, home }, nav.GetNodesByTag("t"));
		}

		[Fact]
		public void WithoutCreatingStructureOnlyTheLastNodeIsAddedUnderAnExistingParent()
		{
			var nav = new Navigator();
			nav.AddNodeByPath(@"\Mail\Inbox");
			int added = 0;
			nav.NodeAdded += n => added++;

			Assert.False(nav.AddNodeByPath(@"\Notes\Inbox\New", false));
			Assert.False(nav.AddNodeByPath(@"\Mail\Drafts\New", false));
			Assert.False(nav.AddNodeByPath(@"\Mail\Sent", false));
			Assert.Equal(1, nav.Groups.Count);
			Assert.Equal(0, added);

			Assert.True(nav.AddNodeByPath(@"\Mail\Inbox\New", false));
			Node created = nav.GetNodeByPath(@"\Mail\Inbox\New");
			Assert.Same(nav.Groups[0].Nodes[0], created.Parent);
			Assert.Equal(1, added);
		}

		[Fact]
		public void PathsWithoutAGroupUseTheSelectedGroupAndFollowThePathSeparator()
		{
			var nav = new Navigator();
			nav.AddNodeByPath(@"\Mail\Inbox");
			nav.AddNodeByPath(@"\Notes\Ideas");
			nav.Groups[1].Select();

			// With no leading separator, this path resolves inside the selected Notes group, which
			// is also why a bare "Inbox" lookup finds nothing.
			Assert.True(nav.AddNodeByPath(@"Ideas\Later"));
			Assert.NotNull(nav.GetNodeByPath(@"\Notes\Ideas\Later"));
			Assert.Null(nav.GetNodeByPath(@"Inbox"));
			Assert.Null(nav.GetNodeByPath(@"\Tasks\Inbox"));
			Assert.Null(nav.GetNodeByPath(@"\Mail\Inbox\Later"));

			nav.PathSeparator = "/";
			// Once the separator is "/", a backslash is ordinary text in a node name.
			Assert.True(nav.AddNodeByPath("/Mail/Inbox/a\\b"));
			Assert.Equal("a\\b", nav.GetNodeByPath("/Mail/Inbox/a\\b").Text);
			Node odd = nav.GetNodeByPath("/Mail/Inbox");
			odd.Text = "In/box";
			// The node is still expected at its former path after its new text contains the
			// separator.
			Assert.Same(odd, nav.GetNodeByPath("/Mail/Inbox"));
		}

		[Fact]
		public void KeysAreUniqueAndCanBeMovedAndCleared()
		{
			var nav = new Navigator();
			nav.AddNodeByPath(@"\Mail\Inbox", "inbox");
			Node inbox = nav.GetNodeByKey("inbox");
			var sent = new Node { Text = "Sent", Key = "sent" };
			nav.Groups[0].Nodes.Add(sent);
			Assert.Same(sent, nav.GetNodeByKey("sent"));

			// A taken key is refused and nothing changes.
			Assert.ThrowsAny<Exception>(() => sent.Key = "inbox");
			Assert.Equal("sent", sent.Key);
			Assert.Same(sent, nav.GetNodeByKey("sent"));
			// The duplicate key throws before Drafts is created.
			Assert.ThrowsAny<Exception>(() => nav.AddNodeByPath(@"\Mail\Drafts", "inbox"));
			Assert.Null(nav.GetNodeByPath(@"\Mail\Drafts"));

			// A new key frees the old one; the same key again is accepted.
			inbox.Key = "in";
			// Assigning a node its own current key is accepted, not treated as a clash.
			inbox.Key = "in";
			Assert.Null(nav.GetNodeByKey("inbox"));
			sent.Key = "inbox";
			Assert.Same(sent, nav.GetNodeByKey("inbox"));

			// This nulls every node's key and empties the lookup, so keys can be assigned afresh.
			nav.ClearNodeKeys();
			Assert.Null(nav.GetNodeByKey("in"));
			Assert.Null(nav.GetNodeByKey("inbox"));
			Assert.Null(inbox.Key);
			Assert.Null(sent.Key);
			inbox.Key = "inbox";
			Assert.Same(inbox, nav.GetNodeByKey("inbox"));
		}
	}
}
