using System;
using System.Drawing;
using System.Windows.Forms;
using Xceed.SmartUI.ScrollBars;
using Xceed.SmartUI.UIStyle;
using Button = Xceed.SmartUI.ScrollBars.Button;

namespace Xceed.SmartUI
{
	public sealed partial class SmartItemCollection
	{
		#region Margins

		/// <summary>
		/// The inset from Bounds to the area where the items are drawn: outer, border, inner and scroll-bar margins.
		/// </summary>
		internal Margins Margins
		{
			get
			{
				// The sum is cached until one of the four margin sets changes and raises
				// m_shouldRecalculateMargins.
				if( m_shouldRecalculateMargins )
				{
					m_shouldRecalculateMargins = false;
					m_cachedMargins = new Margins(
						m_outerMargins.Left + m_borderMargins.Left + m_innerMargins.Left + m_scrollbarsMargins.Left,
						m_outerMargins.Top + m_borderMargins.Top + m_innerMargins.Top + m_scrollbarsMargins.Top,
						m_outerMargins.Right + m_borderMargins.Right + m_innerMargins.Right + m_scrollbarsMargins.Right,
						m_outerMargins.Bottom + m_borderMargins.Bottom + m_innerMargins.Bottom + m_scrollbarsMargins.Bottom );
				}

				return m_cachedMargins;
			}
		}

		#endregion Margins

		#region UpdateScrollBars

		/// <summary>
		/// Shows the scroll bars the items need (ScrollBarVisibility.Auto), between the inner margins and
		/// the border, and lays them out for the current scroll offset.
		/// </summary>
		internal void UpdateScrollBars()
		{
			// Changing the margins lays the items out again, which comes back here.
			if( m_inUpdateScrollBars || m_smartLayout == null )
				return;

			m_inUpdateScrollBars = true;

			try
			{
				Size needed = m_smartLayout.SizeNeededForDrawingSmartItems;
				// The current scroll-bar margins are added back, so the decision is made against
				// the area without any bar. Otherwise a bar that is shown would keep itself shown.
				Size available = this.SizeAvailableForDrawingItems + new Size( m_scrollbarsMargins.Right, m_scrollbarsMargins.Bottom );
				int width = SystemInformation.VerticalScrollBarWidth;
				int height = SystemInformation.HorizontalScrollBarHeight;
				bool vertical = false;
				bool horizontal = false;

				// One scroll bar can make the other one needed.
				for( int i = 0; i < 2; i++ )
				{
					// Two passes. The first decides each bar without the other; the second takes
					// the other bar's thickness off. Example: 100 needed in 105 available, with a
					// 17-high horizontal bar. The vertical bar appears only in the second pass,
					// where 100 > 88. Only Auto ever shows a bar here.
					vertical = ( m_verticalScrollBarVisibility == ScrollBarVisibility.Auto ) && ( needed.Height > available.Height - ( horizontal ? height : 0 ) );
					horizontal = ( m_horizontalScrollBarVisibility == ScrollBarVisibility.Auto ) && ( needed.Width > available.Width - ( vertical ? width : 0 ) );
				}

				// Scroll bars take space on the right and bottom only.
				Margins scrollbarsMargins = new Margins( 0, 0, vertical ? width : 0, horizontal ? height : 0 );

				// VerifyMargins lays the items out again; the m_inUpdateScrollBars guard stops
				// that from re-entering here.
				if( scrollbarsMargins != m_scrollbarsMargins )
				{
					m_scrollbarsMargins = scrollbarsMargins;
					m_shouldRecalculateMargins = true;
					this.VerifyMargins();
				}

				m_showVerticalScrollBar = vertical;
				m_showHorizontalScrollBar = horizontal;

				// The scroll-bar bounds are kept relative to the scrolled items.
				Size area = this.SizeAvailableForDrawingItems;
				// The bars are offset by the scroll position so that they stay in place while the
				// items scroll. Each bar sits just outside the inner margin.
				m_verticalScrollBarBounds = vertical ? new Rectangle( m_offsetScrollBars.X + area.Width + m_innerMargins.Right, m_offsetScrollBars.Y, width, area.Height ) : Rectangle.Empty;
				m_horizontalScrollBarBounds = horizontal ? new Rectangle( m_offsetScrollBars.X, m_offsetScrollBars.Y + area.Height + m_innerMargins.Bottom, area.Width, height ) : Rectangle.Empty;

				m_verticalScrollBarSmartItems = this.UpdateScrollBar( m_verticalScrollBarSmartItems, m_verticalScrollBarBounds, true );
				m_horizontalScrollBarSmartItems = this.UpdateScrollBar( m_horizontalScrollBarSmartItems, m_horizontalScrollBarBounds, false );
			}
			finally
			{
				m_inUpdateScrollBars = false;
			}
		}

		private SmartItemCollection UpdateScrollBar( SmartItemCollection scrollBar, Rectangle bounds, bool vertical )
		{
			// A bar's collection is built on first need: first button, shaft, thumb, shaft, last
			// button. Once built, it is kept when the bar is hidden, and its bounds become empty.
			if( scrollBar == null )
			{
				if( bounds.IsEmpty )
					return null;

				ScrollButtonType first = vertical ? ScrollButtonType.Up : ScrollButtonType.Left;
				ScrollButtonType last = vertical ? ScrollButtonType.Down : ScrollButtonType.Right;

				scrollBar = new SmartItemCollection( m_parentSmartItem, m_smartControl, vertical ? new VerticalScrollBarLayout() : new HorizontalScrollBarLayout() );
				scrollBar.Add( new Button( first, this ) );
				scrollBar.Add( new Shaft( first, this ) );
				scrollBar.Add( new Thumb( first, this ) );
				scrollBar.Add( new Shaft( last, this ) );
				scrollBar.Add( new Button( last, this ) );
			}

			VerticalScrollBarLayout layout = ( VerticalScrollBarLayout )scrollBar.Layout;
			layout.VisibleArea = new Rectangle( m_offsetScrollBars, this.SizeAvailableForDrawingItems );
			layout.SizeNeededForSmartItemCollection = m_smartLayout.SizeNeededForDrawingSmartItems;

			// The scroll bar's own collection is placed in the same coordinates as this one.
			if( !bounds.IsEmpty )
				bounds.Offset( m_bounds.Left + this.Margins.Left - m_offsetScrollBars.X, m_bounds.Top + this.Margins.Top - m_offsetScrollBars.Y );

			// Empty bounds are not offset, so a hidden bar keeps no area.
			scrollBar.Bounds = bounds;
			layout.Refresh();

			return scrollBar;
		}

		private bool m_inUpdateScrollBars = false;

		#endregion UpdateScrollBars

		#region OnShortcut

		internal bool OnShortcut( Keys key )
		{
			// Shortcut values are Keys combinations, so the numeric cast maps a key with its
			// modifiers directly.
			return this.OnShortcut( ( Shortcut )( int )key );
		}

		#endregion OnShortcut
	}
}
