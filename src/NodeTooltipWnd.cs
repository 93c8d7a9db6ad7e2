using System;
using System.Drawing;
using System.Drawing.Text;
using System.Threading;
using System.Windows.Forms;

namespace ObriRex.Navigator
{
	/// <summary>
	/// Tooltip shown over a node or a group: a borderless top-most window with the text in the
	/// colours of a NodeTooltipStyle, hidden after the pop delay.
	/// </summary>
	/// <remarks>
	/// Show may be called from any thread, and a window made on a thread-pool thread would get
	/// no messages. The window is therefore created, shown, timed and destroyed on the UI thread,
	/// through a hidden control made by the first instance built on a UI thread (the Navigator's
	/// field initializer). The window is a Form, because Mono's windowing accepts no bare
	/// NativeWindow as a top-level window.
	/// </remarks>
	internal class NodeTooltipWnd
	{
		/// <summary>
		/// Hidden control whose handle lives on the UI thread; Show marshals through it.
		/// </summary>
		private static Control m_oInvoker = null;

		private int m_nX;
		private int m_nY;
		private NodeTooltipStyle m_oStyle;
		private string m_sText;
		private int m_nPopDelay;
		/// <summary>
		/// The tooltip window; it exists from Show until DestroyHandle.
		/// </summary>
		private TooltipForm m_oWindow = null;
		/// <summary>
		/// Hides the window after the pop delay; it runs on the UI thread.
		/// </summary>
		private System.Windows.Forms.Timer m_oPopTimer = null;

		/// <summary>
		/// Creates the tooltip; no window is created until Show.
		/// </summary>
		public NodeTooltipWnd()
		{
			if(m_oInvoker == null && !Thread.CurrentThread.IsThreadPoolThread)
			{
				Control oInvoker = new Control();
				oInvoker.Visible = false;
				// Reading Handle creates the hidden window on this (the UI) thread.
				IntPtr hInvoker = oInvoker.Handle;
				m_oInvoker = oInvoker;
			}
		}

		/// <summary>
		/// Shows the tooltip at the given screen position and hides it after popDelay
		/// milliseconds. It may be called from any thread.
		/// </summary>
		/// <param name="x">Screen X of the tooltip's left edge.</param>
		/// <param name="y">Screen Y of the tooltip's top edge.</param>
		/// <param name="style">Colours of the tooltip.</param>
		/// <param name="text">Text to show; formatting markup is drawn as the nodes draw it.</param>
		/// <param name="popDelay">Time in milliseconds the tooltip stays shown.</param>
		/// <param name="bOption1">Not used; every caller passes false, the plain tooltip.</param>
		/// <param name="bOption2">Not used; every caller passes false, the plain tooltip.</param>
		public void Show(int x, int y, NodeTooltipStyle style, string text, int popDelay, bool bOption1, bool bOption2)
		{
			m_nX = x;
			m_nY = y;
			m_oStyle = style;
			m_sText = text;
			m_nPopDelay = popDelay;
			m_oInvoker.BeginInvoke(new MethodInvoker(this.ShowOnUIThread));
		}

		/// <summary>
		/// Hides the tooltip. It does nothing before Show.
		/// </summary>
		public void Hide()
		{
			if(m_oPopTimer != null)
			{
				m_oPopTimer.Dispose();
				m_oPopTimer = null;
			}
			if(m_oWindow != null)
				m_oWindow.Hide();
		}

		/// <summary>
		/// Destroys the tooltip window. It does nothing when there is none.
		/// </summary>
		public void DestroyHandle()
		{
			if(m_oWindow != null)
			{
				m_oWindow.Dispose();
				m_oWindow = null;
			}
		}

		/// <summary>
		/// Creates the window sized to the text, shows it and starts the pop timer.
		/// </summary>
		private void ShowOnUIThread()
		{
			Size oTextSize;
			using(Bitmap oBitmap = new Bitmap(1, 1))
			using(Graphics oGraphics = Graphics.FromImage(oBitmap))
			{
				// The width is measured with the markup stripped, as NodePainter measures.
				oTextSize = Size.Ceiling(oGraphics.MeasureString(StringDrawUtils.GetInstance().GetTextFromFormattedString(m_sText), Control.DefaultFont));
			}

			m_oWindow = new TooltipForm();
			m_oWindow.FormBorderStyle = FormBorderStyle.None;
			m_oWindow.ShowInTaskbar = false;
			m_oWindow.TopMost = true;
			m_oWindow.StartPosition = FormStartPosition.Manual;
			m_oWindow.Bounds = new Rectangle(m_nX, m_nY, oTextSize.Width + 6, oTextSize.Height + 4);
			m_oWindow.BackColor = m_oStyle.BackColor;
			m_oWindow.Paint += new PaintEventHandler(OnPaintWindow);
			m_oWindow.Show();

			m_oPopTimer = new System.Windows.Forms.Timer();
			// A Windows Forms timer needs an interval of at least 1 ms.
			m_oPopTimer.Interval = Math.Max(1, m_nPopDelay);
			m_oPopTimer.Tick += new EventHandler(OnPopTimer);
			m_oPopTimer.Start();
		}

		private void OnPopTimer(object sender, EventArgs e)
		{
			Hide();
			DestroyHandle();
		}

		/// <summary>
		/// Paints the frame and the text over the window's background colour.
		/// </summary>
		private void OnPaintWindow(object sender, PaintEventArgs e)
		{
			Rectangle oRect = m_oWindow.ClientRectangle;
			using(Brush oTextBrush = new SolidBrush(m_oStyle.ForeColor))
			using(Pen oFramePen = new Pen(m_oStyle.ForeColor))
			{
				e.Graphics.DrawRectangle(oFramePen, 0, 0, oRect.Width - 1, oRect.Height - 1);
				CharacterFormat oFormat = new CharacterFormat(Control.DefaultFont, oTextBrush, 0.0F, HotkeyPrefix.None, true);
				StringDrawUtils.GetInstance().DrawString(e.Graphics, m_sText, new PointF(3, 2), oFormat, ParagraphAlignment.Left);
			}
		}

		/// <summary>
		/// The tooltip window: a form that is shown without taking the focus.
		/// </summary>
		private class TooltipForm : Form
		{
			/// <summary>
			/// True, so showing the tooltip leaves the active window active.
			/// </summary>
			protected override bool ShowWithoutActivation
			{
				get { return true; }
			}
		}
	}
}
