/*
 * Paints the control and passes mouse, size and style events on to its items, putting off work
 * while updates are suspended. OnPaint, OnClientSizeChanged and OnStyleChanged check
 * IsUpdateSuspended; while it is true, each sets its own pending flag (m_needRefresh,
 * m_mustSetItemsAreaSize or m_mustCalcBorderMargins) and the work waits for that flag. A mouse
 * move finds the item under the pointer and sends the move to the pressed item when one is held.
 * Both constructors hook ParentChanged, so SetParentForm hooks the owning form again after every
 * reparenting, as it does when a handle is created.
 */
namespace Xceed.SmartUI
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	public abstract partial class SmartControl
	{
		#region SmartControl() [constructor]

		/// <summary>
		/// A top-level control starts fully opaque and is marked first-level; the internal
		/// constructor below leaves that flag at its default and records the parent item instead.
		/// </summary>
		protected SmartControl()
		{
			m_opacity = 1.0;
			m_isFirstLevelSmartControl = true;
			this.ParentChanged += new EventHandler( this.SmartControl_ParentChanged );
			this.DoInitialize();
		}

		/// <summary>
		/// Used by SubSmartControl for an item's dropdown, so the control knows which item's
		/// children it holds.
		/// </summary>
		internal SmartControl( SmartItem parentItem )
		{
			m_opacity = 1.0;
			m_parentSmartItem = parentItem;
			this.ParentChanged += new EventHandler( this.SmartControl_ParentChanged );
			this.DoInitialize();
		}

		#endregion SmartControl() [constructor]

		#region OnPaint [protected method]

		protected override void OnPaint( PaintEventArgs e )
		{
			// Nothing is drawn while updates are suspended; the flag only records that a repaint
			// was skipped.
			if( this.IsUpdateSuspended )
			{
				m_needRefresh = true;
				return;
			}

			// The clip rectangle travels with the args, so background and items are drawn only for
			// the region asked to repaint.
			DrawSmartItemsEventArgs args = new DrawSmartItemsEventArgs( e.Graphics, e.ClipRectangle, this );
			args.ShowKeyboardCues = this.InternalShowKeyboardCues;

			if( this.Focused )
				args.SmartPaint.SetShowFocusCues();

			// The background goes first and the items on top; the other order would paint the
			// background over the items.
			this.PaintBackground( args );
			m_smartItems.DrawSmartItems( args );

			base.OnPaint( e );
		}

		#endregion OnPaint [protected method]

		#region OnMouseMove [protected method]

		protected override void OnMouseMove( MouseEventArgs e )
		{
			Point point = new Point( e.X, e.Y );
			SmartItem item = this.Items.GetSmartItemAtPoint( point );

			// Windows repeats a move to the same point; only a scroll can change the item under it.
			if( point != m_previousMouseMovePoint || item != this.GetMouseOverSmartItem() )
			{
				m_previousMouseMovePoint = point;

				this.SetMouseOverSmartItem( item );
				this.SetTempCursor( ( item != null ) ? item.Cursor : null );

				// The item pressed by the mouse follows it, as a scroll-bar thumb being dragged.
				this.InvokeSmartItemMouseMove( ( m_downSmartItemInternal != null ) ? m_downSmartItemInternal : item, e );
			}

			base.OnMouseMove( e );
		}

		#endregion OnMouseMove [protected method]

		#region OnMouseLeave [protected method]

		protected override void OnMouseLeave( EventArgs e )
		{
			this.SetMouseOverSmartItem( null );

			// The timer is stopped, disposed and cleared, so a second leave finds null and does
			// nothing more.
			if( m_hoverTimer != null )
			{
				m_hoverTimer.Stop();
				m_hoverTimer.Dispose();
				m_hoverTimer = null;
			}

			base.OnMouseLeave( e );
		}

		#endregion OnMouseLeave [protected method]

		#region OnHandleCreated [protected method]

		protected override void OnHandleCreated( EventArgs e )
		{
			// The form is looked up again each time a handle is created, and on every parent
			// change.
			base.OnHandleCreated( e );
			this.SetParentForm();
		}

		#endregion OnHandleCreated [protected method]

		#region OnClientSizeChanged [protected method]

		protected override void OnClientSizeChanged( EventArgs e )
		{
			// The item area is not resized now; the flag keeps that work for later.
			if( this.IsUpdateSuspended )
				m_mustSetItemsAreaSize = true;

			base.OnClientSizeChanged( e );
		}

		#endregion OnClientSizeChanged [protected method]

		#region OnStyleChanged [protected method]

		// Raised by UpdateStyles, as when a border style changes.
		protected override void OnStyleChanged( EventArgs e )
		{
			if( this.IsUpdateSuspended )
				m_mustCalcBorderMargins = true;

			base.OnStyleChanged( e );
		}

		#endregion OnStyleChanged [protected method]

		#region SetParentForm [private method]

		private void SetParentForm()
		{
			// Unhooking the old form first means a move between forms never leaves handlers on
			// both, and a repeated call adds no duplicates.
			if( m_parentForm != null )
			{
				m_parentForm.Activated -= new System.EventHandler( this.ParentForm_Activated );
				m_parentForm.Deactivate -= new System.EventHandler( this.ParentForm_Deactivate );
				m_parentForm.LocationChanged -= new System.EventHandler( this.ParentForm_LocationChanged );
			}

			// FindForm gives null while the control is on no form; then no handlers are attached.
			m_parentForm = this.FindForm();

			if( m_parentForm != null )
			{
				m_parentForm.Activated += new System.EventHandler( this.ParentForm_Activated );
				m_parentForm.Deactivate += new System.EventHandler( this.ParentForm_Deactivate );
				m_parentForm.LocationChanged += new System.EventHandler( this.ParentForm_LocationChanged );
			}
		}

		#endregion SetParentForm [private method]

		#region SmartControl_ParentChanged

		// Raised after OnParentChanged has unhooked the previous parent form.
		private void SmartControl_ParentChanged( object sender, EventArgs e )
		{
			this.SetParentForm();
		}

		#endregion SmartControl_ParentChanged
	}
}
