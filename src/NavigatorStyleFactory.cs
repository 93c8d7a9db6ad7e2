using System.Drawing;

namespace ObriRex.Navigator
{
	/// <summary>
	/// Builds the predefined colour schemes. Every Get method returns a new object, because the
	/// callers hand the result to a navigator, a group or a node and then change it.
	/// </summary>
	internal sealed class NavigatorStyleFactory
	{
		/// <summary>
		/// The single instance.
		/// </summary>
		private static NavigatorStyleFactory m_oInstance = null;

		/// <summary>
		/// Initializes the single instance.
		/// </summary>
		private NavigatorStyleFactory()
		{
		}

		/// <summary>
		/// Returns the single instance of the factory.
		/// </summary>
		public static NavigatorStyleFactory GetInstance()
		{
			if (m_oInstance == null)
				m_oInstance = new NavigatorStyleFactory();
			return m_oInstance;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Builds a navigator style with the given border color and default group style.
		/// </summary>
		private NavigatorStyle CreateStyle(Color clrBorder, GroupStyle oGroupStyle)
		{
			NavigatorStyle oStyle = new NavigatorStyle();
			oStyle.BorderColor = clrBorder;
			oStyle.DefaultGroupStyle = oGroupStyle;
			return oStyle;
		}

		/// <summary>
		/// Builds a group style from the scheme colours. A selected node is filled from the group
		/// back color to the group back fade color and framed in the icon color, as in the default
		/// style; hover, underline, fonts and the selected group colours keep their defaults.
		/// </summary>
		private GroupStyle CreateGroupStyle(Color clrBack, Color clrBackFade, Color clrFore, Color clrIcon, Color clrTreeBack, Color clrNodeFore)
		{
			GroupStyle oStyle = new GroupStyle();
			oStyle.BackColor = clrBack;
			oStyle.BackFadeColor = clrBackFade;
			oStyle.ForeColor = clrFore;
			oStyle.IconBackColor = clrIcon;
			oStyle.IconBackFadeColor = clrBack;
			oStyle.TreeStyle.BackColor = clrTreeBack;
			oStyle.TreeStyle.NodeStyle.ForeColor = clrNodeFore;
			oStyle.TreeStyle.NodeStyle.SelectedBackColor = clrBack;
			oStyle.TreeStyle.NodeStyle.SelectedBackFadeColor = clrBackFade;
			oStyle.TreeStyle.NodeStyle.SelectedBorderColor = clrIcon;
			oStyle.TreeStyle.NodeStyle.SelectedForeColor = clrFore;
			return oStyle;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// The default navigator style.
		/// </summary>
		public NavigatorStyle GetDefaultStyle()
		{
			return new NavigatorStyle();
		}

		/// <summary>
		/// The default group style: the colours a new GroupStyle starts with.
		/// </summary>
		public GroupStyle GetDefaultGroupStyle()
		{
			return new GroupStyle();
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// The Sky navigator style.
		/// </summary>
		public NavigatorStyle GetSkyStyle()
		{
			return CreateStyle(Color.SteelBlue, GetSkyGroupStyle());
		}

		/// <summary>
		/// The Sky group style.
		/// </summary>
		public GroupStyle GetSkyGroupStyle()
		{
			return CreateGroupStyle(Color.LightSkyBlue, Color.AliceBlue, Color.Black, Color.DeepSkyBlue, Color.White, Color.Black);
		}

		/// <summary>
		/// The Dark Sky navigator style.
		/// </summary>
		public NavigatorStyle GetDarkSkyStyle()
		{
			return CreateStyle(Color.MidnightBlue, GetDarkSkyGroupStyle());
		}

		/// <summary>
		/// The Dark Sky group style.
		/// </summary>
		public GroupStyle GetDarkSkyGroupStyle()
		{
			return CreateGroupStyle(Color.SteelBlue, Color.MidnightBlue, Color.White, Color.DeepSkyBlue, Color.FromArgb(16, 32, 64), Color.LightSkyBlue);
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// The Ocean navigator style.
		/// </summary>
		public NavigatorStyle GetOceanStyle()
		{
			return CreateStyle(Color.DarkSlateGray, GetOceanGroupStyle());
		}

		/// <summary>
		/// The Ocean group style.
		/// </summary>
		public GroupStyle GetOceanGroupStyle()
		{
			return CreateGroupStyle(Color.MediumTurquoise, Color.PaleTurquoise, Color.Black, Color.Teal, Color.Azure, Color.Black);
		}

		/// <summary>
		/// The Dark Ocean navigator style.
		/// </summary>
		public NavigatorStyle GetDarkOceanStyle()
		{
			return CreateStyle(Color.FromArgb(0, 48, 48), GetDarkOceanGroupStyle());
		}

		/// <summary>
		/// The Dark Ocean group style.
		/// </summary>
		public GroupStyle GetDarkOceanGroupStyle()
		{
			return CreateGroupStyle(Color.Teal, Color.DarkSlateGray, Color.White, Color.Turquoise, Color.FromArgb(0, 40, 48), Color.PaleTurquoise);
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// The Forest navigator style.
		/// </summary>
		public NavigatorStyle GetForestStyle()
		{
			return CreateStyle(Color.DarkGreen, GetForestGroupStyle());
		}

		/// <summary>
		/// The Forest group style.
		/// </summary>
		public GroupStyle GetForestGroupStyle()
		{
			return CreateGroupStyle(Color.DarkSeaGreen, Color.Honeydew, Color.Black, Color.ForestGreen, Color.White, Color.Black);
		}

		/// <summary>
		/// The Dark Forest navigator style.
		/// </summary>
		public NavigatorStyle GetDarkForestStyle()
		{
			return CreateStyle(Color.FromArgb(0, 48, 0), GetDarkForestGroupStyle());
		}

		/// <summary>
		/// The Dark Forest group style.
		/// </summary>
		public GroupStyle GetDarkForestGroupStyle()
		{
			return CreateGroupStyle(Color.ForestGreen, Color.DarkGreen, Color.White, Color.LimeGreen, Color.FromArgb(16, 48, 16), Color.Honeydew);
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// The Sunset navigator style.
		/// </summary>
		public NavigatorStyle GetSunsetStyle()
		{
			return CreateStyle(Color.Firebrick, GetSunsetGroupStyle());
		}

		/// <summary>
		/// The Sunset group style.
		/// </summary>
		public GroupStyle GetSunsetGroupStyle()
		{
			return CreateGroupStyle(Color.Coral, Color.PeachPuff, Color.Black, Color.OrangeRed, Color.SeaShell, Color.Black);
		}

		/// <summary>
		/// The Dark Sunset navigator style.
		/// </summary>
		public NavigatorStyle GetDarkSunsetStyle()
		{
			return CreateStyle(Color.Maroon, GetDarkSunsetGroupStyle());
		}

		/// <summary>
		/// The Dark Sunset group style.
		/// </summary>
		public GroupStyle GetDarkSunsetGroupStyle()
		{
			return CreateGroupStyle(Color.Firebrick, Color.Indigo, Color.White, Color.OrangeRed, Color.FromArgb(48, 16, 48), Color.Bisque);
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// The Gold navigator style.
		/// </summary>
		public NavigatorStyle GetGoldStyle()
		{
			return CreateStyle(Color.DarkGoldenrod, GetGoldGroupStyle());
		}

		/// <summary>
		/// The Gold group style.
		/// </summary>
		public GroupStyle GetGoldGroupStyle()
		{
			return CreateGroupStyle(Color.Gold, Color.LightYellow, Color.Black, Color.Goldenrod, Color.Ivory, Color.Black);
		}

		/// <summary>
		/// The Dark Gold navigator style.
		/// </summary>
		public NavigatorStyle GetDarkGoldStyle()
		{
			return CreateStyle(Color.FromArgb(80, 60, 0), GetDarkGoldGroupStyle());
		}

		/// <summary>
		/// The Dark Gold group style.
		/// </summary>
		public GroupStyle GetDarkGoldGroupStyle()
		{
			return CreateGroupStyle(Color.DarkGoldenrod, Color.Olive, Color.White, Color.Gold, Color.FromArgb(56, 44, 8), Color.LightYellow);
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// The Wood navigator style.
		/// </summary>
		public NavigatorStyle GetWoodStyle()
		{
			return CreateStyle(Color.SaddleBrown, GetWoodGroupStyle());
		}

		/// <summary>
		/// The Wood group style.
		/// </summary>
		public GroupStyle GetWoodGroupStyle()
		{
			return CreateGroupStyle(Color.BurlyWood, Color.Wheat, Color.Black, Color.Sienna, Color.Linen, Color.Black);
		}

		/// <summary>
		/// The Dark Wood navigator style.
		/// </summary>
		public NavigatorStyle GetDarkWoodStyle()
		{
			return CreateStyle(Color.FromArgb(64, 32, 0), GetDarkWoodGroupStyle());
		}

		/// <summary>
		/// The Dark Wood group style.
		/// </summary>
		public GroupStyle GetDarkWoodGroupStyle()
		{
			return CreateGroupStyle(Color.Sienna, Color.SaddleBrown, Color.White, Color.Peru, Color.FromArgb(56, 32, 16), Color.Wheat);
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// The Silver navigator style.
		/// </summary>
		public NavigatorStyle GetSilverStyle()
		{
			return CreateStyle(Color.DimGray, GetSilverGroupStyle());
		}

		/// <summary>
		/// The Silver group style.
		/// </summary>
		public GroupStyle GetSilverGroupStyle()
		{
			return CreateGroupStyle(Color.Silver, Color.WhiteSmoke, Color.Black, Color.Gray, Color.White, Color.Black);
		}

		/// <summary>
		/// The Dark Silver navigator style.
		/// </summary>
		public NavigatorStyle GetDarkSilverStyle()
		{
			return CreateStyle(Color.Black, GetDarkSilverGroupStyle());
		}

		/// <summary>
		/// The Dark Silver group style.
		/// </summary>
		public GroupStyle GetDarkSilverGroupStyle()
		{
			return CreateGroupStyle(Color.Gray, Color.DimGray, Color.White, Color.Silver, Color.FromArgb(48, 48, 48), Color.Gainsboro);
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// The Rose navigator style.
		/// </summary>
		public NavigatorStyle GetRoseStyle()
		{
			return CreateStyle(Color.MediumVioletRed, GetRoseGroupStyle());
		}

		/// <summary>
		/// The Rose group style.
		/// </summary>
		public GroupStyle GetRoseGroupStyle()
		{
			return CreateGroupStyle(Color.Pink, Color.LavenderBlush, Color.Black, Color.PaleVioletRed, Color.LavenderBlush, Color.Black);
		}

		/// <summary>
		/// The Dark Rose navigator style.
		/// </summary>
		public NavigatorStyle GetDarkRoseStyle()
		{
			return CreateStyle(Color.FromArgb(80, 0, 40), GetDarkRoseGroupStyle());
		}

		/// <summary>
		/// The Dark Rose group style.
		/// </summary>
		public GroupStyle GetDarkRoseGroupStyle()
		{
			return CreateGroupStyle(Color.PaleVioletRed, Color.MediumVioletRed, Color.White, Color.HotPink, Color.FromArgb(64, 16, 40), Color.Pink);
		}
	}
}
