/*
 * Exercises a Navigator's group collection through its public calls: adds, inserts, removals,
 * clearing, moves and sorting. Each test builds its own Navigator and checks the resulting order
 * through Texts, plus a log that the GroupAdded, GroupRemoved and position-change handlers fill.
 * Most tests attach the handlers after setup, so only the steps under test reach the log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObriRex.Navigator;
using Xunit;

namespace ObriRex.Navigator.Tests
{
	// Groups added, inserted, removed, cleared, moved and sorted, with their events.
	public class GroupTests
	{
		/// <summary>
		/// Joins the group texts in collection order, so groups Calendar and Mail give
		/// "Calendar,Mail", and an empty collection gives "".
		/// </summary>
		static string Texts(Navigator nav)
		{
			return string.Join(",", nav.Groups.ToGroupArray().Select(g => g.Text));
		}

		[Fact]
		public void GroupsAreAddedInsertedRemovedAndClearedWithEvents()
		{
			var nav = new Navigator();
			var log = new List<string>();
			nav.GroupAdded += g => log.Add("+" + g.Text);
			nav.GroupRemoved += g => log.Add("-" + g.Text);

			Group mail = nav.Groups.Add("Mail");
			var notes = new Group { Text = "Notes" };
			// A group not yet in a navigator reads its text back.
			Assert.Equal("Notes", notes.Text);
			nav.Groups.AddRange(new[] { notes, new Group { Text = "Tasks" } });
			nav.Groups.Insert(0, new Group { Text = "Calendar" });
			Assert.Equal("Calendar,Mail,Notes,Tasks", Texts(nav));
			Assert.Same(nav, notes.Navigator);

			nav.Groups.Remove(notes);
			Assert.Equal("Calendar,Mail,Tasks", Texts(nav));
			nav.Groups.Clear();
			Assert.Equal(0, nav.Groups.Count);
			// AddRange raises one event per group in array order, and Insert at index 0 raises one
			// as well. Clear raises GroupRemoved for each remaining group in collection order:
			// Calendar, Mail, Tasks.
			Assert.Equal("+Mail,+Notes,+Tasks,+Calendar,-Notes,-Calendar,-Mail,-Tasks", string.Join(",", log));
		}

		[Fact]
		public void MovesReorderGroupsWithPositionEventsAndKeepTheSelection()
		{
			var nav = new Navigator();
			nav.Groups.AddRange(new[] { "A", "B", "C", "D" });
			Group a = nav.Groups[0], b = nav.Groups[1], c = nav.Groups[2], d = nav.Groups[3];
			b.Select();
			var log = new List<string>();
			nav.BeforeGroupPositionChange += g => log.Add("before " + g.Text);
			nav.AfterGroupPositionChange += g => log.Add("after " + g.Text);
			nav.GroupAdded += g => log.Add("added " + g.Text);
			nav.GroupRemoved += g => log.Add("removed " + g.Text);

			c.MoveUp();
			Assert.Equal("A,C,B,D", Texts(nav));
			c.MoveDown();
			Assert.Equal("A,B,C,D", Texts(nav));
			d.MoveTop();
			Assert.Equal("D,A,B,C", Texts(nav));
			d.MoveBottom();
			Assert.Equal("A,B,C,D", Texts(nav));
			// Four moves, each logging a before/after pair, give 8. No added or removed entries
			// appear, so a move is not reported as a removal and a re-add.
			Assert.Equal(8, log.Count);
			Assert.Equal(new[] { "before C", "after C" }, log.Take(2));

			// At the ends nothing moves and no event is raised.
			a.MoveUp(); a.MoveTop(); d.MoveDown(); d.MoveBottom();
			// The count is still 8, so these moves at the ends were no-ops that raised nothing.
			Assert.Equal(8, log.Count);

			// Moving other groups leaves B the one selected group.
			Assert.Same(b, nav.SelectedGroup);
			Assert.Equal(new[] { b }, nav.Groups.ToGroupArray().Where(g => g.IsSelected).ToArray());
		}

		[Fact]
		public void DuplicatesAndAbsentGroupsAreRefusedAndRemovingTheSelectedGroupResetsSelection()
		{
			var nav = new Navigator();
			Group a = nav.Groups.Add("A");
			Group b = nav.Groups.Add("B");
			var log = new List<string>();
			nav.GroupAdded += g => log.Add("+" + g.Text);
			nav.GroupRemoved += g => log.Add("-" + g.Text);

			// A group already in the collection is refused by both Add and Insert. The text and
			// empty-log checks below show the refused calls changed nothing.
			Assert.ThrowsAny<Exception>(() => nav.Groups.Add(a));
			Assert.ThrowsAny<Exception>(() => nav.Groups.Insert(0, b));
			Assert.Throws<ArgumentException>(() => nav.Groups.Remove(new Group { Text = "X" }));
			Assert.Equal("A,B", Texts(nav));
			Assert.Empty(log);

			b.Select();
			nav.Groups.Remove(b);
			// With B removed while selected, A becomes the selected group.
			Assert.Same(a, nav.SelectedGroup);
			// The removed group can be added again, so removal detached it.
			nav.Groups.Add(b);
			b.Select();
			nav.Groups.Clear();
			Assert.Null(nav.SelectedGroup);
		}

		[Fact]
		public void SortedOrdersGroupsByTextIgnoringCaseWithoutAddEvents()
		{
			var nav = new Navigator();
			nav.Groups.AddRange(new[] { "tasks", "Mail", "calendar" });
			int added = 0;
			nav.GroupAdded += g => added++;

			// Switching Sorted on reorders the existing groups by text, ignoring case, and raises
			// no GroupAdded. A later Add still raises one.
			nav.Sorted = true;

			Assert.Equal("calendar,Mail,tasks", Texts(nav));
			Assert.Equal(0, added);
			nav.Groups.Add("Notes");
			Assert.Equal(1, added);
		}
	}
}
