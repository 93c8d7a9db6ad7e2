using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace ObriRex.Navigator.Tests
{
	/// <summary>
	/// The licence check stays in force. The provider refuses, the evaluation record is
	/// kept, and every Navigator ends in "evaluation ended", so it paints nothing. Nothing here
	/// sets or passes the check; it is only observed.
	/// </summary>
	public class LicenceTests
	{
		[Fact]
		public void ProviderRefusesAndTheNavigatorPaintsNothing()
		{
			Navigator oNavigator = new Navigator();
			oNavigator.AddNodeByPath("\\Mail\\Inbox");
			oNavigator.AddNodeByPath("\\Calendar\\Meetings");

			// The provider named by the Navigator grants no licence.
			License oLicense;
			Assert.False(LicenseManager.IsValid(typeof(Navigator), oNavigator, out oLicense));
			Assert.Null(oLicense);
			Assert.Throws<LicenseException>(() => LicenseManager.Validate(typeof(Navigator), oNavigator));
			Assert.Null(Navigator.m_License);
			Assert.True(Navigator.m_EvalEnd);

			// The evaluation record of the process's first Navigator is kept for the user: first
			// use no later than last use, and the last use made in this process.
			using (RegistryKey oKey = Registry.CurrentUser.OpenSubKey("Software\\ObriRex\\Components\\Navigator\\Navigator30"))
			{
				Assert.NotNull(oKey);
				DateTime oFirst = new DateTime(long.Parse((string)oKey.GetValue("FirstUseDate"), CultureInfo.InvariantCulture));
				DateTime oLast = new DateTime(long.Parse((string)oKey.GetValue("LastUseDate"), CultureInfo.InvariantCulture));
				Assert.True(oFirst <= oLast);
				Assert.True(oLast >= Process.GetCurrentProcess().StartTime.AddSeconds(-1) && oLast <= DateTime.Now);
			}

			// OnPaint returns before painting: the user's Paint event is raised, nothing is drawn
			// and no group or node can be hit.
			int nPaintEvents = 0;
			oNavigator.Paint += delegate { nPaintEvents++; };
			using (Bitmap oBitmap = new Bitmap(oNavigator.Width, oNavigator.Height))
			using (Graphics g = Graphics.FromImage(oBitmap))
			{
				g.Clear(Color.Magenta);
				typeof(Control).GetMethod("OnPaint", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.Invoke(oNavigator, new object[] { new PaintEventArgs(g, oNavigator.ClientRectangle) });
				for (int x = 0; x < oBitmap.Width; x += 7)
					for (int y = 0; y < oBitmap.Height; y += 7)
						Assert.Equal(Color.Magenta.ToArgb(), oBitmap.GetPixel(x, y).ToArgb());
			}
			Assert.Equal(1, nPaintEvents);
			Assert.Empty(oNavigator.m_mapRectToGroup);
			Assert.Empty(oNavigator.m_mapRectToSubItem);
			Assert.Null(oNavigator.GetSubObjectAtPoint(new Point(20, 10)));
			Assert.False(oNavigator.Controls.Contains(oNavigator.m_oScrollBar));
		}
	}
}
