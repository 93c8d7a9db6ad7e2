using System;
using System.Drawing;
using System.Threading;
using Xunit;

namespace ObriRex.Navigator.Tests
{
	/// <summary>
	/// Flash of a node. The flash runs on a thread of its own for about 2.5 seconds.
	/// </summary>
	public class FlashTests
	{
		private static Navigator Build()
		{
			Navigator nav = new Navigator();
			nav.AddNodeByPath(@"\Mail\Inbox\Projects");
			nav.AddNodeByPath(@"\Notes\Ideas");
			nav.Groups[1].Select();
			return nav;
		}

		/// <summary>
		/// Waits until the flash is over, noting whether the node was seen flashing in the flash
		/// colour together with its parent.
		/// </summary>
		private static bool WatchFlash(Navigator nav, Node node)
		{
			bool seen = false;
			DateTime end = DateTime.Now.AddSeconds(5);
			while (nav.FlashingNode != null && DateTime.Now < end)
			{
				Color color = node.GetForeColor();
				if (color == nav.Style.DefaultGroupStyle.TreeStyle.FlashColor && node.Flash && (node.Parent == null || node.Parent.Flash))
					seen = true;
				Thread.Sleep(5);
			}
			Assert.Null(nav.FlashingNode);
			return seen;
		}

		[Fact]
		public void FlashBlinksTheNodeAndItsParentsThenStops()
		{
			using (Navigator nav = Build())
			{
				Node projects = nav.GetNodeByPath(@"\Mail\Inbox\Projects");
				nav.Flash(projects);
				Assert.Same(nav.Groups[0], nav.SelectedGroup);
				Assert.True(WatchFlash(nav, projects));
				Assert.False(projects.Flash);
				Assert.False(projects.Parent.Flash);
				Assert.False(projects.Parent.IsExpanded);
			}
		}

		[Fact]
		public void FlashOfTheSelectedNodeAndAFlashThatReplacesIt()
		{
			using (Navigator nav = Build())
			{
				Node projects = nav.GetNodeByPath(@"\Mail\Inbox\Projects");
				Node ideas = nav.GetNodeByPath(@"\Notes\Ideas");
				// Without a selected node there is nothing to flash.
				nav.Flash();
				Assert.Null(nav.FlashingNode);

				// Flash(true) flashes the selected node with its path expanded.
				projects.Select();
				nav.Flash(true);
				Assert.Same(projects, nav.FlashingNode);
				Assert.True(projects.Parent.IsExpanded);
				DateTime end = DateTime.Now.AddSeconds(1);
				while (!projects.Flash && DateTime.Now < end)
					Thread.Sleep(5);
				Assert.True(projects.Flash);

				// A new flash clears the old one and takes over.
				nav.Flash(ideas);
				Assert.False(projects.Flash);
				Assert.False(projects.Parent.Flash);
				Assert.Same(nav.Groups[1], nav.SelectedGroup);
				Assert.Same(ideas, nav.FlashingNode);
				Assert.True(WatchFlash(nav, ideas));
				Assert.False(projects.Flash);
			}
		}
	}
}
