using System;
using System.Runtime.InteropServices;

namespace Xceed.SmartUI.Win32
{
	/// <summary>
	/// Thread mouse hook that clears the owner's dropped-down item when a button is pressed outside
	/// the SmartControl and its drop-down forms.
	/// </summary>
	internal class MouseHook : Win32Hook
	{
		#region Constants

		private const int WM_MOUSEMOVE = 0x0200;
		private const int WM_LBUTTONDOWN = 0x0201;
		private const int WM_RBUTTONDOWN = 0x0204;
		private const int WM_MBUTTONDOWN = 0x0207;
		private const int WM_NCMOUSEMOVE = 0x00A0;
		private const int WM_NCLBUTTONDOWN = 0x00A1;
		private const int WM_NCRBUTTONDOWN = 0x00A4;
		private const int WM_NCMBUTTONDOWN = 0x00A7;

		#endregion

		#region Structures

		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		internal struct POINT
		{
			public int x;
			public int y;
		}

		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		internal struct MOUSEHOOKSTRUCT
		{
			public POINT pt;
			public IntPtr hwnd;
			public uint wHitTestCode;
			public ulong dwExtraInfo;
		}

		#endregion

		#region Win32 API

		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		private static extern IntPtr GetParent(IntPtr hWnd);

		#endregion

		#region Constructor

		public MouseHook(SmartControl owner)
			: base(owner)
		{
			this.SetHook(Win32Hook.HookType.Mouse);
		}
		#endregion

		#region Overridden Methods

		protected override bool Hook(int code, IntPtr wparam, IntPtr lparam)
		{
			// is this an actual mouse click?
			MOUSEHOOKSTRUCT mouseHook = (MOUSEHOOKSTRUCT) Marshal.PtrToStructure( lparam, typeof(MOUSEHOOKSTRUCT) );
			// Drop-down forms are matched through the parent of the window under the mouse, so a
			// click on a child window of a drop-down form counts as inside it.
			IntPtr parent = GetParent(mouseHook.hwnd);

			if((this.Owner != null) && !this.Owner.IsDisposed)
			{
				// Don't Hide if the mouse clic is in the SmartControl
				if(mouseHook.hwnd != this.Owner.Handle)
				{
					// Don't Hide if the mouse clic is in one of the DropDownForm
					if(this.Owner.FindDropDownForm(parent) == null)
					{
						// if it's an actual button click, then close the popup.
						// we could try to just call this.SmartControl.DoMouseDown but it leaves the mouse
						// captured in the combobox which just isn't behaviour that you would expect unfortunately.
						switch((int) wparam)
						{
							// Only button-down messages close the drop-down; mouse moves pass
							// through.
							case WM_LBUTTONDOWN:
							case WM_RBUTTONDOWN:
							case WM_MBUTTONDOWN:
							case WM_NCLBUTTONDOWN:
							case WM_NCMBUTTONDOWN:
							case WM_NCRBUTTONDOWN:
							{
								this.Owner.Items.DroppedDownItem = null;
								break;
							}
						}
					}
				}
			}
			
			// The base returns false, so the message is never swallowed and always reaches the
			// next hook.
			return base.Hook (code, wparam, lparam);
		}


		#endregion
	}
}
