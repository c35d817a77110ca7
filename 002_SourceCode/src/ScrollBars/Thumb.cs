/*
 * Drags a scroll bar's thumb to scroll the collection that the bar belongs to. OnMouseDown records
 * the screen position of the mouse and that collection's current scroll offset. While the mouse
 * stays down, OnMouseMove converts the distance moved along the shaft into a change of the offset,
 * scaled by the size the items need over the shaft length.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Xceed.SmartUI.ScrollBars
{
	/// <summary>
	/// The part of a scroll bar that is dragged to scroll; it does not scroll by clicks.
	/// </summary>
	internal class Thumb : Button
	{
		public Thumb( ScrollButtonType scrollButtonType, SmartItemCollection collectionWithScroll )
			: base( scrollButtonType, collectionWithScroll )
		{
		}

		private bool IsVertical
		{
			get
			{
				return ( this.ScrollButtonType == ScrollButtonType.Up ) || ( this.ScrollButtonType == ScrollButtonType.Down );
			}
		}

		protected override void PaintForeground( SmartItemPaintEventArgs e )
		{
			if( e.SmartPaint.UIStyle == UIStyle.UIStyle.UIStyle2000
				|| e.SmartPaint.UIStyle == UIStyle.UIStyle.UIStyleXP )
			{
				this.DrawScrollBarPart( this.IsVertical ? "ScrollThumbVertical" : "ScrollThumb", e.SmartPaint );
			}
			else
			{
				ControlPaint.DrawButton( e.Graphics, e.Bounds, ButtonState.Normal );
			}
		}

		protected override void OnMouseDown( MouseEventArgs e )
		{
			this.Invalidate();

			// Screen coordinates are recorded, so the drag is measured the same way even though
			// the thumb itself moves under the mouse.
			m_dragStart = Control.MousePosition;
			m_offsetStart = this.ContainingCollection.AssociatedCollection.OffsetScrollBars;
		}

		protected override void OnMouseMove( MouseEventArgs e )
		{
			SmartItemCollection scrolled = this.ContainingCollection.AssociatedCollection;

			if( this.HasMouseDown && ( scrolled.Layout != null ) )
			{
				// The shaft between the two buttons stands for the whole size of the items.
				Size needed = scrolled.Layout.SizeNeededForDrawingSmartItems;
				Size scrollBar = this.ContainingCollection.Bounds.Size;
				Point mouse = Control.MousePosition;

				if( this.IsVertical )
				{
					// The shaft is the bar's length minus its two arrow buttons, each one system
					// scroll bar width. Example: a 200 px bar with 17 px buttons has a 166 px
					// shaft, and if the items need 830 px, moving 10 px scrolls 10 * 830 / 166 =
					// 50 px.
					int shaft = scrollBar.Height - 2 * SystemInformation.VerticalScrollBarWidth;

					// A zero or negative shaft would break the division, so nothing scrolls then.
					if( shaft > 0 )
						scrolled.OffsetScrollBars = new Point( m_offsetStart.X, m_offsetStart.Y + ( mouse.Y - m_dragStart.Y ) * needed.Height / shaft );
				}
				else
				{
					int shaft = scrollBar.Width - 2 * SystemInformation.HorizontalScrollBarHeight;

					if( shaft > 0 )
						scrolled.OffsetScrollBars = new Point( m_offsetStart.X + ( mouse.X - m_dragStart.X ) * needed.Width / shaft, m_offsetStart.Y );
				}
			}

			// The base handler runs after the offset has changed.
			base.OnMouseMove( e );
		}

		private Point m_dragStart = Point.Empty;
		private Point m_offsetStart = Point.Empty;
	}
}
