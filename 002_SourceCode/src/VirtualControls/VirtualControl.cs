/*
 * Base for an embedded control that is drawn by PaintControl while inactive and replaced by a real
 * WinForms control from CreateControl only while its SmartItem is visible, selectable, not in
 * design mode, and focused or under the mouse. CheckControlNeed decides which state applies: it
 * creates and places the control through LoadControl, or removes it through UnloadControl, which
 * first lets a subclass save state in RemoveControl. SetSmartItem must be called before the
 * bounds, load or paint paths, because they read the item's display rectangle and font. Every
 * placement puts the control at the stored bounds offset by the item's display rectangle origin.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Xceed.SmartUI.VirtualControls
{
	public abstract class VirtualControl
	{
		#region Constructors & Finalizers

		protected VirtualControl()
		{
			// Check if you are allowed to use this DLL 
			Licenser.CheckLicense(this, typeof(VirtualControl));
		}

		#endregion

		#region Methods

		#region Internal Methods

		/// <summary>
		/// Detaches the font handler from the previous item before attaching to the new one, so a
		/// reassigned control stops following the old item's font; passing null only detaches.
		/// </summary>
		internal void SetSmartItem(SmartItem associatedSmartItem)
		{
			if(m_smartItem != null)
				m_smartItem.FontChanged -= new EventHandler(this.SmartItem_FontChanged);

			m_smartItem = associatedSmartItem;

			if(m_smartItem != null)
				m_smartItem.FontChanged += new EventHandler(this.SmartItem_FontChanged);
		}

		/// <summary>
		/// Bounds are relative to the item's display rectangle: bounds at (5,3) in an item whose
		/// display rectangle starts at (100,40) put the control at (105,43). The value is always
		/// stored, but it is applied only when a control is loaded.
		/// </summary>
		internal void SetBounds(Rectangle value)
		{
			m_bounds = value;

			// Update location and size using SmartItem UI Style
			if(m_control != null)
			{
				m_control.Location = new Point(m_bounds.X + m_smartItem.DisplayRectangle.X,
											   m_bounds.Y + m_smartItem.DisplayRectangle.Y);

				m_control.Size = new Size(m_bounds.Width, m_bounds.Height);
			}
		}

		internal void UpdateControlLocation()
		{
			if(m_control != null)
				m_control.Location = new Point(m_bounds.X + m_smartItem.DisplayRectangle.X,
											   m_bounds.Y + m_smartItem.DisplayRectangle.Y);
		}

		/// <summary>
		/// True while no real control is loaded, so the item is drawn by PaintControl.
		/// </summary>
		internal bool IsVirtual
		{
			get
			{
				return (m_control == null);
			}
		}

		private void LoadControl()
		{
			// A control is never created in design mode, and a call made while a control already
			// exists does nothing.
			if((m_control == null) && (m_smartItem.IsDesignMode == false))
			{
				m_control = this.CreateControl();

				// CreateControl may return null, and in that case the item stays virtual.
				if(m_control != null)
				{
					m_control.Location = new Point(m_bounds.X + m_smartItem.DisplayRectangle.X,
												   m_bounds.Y + m_smartItem.DisplayRectangle.Y);

					m_control.Size = new Size(m_bounds.Width, m_bounds.Height);
					m_control.Font = this.m_smartItem.Font;
					// Keeps the embedded control out of the parent's tab order.
					m_control.TabStop = false;

					this.m_smartItem.ParentSmartControl.Controls.Add(m_control);

					m_control.Visible = true;
				}
			}
		}

		internal void InvokeDrawVirtualControl(SmartItemPaintEventArgs e)
		{
			PaintControl(e.SmartPaint);
		}

		protected virtual void RemoveControl()
		{

		}

		internal void OnSmartItemBoundsChanged(SmartItemEventArgs e)
		{
			if(m_control != null)
			{
				m_control.Location = new Point(m_bounds.X + m_smartItem.DisplayRectangle.X,
											   m_bounds.Y + m_smartItem.DisplayRectangle.Y);

				m_control.Size = new Size(m_bounds.Width, m_bounds.Height);
			}
		}

		/// <summary>
		/// Does nothing until the item is attached to a parent SmartControl.
		/// </summary>
		internal void CheckControlNeed()
		{
			if((m_smartItem != null) && (m_smartItem.ParentSmartControl != null))
			{
				// Load control only if:
				// - SmartItem is visible
				// - SmartItem is not in design mode
				// - SmartItem contains Focus OR Mouse is over it
				if(m_smartItem.IsVisible && !m_smartItem.IsDesignMode && (m_smartItem.Focused || m_smartItem.HasMouseOver)
					&& m_smartItem.CanBeSelected)
				{
					if(m_control == null)
					{
						LoadControl();
						// Repaints the item so its drawn look matches the new loaded or unloaded
						// state.
						m_smartItem.Invalidate();
					}

					// Focus moves to the real control only when the item is focused and the parent
					// SmartControl is not setting focus from code.
					if(m_smartItem.Focused && m_control != null && m_control.CanFocus && !m_smartItem.ParentSmartControl.FocusSetByCode)
						m_control.Focus();
				}
				else
				{
					if(m_control != null)
					{
						UnloadControl();
						m_smartItem.Invalidate();
					}
				}
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// One-shot timer: it is stopped and released first, and then the load or unload decision
		/// is made again.
		/// </summary>
		private void TimerLeave_Tick(object sender, EventArgs e)
		{
			this.m_timerLeave.Enabled = false;
			this.m_timerLeave.Dispose();
			this.m_timerLeave = null;

			this.CheckControlNeed();
		}

		private void UnloadControl()
		{
			if(m_control != null)
			{
				// While the parent is leaving, removal is put off to a 1 ms timer tick instead of
				// happening now, and only one pending timer exists at a time.
				if(m_smartItem.ParentSmartControl.WhileLeaving)
				{
					if(this.m_timerLeave == null)
					{
						this.m_timerLeave = new Timer();
						this.m_timerLeave.Interval = 1;
						this.m_timerLeave.Enabled = true;
						this.m_timerLeave.Tick += new EventHandler(this.TimerLeave_Tick);
					}

					return;
				}

				// First, let's unload the specialized VirtualControl
				RemoveControl();

				// Release actual control
				if(m_control != null)
				{
					// The field is cleared before the control is hidden and removed, so IsVirtual
					// and Control already report no control during removal.
					Control tempControl = m_control;
					m_control = null;
					tempControl.Visible = false;
					m_smartItem.ParentSmartControl.Controls.Remove(tempControl);
					tempControl.Dispose();
				}
			}
		}

		/// <summary>
		/// May return null, which leaves the item drawn virtually.
		/// </summary>
		protected abstract Control CreateControl();

		#endregion

		#region Event Handlers

		private void SmartItem_FontChanged(object sender, EventArgs e)
		{
			if(this.m_control != null)
				this.m_control.Font = this.m_smartItem.Font;
		}

		#endregion

		#region Abstract Methods

		/// <summary>
		/// Draws the inactive look and is reached through InvokeDrawVirtualControl.
		/// </summary>
		abstract protected void PaintControl(SmartItemPaint smartItemPaint);

		#endregion

		#endregion

		#region Member Variables

		private Control m_control = null;
		private SmartItem m_smartItem = null;
		private Rectangle m_bounds = Rectangle.Empty;
		/// <summary>
		/// Non-null only while a deferred unload is pending.
		/// </summary>
		private Timer m_timerLeave;

		#endregion

		#region Properties

		protected SmartItem SmartItem
		{
		  get
		  {
			return m_smartItem;
		  }
		}

		/// <summary>
		/// Gets the associated control when activated.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public System.Windows.Forms.Control Control
		{
		  get
		  {
			return m_control;
		  }
		}

		protected Rectangle Bounds
		{
		  get
		  {
			return m_bounds;
		  }
		}

		#endregion
	}
}
