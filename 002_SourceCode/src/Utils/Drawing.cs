/*
 * Thin helpers for GDI+ text measuring from the origin with a StringFormat, and for darkening a
 * colour through ControlPaint as an extension method.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Xceed.Utils.Drawing
{
	internal static class FontUtils
	{
		public static SizeF MeasureString( Graphics graphics, string text, Font font, StringFormat format )
		{
			return graphics.MeasureString( text, font, PointF.Empty, format );
		}
	}

	internal static class ColorExtensions
	{
		/// <summary>
		/// The color darkened by percent (0 to 1), as ControlPaint.Dark.
		/// </summary>
		public static Color Dark( this Color color, float percent )
		{
			return ControlPaint.Dark( color, percent );
		}
	}
}
