/*
 * Draws one line of text for an inactive text box onto a GDI+ Graphics. On Windows 95/98/ME
 * (platform Win32Windows, version 4.x below 4.90), it uses Graphics.DrawString with no wrapping or
 * trimming. On other systems, it takes the device context and calls Win32 DrawText with the
 * edit-control format flag. The font, text color and transparent background are set first and
 * restored afterward.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Xceed.SmartUI.Win32
{

internal class Misc
{
	#region win32rect structure
		
	[StructLayout( LayoutKind.Sequential)]
	struct win32rect
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
		
		internal win32rect( Rectangle rectangle )
		{
			this.left = rectangle.Left;
			this.top = rectangle.Top;
			this.right = rectangle.Right;
			this.bottom = rectangle.Bottom;
		}
	}

	#endregion

	#region Constants

	private const uint DT_EDITCONTROL = 0x2000;

	#endregion

	#region DrawText Win32 call

	[ DllImport( "User32.dll", EntryPoint="DrawTextA", CharSet=CharSet.Ansi)]
	private static extern int DrawText(IntPtr hdc,
		string lpString,
		int textLength,
		ref win32rect rect,
		uint format);

	[ DllImport( "User32.dll", EntryPoint="DrawTextW", CharSet=CharSet.Unicode)]
	private static extern int DrawTextUnicode(IntPtr hdc,
		string lpString,
		int textLength,
		ref win32rect rect,
		uint format);

	#endregion

	#region Other Win32 call

	[ DllImport( "gdi32.dll")]
	private static extern int DeleteObject(IntPtr handle);

	[ DllImport( "gdi32.dll")]
	private static extern IntPtr SelectObject(IntPtr hdc,
		IntPtr handle);
	
	[ DllImport( "gdi32.dll")]
	private static extern int SetTextColor(IntPtr hdc,
		int color);

	[ DllImport( "gdi32.dll")]
	private static extern int SetBkMode(IntPtr hdc,
		int mode);

	#endregion

	public static void DrawTextBox( Graphics graphics, Rectangle bounds, Font font, Color foreColor, string text )
	{
		// Check if Win95/98/ME
		OperatingSystem os = Environment.OSVersion;
		if((os.Platform == PlatformID.Win32Windows) && (os.Version.Major == 4) && (os.Version.Minor < 90))
		{
			// use Net call
			using(SolidBrush foreBrush = new SolidBrush(foreColor))
				using(StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
			{
				format.Trimming = StringTrimming.None;
				graphics.DrawString(text, font, foreBrush, bounds, format); 
			}
		}
		else
		{
			// Use Win32 calls

			using(System.Drawing.Drawing2D.Matrix transform = graphics.Transform)
				bounds.Offset((int)transform.OffsetX, (int)transform.OffsetY);

			// get the handle to the graphics surface and lock it
			IntPtr hdc = graphics.GetHdc();
			// Only the translation part of the Graphics transform is added to the bounds, so
			// scaling or rotation is not applied to the Win32 path.
			if(!hdc.Equals(IntPtr.Zero))
			{
				try
				{
					// convert the rectangle and set the font
					win32rect rect = new win32rect(bounds);
					// ToHfont creates a GDI font handle that this method deletes after drawing.
					IntPtr handle = font.ToHfont();
					IntPtr old = SelectObject(hdc, handle);

					// set the drawing color and transparency
					int oldColor = SetTextColor(hdc, (foreColor.B & 0xFF) << 16 | (foreColor.G & 0xFF) << 8 | (foreColor.R & 0xFF));
					// The color above is packed as a COLORREF with red in the low byte; for
					// example, R=0x12, G=0x34, B=0x56 gives 0x563412. Background mode 1 is
					// TRANSPARENT.
					int oldModel = SetBkMode(hdc, 1);

					// draw the text
					try
					{
						// If the Unicode entry point throws, the ANSI DrawTextA entry is tried
						// with the same arguments.
						DrawTextUnicode(hdc, text, text.Length, ref rect, DT_EDITCONTROL);
					}
					catch
					{
						DrawText(hdc, text, text.Length, ref rect, DT_EDITCONTROL);
					}

					// restore the original graphics object values
					SetBkMode(hdc, oldModel);
					SetTextColor(hdc, oldColor);
					// The old font is selected back before DeleteObject, so the DC no longer holds
					// the handle when it is deleted.
					SelectObject(hdc, old);

					// delete the font handle
					DeleteObject(handle);
				}
				finally
				{
					// release the lock on the graphics surface
					graphics.ReleaseHdc(hdc);
				}
			}
		}
	}
}

}
