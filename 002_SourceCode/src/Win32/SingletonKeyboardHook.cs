using System;
using System.Windows.Forms;
using System.Collections;

using Xceed.SmartUI.Forms;

namespace Xceed.SmartUI.Win32
{
	/// <summary>
	/// One keyboard hook is shared by every registered SmartControl. The controls are held through
	/// weak references, so being registered does not keep a control alive.
	/// </summary>
	internal class SingletonKeyboardHook : Win32Hook
	{
		#region Member Variables

		private ArrayList m_weakRefControls = new ArrayList();
		
		#endregion

		#region Constructors & Finalizers

		public SingletonKeyboardHook() : base(null)
		{
			this.SetHook(Win32Hook.HookType.Keyboard);
		}
		#endregion

		#region Methods

		#region Public Methods

		// Register into the static collection a SmartControl. This will
		// allow the shortcuts to work correctly (even on a Control class
		// that will never take the Focus.
		public void Register(SmartControl control)
		{
			// Check if the control already registered
			foreach(WeakReference wr in m_weakRefControls)
			{
				// Controls are compared by reference, so registering the same control twice adds
				// it only once. Entries whose control was collected stay in the list until
				// Unregister runs.
				if(wr.Target == control)
					return;
			}

			m_weakRefControls.Add(new WeakReference(control));
		}

		public int Unregister(SmartControl control)
		{
			WeakReference wr = null;
			// The loop runs backwards so RemoveAt does not shift entries not yet visited. It also
			// drops entries whose control was collected.
			for(int i = this.m_weakRefControls.Count - 1; i >= 0; i--)
			{
				wr = (WeakReference)this.m_weakRefControls[i];
				if((wr.Target == null) || (wr.Target == control))
					this.m_weakRefControls.RemoveAt(i);
			}

			// The count left after removal tells the caller whether any control still uses the
			// hook.
			return this.m_weakRefControls.Count;
		}

		#endregion

		#region Protected Methods

		protected override bool Hook(int code, IntPtr wparam, IntPtr lparam)
		{
			Form smartControlForm = null;
			Form activedForm = Form.ActiveForm;
			SmartControl smartControl = null;

			foreach(WeakReference wr in m_weakRefControls)
			{
				smartControl = wr.Target as SmartControl;
				if(smartControl != null)
				{
					smartControlForm = smartControl.FindForm();

					if(!smartControl.SmartDesignMode)
					{
							// A control only sees keys when its form is the active form or that
							// form's active MDI child.
							if(activedForm == smartControlForm || (activedForm != null && activedForm.ActiveMdiChild == smartControlForm))
							{
								// For a keyboard hook, wparam holds the virtual-key code. The
								// modifiers are read from the current keyboard state.
								Keys key = (Keys)wparam.ToInt32() | Control.ModifierKeys;
								// Bit 31 of lparam is set on key release, which makes the int
								// negative.
								if((int)lparam.ToInt64() > 0) // keydown
								{
									// A shortcut is tried before any open dropdown. The first
									// control that consumes the key ends the hook call.
									if(smartControl.Items.OnShortcut( key ))
										return true;
									
									if(smartControl.DropDownForm != null)
									{
										if ( ! this.HandleDropDownWMKeyDown( smartControl.DropDownForm, key))
											continue;

										return true;
									}
								}
								else	// keyup
								{
									if(smartControl.DropDownForm != null && this.HandleDropDownWMKeyUp(smartControl.DropDownForm, key ))
										return true;
								}
							}
							// else - the window isn't focussed in any smartcontrol

	
						
					}
				}
			}

			// Keys that no registered control consumed go to the base hook.
			return base.Hook (code, wparam, lparam);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Walks the chain of open dropdowns to the innermost one and sends the key there. The
		/// method always returns true, so the key is consumed.
		/// </summary>
		private bool HandleDropDownWMKeyDown(DropDownForm form, Keys key)
		{
			// find the front-most dropdown form/control.
			for(DropDownForm tmp = form.SmartControl.DropDownForm; tmp != null; tmp = form.SmartControl.DropDownForm)
				form = tmp;

			// handle it.
			if(form.SmartControl != null)
			{
				KeyEventArgs e = new KeyEventArgs(key);
				form.SmartControl.InvokeKeyDown( e );
			}
			
			// dropdown controls are supposed to "handle" all key messages.
			return true;
		}

		private bool HandleDropDownWMKeyUp(DropDownForm form, Keys key )
		{
			// find the front-most dropdown form/control.
			for(DropDownForm tmp = form.SmartControl.DropDownForm; tmp != null; tmp = form.SmartControl.DropDownForm)
				form = tmp;

			// handle it.
			if(form.SmartControl != null)
			{
				KeyEventArgs e = new KeyEventArgs(key);
				form.SmartControl.InvokeKeyUp( e );
			}
			
			// dropdown controls are supposed to "handle" all key messages.
			return true;
		}

		#endregion

		#endregion
	}
}
