using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Xunit;

namespace ObriRex.Navigator.Tests
{
	/// <summary>
	/// A node's style from Default/Group/Parent/Local, ApplyStyle, Theme switches and the
	/// factory colours they restore, each scheme a new object with its own colours.
	/// </summary>
	public class StyleTests
	{
		[Fact]
		public void NodeStyleComesFromItsSource()
		{
			using (Navigator nav = new Navigator())
			{
				nav.AddNodeByPath(@"\Mail\Inbox\Projects");
				Group mail = nav.Groups[0];
				Node inbox = mail.Nodes[0];
				Node projects = inbox.Nodes[0];

				nav.Style.DefaultGroupStyle.TreeStyle.NodeStyle.ForeColor = Color.Blue;
				mail.UseDefaultStyle = false;
				mail.GroupStyle.TreeStyle.NodeStyle.ForeColor = Color.Green;
				inbox.NodeStyleSource = NodeStyleSource.Local;
				inbox.NodeStyle.ForeColor = Color.Red;

				Assert.Equal(Color.Red, projects.GetNodeStyle().ForeColor);
				projects.NodeStyleSource = NodeStyleSource.Group;
				Assert.Equal(Color.Green, projects.GetNodeStyle().ForeColor);
				projects.NodeStyleSource = NodeStyleSource.Default;
				Assert.Equal(Color.Blue, projects.GetNodeStyle().ForeColor);
			}
		}

		[Fact]
		public void LocalStylesAndApplyStyle()
		{
			using (Navigator nav = new Navigator())
			{
				nav.AddNodeByPath(@"\Mail\Inbox\Projects");
				nav.AddNodeByPath(@"\Mail\Sent");
				Group mail = nav.Groups[0];
				Node inbox = mail.Nodes[0];
				Node projects = inbox.Nodes[0];
				Node sent = mail.Nodes[1];

				// Turning off the default style gives the group its own copy of the default.
				nav.Style.DefaultGroupStyle.BackColor = Color.Khaki;
				mail.UseDefaultStyle = false;
				Assert.Equal(Color.Khaki, mail.GroupStyle.BackColor);
				nav.Style.DefaultGroupStyle.BackColor = Color.Plum;
				Assert.Equal(Color.Khaki, mail.GetGroupStyle().BackColor);

				// A local source starts from the style shown so far, as a copy of its own.
				mail.GroupStyle.TreeStyle.NodeStyle.ForeColor = Color.Green;
				inbox.NodeStyleSource = NodeStyleSource.Local;
				Assert.Equal(Color.Green, inbox.NodeStyle.ForeColor);
				Assert.NotSame(mail.GroupStyle.TreeStyle.NodeStyle, inbox.NodeStyle);
				mail.GroupStyle.TreeStyle.NodeStyle.ForeColor = Color.Olive;
				Assert.Equal(Color.Green, inbox.GetNodeStyle().ForeColor);
				Assert.Equal(Color.Olive, sent.GetNodeStyle().ForeColor);

				// ApplyStyle copies onto the group's style and onto the local node styles only.
				GroupStyle groupStyle = new GroupStyle();
				groupStyle.BackColor = Color.Gold;
				groupStyle.TreeStyle.NodeStyle.ForeColor = Color.Teal;
				NodeStyle nodeStyle = new NodeStyle();
				nodeStyle.ForeColor = Color.Maroon;
				mail.ApplyStyle(groupStyle, nodeStyle);
				Assert.Equal(Color.Gold, mail.GetGroupStyle().BackColor);
				Assert.Equal(Color.Maroon, inbox.GetNodeStyle().ForeColor);
				Assert.Equal(Color.Maroon, projects.GetNodeStyle().ForeColor);
				Assert.Equal(Color.Teal, sent.GetNodeStyle().ForeColor);
				Assert.NotSame(nodeStyle, inbox.NodeStyle);

				// A group on the default style keeps it when a style is applied to it alone.
				Group notes = new Group("Notes", nav);
				nav.Groups.Add(notes);
				notes.ApplyStyle(groupStyle);
				Assert.Same(nav.Style.DefaultGroupStyle, notes.GetGroupStyle());
				Assert.Equal(Color.Plum, notes.GetGroupStyle().BackColor);

				// A navigator takes the border and the default group style of a scheme as copies.
				NavigatorStyleFactory factory = NavigatorStyleFactory.GetInstance();
				NavigatorStyle forest = factory.GetForestStyle();
				nav.ApplyStyle(forest, forest.DefaultGroupStyle);
				Assert.Equal(forest.BorderColor, nav.Style.BorderColor);
				Assert.Equal(forest.DefaultGroupStyle.BackColor, nav.Style.DefaultGroupStyle.BackColor);
				forest.DefaultGroupStyle.BackColor = Color.Black;
				Assert.NotEqual(Color.Black, nav.Style.DefaultGroupStyle.BackColor);
				// The navigator style's own ApplyStyle copies the header settings only.
				forest.FillStyle = FillStyle.VistaFading;
				forest.TrackNodeHover = true;
				nav.Style.ApplyStyle(forest);
				Assert.Equal(FillStyle.VistaFading, nav.Style.FillStyle);
				Assert.True(nav.Style.TrackNodeHover);
				Assert.NotSame(forest.DefaultGroupStyle, nav.Style.DefaultGroupStyle);
			}
		}

