/*
 * Declares the window messages, flags, rectangle layouts and user32 functions that drawing in a
 * window's non-client area needs. The RECT and NCCALCSIZE_PARAMS structs are sequential so they
 * match the native layouts that the functions and messages pass.
 */
using System;
using System.Runtime.InteropServices;

namespace ZendeTro.InteropServices
{
	/// <summary>
	/// The parts of user32 that OutlookPaneHeaderPanel uses for its non-client header.
	/// </summary>
	internal class win32
	{
		public enum WindowMessages
		{
			WM_SYSCOLORCHANGE = 0x0015,
			WM_NCCALCSIZE = 0x0083,
			WM_NCHITTEST = 0x0084,
			WM_NCPAINT = 0x0085
		}

		[Flags]
		public enum SWP : uint
		{
			NOSIZE = 0x0001,
			NOMOVE = 0x0002,
			NOZORDER = 0x0004,
			NOACTIVATE = 0x0010,
			FRAMECHANGED = 0x0020,
			/// <summary>
			/// DRAWFRAME has the same value as FRAMECHANGED; both names stand for one flag.
			/// </summary>
			DRAWFRAME = 0x0020
		}

		[Flags]
		public enum RDW : uint
		{
			INVALIDATE = 0x0001,
			UPDATENOW = 0x0100,
			FRAME = 0x0400
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
			public RECT(int left, int top, int right, int bottom)
			{
				this.left = left;
				this.top = top;
				this.right = right;
				this.bottom = bottom;
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NCCALCSIZE_PARAMS
		{
			/// <summary>
			/// With WM_NCCALCSIZE, the first rectangle holds the proposed window bounds and, on
			/// return, the client area, which is how room for a header is taken from it.
			/// </summary>
			public RECT rgrc0;
			public RECT rgrc1;
			public RECT rgrc2;
			public IntPtr lppos;
		}

		[DllImport("user32.dll")]
		public static extern bool GetWindowRect(IntPtr hWnd, ref RECT rect);

		[DllImport("user32.dll")]
		public static extern IntPtr GetWindowDC(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		[DllImport("user32.dll")]
		public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

		[DllImport("user32.dll")]
		public static extern bool RedrawWindow(IntPtr hWnd, ref RECT updateRect, IntPtr updateRegion, uint flags);
	}
}
