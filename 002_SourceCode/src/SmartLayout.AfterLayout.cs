/*
 * Ends a layout pass. Only the outermost of nested passes, when m_layoutLevel falls back to zero,
 * commits the computed rectangles to the items. Each item whose rectangle changed has its old and
 * new areas invalidated and raises its bounds-changed event. The union of all rectangles,
 * including sub-item collections, gives the size the items need; parent sizes and scroll bars then
 * follow, and LayoutComplete fires.
 */
using System;
using System.Collections;
using System.Drawing;

namespace Xceed.SmartUI
{
	public abstract partial class SmartLayout
	{
		/// <summary>
		/// The counterpart of BeforeLayout: stores the rectangles the layout set, and tells whoever depends on
		/// the size of the items.
		/// </summary>
		private void AfterLayout()
		{
			m_layoutLevel--;

			if( m_layoutLevel > 0 )
				return;

			Rectangle[] rectangles = m_itemsRectangle;
			m_itemsRectangle = null;

			// A pass marked not to run, or one with no rectangles, stops here, and the flag is
			// reset for the next pass.
			if( m_dontRunAfterLayout || rectangles == null )
			{
				m_dontRunAfterLayout = false;
				return;
			}

			SmartControl control = m_smartItems.SmartControl;
			Point offset = m_smartItems.AbsoluteOffset;
			ArrayList internalItems = m_smartItems.InternalSmartItems;
			Rectangle extent = Rectangle.Empty;

			for( int i = 0; i < rectangles.Length; i++ )
			{
				// Rectangle i is matched to internal item i first, then to public item i; an index
				// past both is skipped.
				SmartItem item = ( i < internalItems.Count ) ? ( SmartItem )internalItems[ i ] : null;

				if( item == null && i < m_smartItems.Count )
					item = m_smartItems[ i ];

				if( item == null )
					continue;

				Rectangle previous = item.InternalRectangleForStorage;

				if( previous != rectangles[ i ] )
				{
					item.InternalRectangleForStorage = rectangles[ i ];

					if( control != null )
					{
						// Invalidating both areas clears where the item was and paints where it is
						// now.
						control.InvalidateRectangle( previous, offset );
						control.InvalidateRectangle( rectangles[ i ], offset );
					}

					item.InvokeBoundsChanged();
				}

				extent = Rectangle.Union( extent, rectangles[ i ] );

				if( !item.Items.Bounds.IsEmpty )
					extent = Rectangle.Union( extent, item.Items.Bounds );
			}

			// A fixed m_sizeForDrawingSmartItems wins; otherwise the need runs from the origin to
			// the far corner, so items ending at x 120 and y 80 need 120x80.
			m_sizeNeededForDrawingSmartItems = m_sizeForDrawingSmartItems.IsEmpty ? new Size( extent.Right, extent.Bottom ) : m_sizeForDrawingSmartItems;

			// A dropdown's SmartControl takes the size of its items; expanded sub-items make room in their parent's layout.
			SmartItem parentItem = m_smartItems.ParentItem;

			if( parentItem != null && !m_smartItems.IsInternal )
			{
				Size requiredSize = m_smartItems.GetRequiredSize();

				if( parentItem.SubSmartControl != null )
					parentItem.SubSmartControl.Size = requiredSize;
				else if( requiredSize != m_previousSize && parentItem.ContainingCollection != null && parentItem.ContainingCollection.Layout != null )
					parentItem.ContainingCollection.Layout.SmartItemsSizeNeededChange();
			}

			// Scroll bars come last because they read the size just computed.
			m_smartItems.UpdateScrollBars();
			this.OnLayoutComplete( EventArgs.Empty );
		}
	}
}