		[Fact]
		public void ThemeSwitchesRestoreTheFactoryColours()
		{
			using (Navigator nav = new Navigator())
			{
				GroupStyle style = nav.Style.DefaultGroupStyle;
				GroupStyle factory = NavigatorStyleFactory.GetInstance().GetDefaultGroupStyle();
				nav.Style.BorderStyle = BorderStyle.Sunken;

				nav.Theme = NavigatorTheme.WindowsXP;
				Assert.Equal(Color.Gainsboro, style.ForeColor);
				Assert.Equal(Color.RoyalBlue, style.SelectedForeColor);
				Assert.Equal(Color.White, style.HoverForeColor);
				Assert.Equal(BorderStyle.Solid, nav.Style.BorderStyle);

				// The same theme again changes nothing.
				style.ForeColor = Color.Khaki;
				nav.Theme = NavigatorTheme.WindowsXP;
				Assert.Equal(Color.Khaki, style.ForeColor);

				nav.Theme = NavigatorTheme.Classic;
				AssertFactoryColours(factory, style);

				nav.Theme = NavigatorTheme.Messenger;
				Assert.Equal(Color.White, style.SelectedBackColor);
				Assert.Equal(Color.LightBlue, style.SelectedBackFadeColor);
				Assert.Equal(Color.DarkOrange, style.SelectedForeColor);
				Assert.Equal(Color.SkyBlue, style.HoverBackFadeColor);
				Assert.Equal(Color.DarkOrange, style.HoverForeColor);
				Assert.Equal(Color.White, style.HoverBackColor);

				nav.Theme = NavigatorTheme.Classic;
				AssertFactoryColours(factory, style);
				// Classic keeps the border style that was set.
				nav.Style.BorderStyle = BorderStyle.Dot;
				nav.Theme = NavigatorTheme.Classic;
				Assert.Equal(BorderStyle.Dot, nav.Style.BorderStyle);
			}
		}

		/// <summary>
		/// The nine colours the Theme setter restores equal the factory default, which is what a
		/// new navigator starts with, and being defaults they are not written to designer code.
		/// </summary>
		private static void AssertFactoryColours(GroupStyle factory, GroupStyle style)
		{
			string[] names = { "HoverForeColor", "HoverBackColor", "HoverBackFadeColor", "ForeColor", "SelectedForeColor", "BackColor", "BackFadeColor", "SelectedBackColor", "SelectedBackFadeColor" };
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(style);
			foreach (string name in names)
			{
				Assert.Equal(properties[name].GetValue(factory), properties[name].GetValue(style));
				Assert.False(properties[name].ShouldSerializeValue(style), name);
			}
		}

		[Fact]
		public void EverySchemeIsANewObjectWithItsOwnColours()
		{
			NavigatorStyleFactory factory = NavigatorStyleFactory.GetInstance();
			MethodInfo[] schemes = typeof(NavigatorStyleFactory).GetMethods()
				.Where(m => m.ReturnType == typeof(NavigatorStyle)).ToArray();
			Assert.Equal(17, schemes.Length);

			foreach (MethodInfo scheme in schemes)
			{
				NavigatorStyle first = (NavigatorStyle)scheme.Invoke(factory, null);
				NavigatorStyle second = (NavigatorStyle)scheme.Invoke(factory, null);
				Assert.NotSame(first, second);
				Assert.NotSame(first.DefaultGroupStyle, second.DefaultGroupStyle);
				Assert.NotSame(first.DefaultGroupStyle.TreeStyle.NodeStyle, second.DefaultGroupStyle.TreeStyle.NodeStyle);
				first.DefaultGroupStyle.TreeStyle.NodeStyle.ForeColor = Color.Transparent;
				Assert.NotEqual(Color.Transparent, second.DefaultGroupStyle.TreeStyle.NodeStyle.ForeColor);

				// The scheme's navigator style carries the colours of its group style.
				MethodInfo groupScheme = typeof(NavigatorStyleFactory).GetMethod(scheme.Name.Replace("Style", "GroupStyle"));
				GroupStyle group = (GroupStyle)groupScheme.Invoke(factory, null);
				Assert.NotSame(group, groupScheme.Invoke(factory, null));
				Assert.Equal(group.BackColor, second.DefaultGroupStyle.BackColor);
				Assert.Equal(group.TreeStyle.BackColor, second.DefaultGroupStyle.TreeStyle.BackColor);
			}

			// No two schemes share their header colour or border colour.
			Assert.Equal(17, schemes.Select(m => ((NavigatorStyle)m.Invoke(factory, null)).DefaultGroupStyle.BackColor).Distinct().Count());
			Assert.Equal(17, schemes.Select(m => ((NavigatorStyle)m.Invoke(factory, null)).BorderColor).Distinct().Count());
		}
	}
}
