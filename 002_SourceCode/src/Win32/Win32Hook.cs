/*
 * Installs a Windows hook (keyboard or mouse) on the current thread and sends each HC_ACTION
 * callback to the virtual Hook method. A subclass installs the hook through SetHook and returns
 * true from Hook to swallow the message; otherwise, the message goes on to the next hook. A
 * GCHandle keeps the callback delegate reachable while the hook exists. Dispose, the finalizer, or
 * disposal of the owning SmartControl removes the hook, and because the handle is cleared first, a
 * repeated Dispose does nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace Xceed.SmartUI.Win32
{
	internal class Win32Hook : IDisposable
	{
		#region Delegates

		private delegate IntPtr HookProc(int code, IntPtr wparam, IntPtr lparam);

		#endregion

		#region HookType enumeration

		/// <summary>
		/// These are the Win32 hook IDs WH_KEYBOARD and WH_MOUSE.
		/// </summary>
		public enum HookType : int
		{
			Keyboard = 2,
			Mouse = 7
		};

		#endregion

		#region Win32 Hooking API

		[DllImport("user32.dll", CharSet=CharSet.Auto,SetLastError=true)]
		private static extern IntPtr SetWindowsHookEx(int hookID, HookProc functionHook, IntPtr instance, int threadID);

		[DllImport("user32.dll", CharSet=CharSet.Auto, ExactSpelling=true)]
		private static extern IntPtr CallNextHookEx(IntPtr handle, int code, IntPtr wparam, IntPtr lparam);

		[DllImport("user32.dll", CharSet=CharSet.Auto, ExactSpelling=true)]
		private static extern bool UnhookWindowsHookEx(IntPtr handle);

		[DllImport("kernel32.dll", CharSet=CharSet.Auto, ExactSpelling=true)]
		private static extern int GetCurrentThreadId();

		#endregion

		#region Member Variables

		private IntPtr m_handle = IntPtr.Zero;
		// Stores a ref of the GChandle to avoid GC
		private System.Runtime.InteropServices.GCHandle m_hookProcHandle;
		/// <summary>
		/// Null for hooks without an owner, which are removed only by an explicit Dispose or by
		/// finalization.
		/// </summary>
		private SmartControl m_smartControl = null;
		
		#endregion

		#region Constructors & Finalizers

		public Win32Hook(SmartControl owner)
		{
			if(owner != null)
			{
				this.m_smartControl = owner;
				this.m_smartControl.Disposed += new EventHandler(this.SmartControl_Disposed);
			}
		}

		~Win32Hook()
		{
			Dispose(false);
		}

		#endregion

		#region Methods

		#region Public Methods

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		#region Protected Methods

		protected virtual void Dispose(bool disposing)
		{
			// The GCHandle is freed only on explicit disposal, not from the finalizer, while the
			// hook itself is removed on both paths.
			if(disposing && m_hookProcHandle.IsAllocated )
				m_hookProcHandle.Free();

			if(m_handle != IntPtr.Zero)
			{
				IntPtr old = m_handle;

				// The field is cleared before unhooking, so a repeated or concurrent Dispose finds
				// no handle.
				m_handle = IntPtr.Zero;
				try
				{
					UnhookWindowsHookEx(old);
				}
				catch(System.Security.SecurityException)
				{
					// this error occurs if the user is unprivileged and it will prevent her from closing the program.
					// so catch it that's the best we can do!
				}
			}
		}

		protected virtual bool Hook(int code, IntPtr wparam, IntPtr lparam)
		{
			return false;
		}

		protected void SetHook(Win32Hook.HookType hookType)
		{
			// A call made while a hook is already installed does nothing.
			if(m_handle == IntPtr.Zero)
			{
				HookProc callback = new HookProc(this.IntPtrHookProc);
				m_hookProcHandle = System.Runtime.InteropServices.GCHandle.Alloc(callback);
				m_handle = SetWindowsHookEx((int)hookType, callback, IntPtr.Zero, GetCurrentThreadId());

				// On failure, the delegate handle is released and the Win32 error code is reported
				// in hexadecimal.
				if(m_handle == IntPtr.Zero)
				{
					if(m_hookProcHandle.IsAllocated )
						m_hookProcHandle.Free();

					throw new SmartUIInternalException("Error " + System.Runtime.InteropServices.Marshal.GetLastWin32Error().ToString("x") + " while setting a Windows hook.");
				}
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Code 0 is HC_ACTION. Returning 1 marks the message as handled and skips later hooks, and
		/// any other code goes straight to CallNextHookEx.
		/// </summary>
		private IntPtr IntPtrHookProc(int code, IntPtr wparam, IntPtr lparam)
		{
			// HC_ACTION = 0
			if(code == 0 && this.Hook(code, wparam, lparam))
				return (IntPtr)1;

			IntPtr result = CallNextHookEx(m_handle, code, wparam, lparam);
			// Keeps this instance reachable until CallNextHookEx has returned.
			GC.KeepAlive(this);

			return result;
		}

		#endregion

		#region Event Handlers

		private void SmartControl_Disposed(object sender, EventArgs e)
		{
			this.Dispose();
		}

		#endregion

		#endregion

		#region Protected Properties

		protected SmartControl Owner
		{
			get
			{
				return m_smartControl;
			}
		}

		#endregion
	}
}
