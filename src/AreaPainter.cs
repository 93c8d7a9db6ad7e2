using System.Drawing;
using System.Drawing.Drawing2D;

namespace ObriRex.Navigator
{
	/// <summary>
	/// Fills and frames rectangular areas for the painters and the path selector.
	/// </summary>
	internal static class AreaPainter
	{
		/// <summary>
		/// Fills the rectangle with the fill style and draws a Solid or Dot frame inside its
		/// bounds. Fading styles run from color to fadeColor; VistaFading runs top to bottom and
		/// keeps close to color over the upper part, then turns to fadeColor. Raised and Sunken
		/// frames are not drawn here; the callers draw the 3-D frame themselves. An empty
		/// rectangle paints nothing.
		/// </summary>
		public static void PaintRectangle(Graphics g, int x, int y, int width, int height, AreaFillStyle fill, Color color, Color fadeColor, BorderStyle border, Color borderColor)
		{
			if (width <= 0 || height <= 0)
				return;

			Rectangle oRect = new Rectangle(x, y, width, height);

			if (fill == AreaFillStyle.Flat)
			{
				SolidBrush oBrush = new SolidBrush(color);
				g.FillRectangle(oBrush, oRect);
				oBrush.Dispose();
			}
			else
			{
				LinearGradientMode eMode = LinearGradientMode.Vertical;
				if (fill == AreaFillStyle.HorizontalFading)
					eMode = LinearGradientMode.Horizontal;
				else if (fill == AreaFillStyle.DiagonalForward)
					eMode = LinearGradientMode.ForwardDiagonal;
				else if (fill == AreaFillStyle.DiagonalBackward)
					eMode = LinearGradientMode.BackwardDiagonal;

				LinearGradientBrush oBrush = new LinearGradientBrush(oRect, color, fadeColor, eMode);
				if (fill == AreaFillStyle.VistaFading)
				{
					// The same blend as the Messenger title in GroupPainter.
					Blend oBlend = new Blend();
					oBlend.Positions = new float[] { 0.0F, 0.1F, 0.2F, 0.3F, 0.4F, 0.5F, 0.6F, 0.7F, 0.8F, 0.9F, 1.0F };
					oBlend.Factors = new float[] { 0.0F, 0.0F, 0.1F, 0.15F, 0.17F, 0.19F, 0.20F, 0.30F, 0.50F, 0.70F, 1.0F };
					oBrush.Blend = oBlend;
				}
				g.FillRectangle(oBrush, oRect);
				oBrush.Dispose();
			}

			if (border == BorderStyle.Solid || border == BorderStyle.Dot)
			{
				Pen oPen = new Pen(borderColor);
				if (border == BorderStyle.Dot)
					oPen.DashStyle = DashStyle.Dot;
				g.DrawRectangle(oPen, x, y, width - 1, height - 1);
				oPen.Dispose();
			}
		}
	}
}
