/*
 * Lays out the scroll bars as five items along one axis. The first and last items are button
 * squares at the ends. Item 2 is sized in proportion to the visible part of the content, and items
 * 1 and 3 fill the track before and after it. The caller sets VisibleArea and
 * SizeNeededForSmartItemCollection before a layout runs. When everything fits, all items are
 * disabled; when space is short, only the end buttons and possibly item 1 get bounds. The
 * horizontal layout reuses the vertical class's inputs, and Shaft is the Button subclass that
 * scrolls by pages and paints the track.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Xceed.SmartUI;
using Xceed.SmartUI.ScrollBars;

namespace Xceed.SmartUI.ScrollBars
{
  internal class VerticalScrollBarLayout : SmartLayout
  {
    /// <summary>
    /// This is the part of the content currently shown, in content coordinates; its Top or Left
    /// gives the scroll offset.
    /// </summary>
    public Rectangle VisibleArea
    {
      get
      {
        return m_visibleArea;
      }
      set
      {
        m_visibleArea = value;
      }
    }

    /// <summary>
    /// This is the full content size that the visible area is compared against.
    /// </summary>
    public Size SizeNeededForSmartItemCollection
    {
      get
      {
        return m_sizeNeededForSmartItemCollection;
      }
      set
      {
        m_sizeNeededForSmartItemCollection = value;
      }
    }
    
    protected override void Layout()
    {
      // The arrow buttons are square, with a side equal to the system's vertical scroll-bar width.
      int buttonSize = SystemInformation.VerticalScrollBarWidth;

      int topOfShaftOrVisibleArea = 0;
      int bottomSizeOfShaftOrVisibleArea = 0;

      Size sizeNeeded = SizeNeededForSmartItemCollection;
      if( sizeNeeded.Height > 0 && ContainerSize.Height > 0 )
      {
        // Design values
        int minSize = 8;

        // Example: with a button of 17 and a container of 200, the track is 166. A visible height
        // of 100 out of 400 gives 166*100/400 = 41, and a Top of 150 gives 166*150/400 = 62. The
        // segment never shrinks below 8.
        bottomSizeOfShaftOrVisibleArea = System.Math.Max( minSize, ( ( ContainerSize.Height - 2 * buttonSize ) * m_visibleArea.Height ) / SizeNeededForSmartItemCollection.Height );
        topOfShaftOrVisibleArea = System.Math.Max( 0, ( ( ContainerSize.Height - 2 * buttonSize ) * m_visibleArea.Top ) / SizeNeededForSmartItemCollection.Height );
        if( !( ContainerSize.Height >= topOfShaftOrVisibleArea + bottomSizeOfShaftOrVisibleArea + 2 * buttonSize &&
              m_visibleArea.Bottom < SizeNeededForSmartItemCollection.Height ) )
        {
          // If the segment would overrun the track, or the visible area reaches the content end,
          // it is pinned to the track's end. For Top 300 and Bottom 400 with the values above, the
          // top becomes 200-41-34 = 125.
          topOfShaftOrVisibleArea = ContainerSize.Height - bottomSizeOfShaftOrVisibleArea - 2 * buttonSize;
        }
      }

      // When everything is visible, no item is needed, so every item is disabled. This also
      // happens when the needed height is zero.
      if( m_visibleArea.Height >= SizeNeededForSmartItemCollection.Height )
      {
        bottomSizeOfShaftOrVisibleArea = 0;
        topOfShaftOrVisibleArea = 0;

        // Disable all button cause there is no need to use them
        foreach( SmartItem item in SmartItems )
          item.Enabled = false;

        this.SmartItems.Refresh();
      }
      else
      {
        foreach( SmartItem item in SmartItems )
          item.Enabled = true;

        this.SmartControl.Invalidate();
      }

      // The enable or disable pass above still runs when there are fewer than five items; only the
      // bounds are skipped.
      if( SmartItems.Count < 5 )
        return;

      // Full layout needs room for both buttons plus the 8-pixel minimum segment.
      if( ContainerSize.Height > 2 * buttonSize + 8 )
      {
        // Set the with and the height of the only four visible items
        SetSmartItemBounds( SmartItems[0], new Rectangle( 0, 0, buttonSize, buttonSize ) );
        SetSmartItemBounds( SmartItems[1], new Rectangle( 0, buttonSize, buttonSize, topOfShaftOrVisibleArea ) );
        SetSmartItemBounds( SmartItems[2], new Rectangle( 0, buttonSize + topOfShaftOrVisibleArea, buttonSize, bottomSizeOfShaftOrVisibleArea ) );
        SetSmartItemBounds( SmartItems[3], new Rectangle( 0, buttonSize + topOfShaftOrVisibleArea + bottomSizeOfShaftOrVisibleArea, buttonSize, ContainerSize.Height - 2 * buttonSize - bottomSizeOfShaftOrVisibleArea - topOfShaftOrVisibleArea ) );
        SetSmartItemBounds( SmartItems[4], new Rectangle( 0, ContainerSize.Height - buttonSize, buttonSize, buttonSize ) );
      }
      else
      {
        // by default, in each situations
        int halfOfContainerHeight = Math.Min( buttonSize, ContainerSize.Height / 2 );

        SetSmartItemBounds( SmartItems[0], new Rectangle( 0, 0, buttonSize, halfOfContainerHeight ) );

        // Make sure that the layout have a chance to make an empty shaft
        if( ContainerSize.Height > 2 * buttonSize )
          SetSmartItemBounds( SmartItems[1], new Rectangle( 0, halfOfContainerHeight, buttonSize, ContainerSize.Height - 2 * halfOfContainerHeight ) );
        else
          SetSmartItemBounds( SmartItems[1], Rectangle.Empty );

        // hide others
        SetSmartItemBounds( SmartItems[2], Rectangle.Empty );
        SetSmartItemBounds( SmartItems[3], Rectangle.Empty );

        SetSmartItemBounds( SmartItems[4], new Rectangle( 0, ContainerSize.Height - halfOfContainerHeight, buttonSize, halfOfContainerHeight ) );
      }
    }
    
    private Rectangle m_visibleArea = Rectangle.Empty;
    private Size m_sizeNeededForSmartItemCollection = Size.Empty;
  }

  /// <summary>
  /// Inherits only to reuse the VisibleArea and SizeNeededForSmartItemCollection inputs, and
  /// replaces the whole layout along the X axis.
  /// </summary>
  internal class HorizontalScrollBarLayout : VerticalScrollBarLayout
  {
    protected override void Layout()
    {
      int buttonSize = SystemInformation.HorizontalScrollBarHeight;

      int leftSideOfShaftOrVisibleArea = 0;
      int rightSizeOfShaftOrVisibleArea = 0;

      if( ( SizeNeededForSmartItemCollection.Width > 0 ) && ( ContainerSize.Width > 0 ) )
      {
        // Design values
        int minSize = 8;

        // leftSideOfShaftOrVisibleArea is still 0 here, so the track is the width minus two
        // buttons, as in the vertical layout.
        rightSizeOfShaftOrVisibleArea = System.Math.Max( minSize, ( ( ContainerSize.Width - 2 * buttonSize - leftSideOfShaftOrVisibleArea ) * this.VisibleArea.Width ) / SizeNeededForSmartItemCollection.Width );
        leftSideOfShaftOrVisibleArea = System.Math.Max( 0, ( ( ContainerSize.Width - 2 * buttonSize - leftSideOfShaftOrVisibleArea ) * VisibleArea.Left ) / SizeNeededForSmartItemCollection.Width );

        if( !( ContainerSize.Width >= leftSideOfShaftOrVisibleArea + rightSizeOfShaftOrVisibleArea + 2 * buttonSize && VisibleArea.Right < SizeNeededForSmartItemCollection.Width ) )
        {
          leftSideOfShaftOrVisibleArea = ContainerSize.Width - rightSizeOfShaftOrVisibleArea - 2 * buttonSize;
        }
      }

      // Unlike the vertical layout, neither branch refreshes the items or invalidates the control.
      if( this.VisibleArea.Width >= SizeNeededForSmartItemCollection.Width )
      {
        rightSizeOfShaftOrVisibleArea = 0;
        leftSideOfShaftOrVisibleArea = 0;

        // Disable all button cause there is no need to use them.
        foreach( SmartItem item in SmartItems )
          item.Enabled = false;
      }
      else
      {
        foreach( SmartItem item in SmartItems )
          item.Enabled = true;
      }

      if( SmartItems.Count < 5 )
        return;

      // This is the compressed case, tested in the reverse order to the vertical layout.
      if( ContainerSize.Width <= 2 * buttonSize + 8 )
      {
        // by default, in each situations
        int halfOfContainerSize = Math.Min( buttonSize, ContainerSize.Width / 2 );

        SetSmartItemBounds( SmartItems[0], new Rectangle( 0, 0, halfOfContainerSize, buttonSize ) );

        // Make sure that the layout have a chance to make an empty shaft
        if( ContainerSize.Width > 2 * buttonSize )
          SetSmartItemBounds( SmartItems[1], new Rectangle( halfOfContainerSize, 0, ContainerSize.Width - 2 * halfOfContainerSize, buttonSize ) );
        else
          SetSmartItemBounds( SmartItems[1], Rectangle.Empty );

        // hide others
        SetSmartItemBounds( SmartItems[2], Rectangle.Empty );
        SetSmartItemBounds( SmartItems[3], Rectangle.Empty );

        SetSmartItemBounds( SmartItems[4], new Rectangle( ContainerSize.Width - halfOfContainerSize, 0, halfOfContainerSize, buttonSize ) );

        // A sixth item, when present, is hidden here and gets a zero-width rectangle at the right
        // edge in the full layout.
        if( SmartItems.Count > 5 )
          SetSmartItemBounds( SmartItems[5], Rectangle.Empty );
      }
      else
      {
        // Set the with and the height of the only four visible items
        SetSmartItemBounds( SmartItems[0], new Rectangle( 0, 0, buttonSize, buttonSize ) );
        SetSmartItemBounds( SmartItems[1], new Rectangle( buttonSize, 0, leftSideOfShaftOrVisibleArea, buttonSize ) );
        SetSmartItemBounds( SmartItems[2], new Rectangle( buttonSize + leftSideOfShaftOrVisibleArea, 0, rightSizeOfShaftOrVisibleArea, buttonSize ) );
        SetSmartItemBounds( SmartItems[3], new Rectangle( buttonSize + leftSideOfShaftOrVisibleArea + rightSizeOfShaftOrVisibleArea
          , 0, ContainerSize.Width - 2 * buttonSize - rightSizeOfShaftOrVisibleArea - leftSideOfShaftOrVisibleArea, buttonSize ) );
        SetSmartItemBounds( SmartItems[4], new Rectangle( ContainerSize.Width - buttonSize, 0, buttonSize, buttonSize ) );

        if( SmartItems.Count > 5 )
          SetSmartItemBounds( SmartItems[5], new Rectangle( ContainerSize.Width - ( 0 ), 0, 0, buttonSize ) );
      }
    }
  }

  /// <summary>
  /// Track segment between the buttons. DoScrollClick gives it a page-sized scroll amount, and it
  /// keeps the Button press-and-repeat behaviour.
  /// </summary>
  internal class Shaft : Button
  {
    public Shaft( Xceed.SmartUI.ScrollButtonType scrollButtonType, SmartItemCollection collectionWithScroll ) : base( scrollButtonType, collectionWithScroll )
    {
    }//Shaft

    /// <summary>
    /// Accessibility description property.
    /// </summary>
    protected override string DefaultAccessibleDescription
    {
      get
      {
        switch (ScrollButtonType)
        {
          case ScrollButtonType.Left:
            return "Moves the horizontal position left a couple of columns";
          case ScrollButtonType.Up:
            return "Moves the vertical position up a couple of lines";
          case ScrollButtonType.Right:
            return "Moves the horizontal position right a couple of columns";
          case ScrollButtonType.Down:
            return "Moves the vertical position down a couple of lines";
          default:
            return string.Empty;
        }
      }
    }

    /// <summary>
    /// Accessibility description property.
    /// </summary>
    protected override string DefaultAccessibleName
    {
      get
      {
        switch (ScrollButtonType)
        {
          case ScrollButtonType.Left:
            return "Page left";
          case ScrollButtonType.Up:
            return "Page up";
          case ScrollButtonType.Right:
            return "Page right";
          case ScrollButtonType.Down:
            return "Page down";
          default:
            return string.Empty;
        }
      }
    }

    protected override void PaintForeground(SmartItemPaintEventArgs e)
    {
      if (e.SmartPaint.UIStyle == UIStyle.UIStyle.UIStyle2000
        || e.SmartPaint.UIStyle == UIStyle.UIStyle.UIStyleXP)
      {
        // For example, a vertical shaft that is pressed with the mouse over it resolves to
        // "ScrollShaftVerticalDown".
        string part = "ScrollShaft";

        // Special vertical part
        if (ScrollButtonType == ScrollButtonType.Up ||
          ScrollButtonType == ScrollButtonType.Down )
          part += "Vertical";

        DrawScrollBarPart(part, e.SmartPaint);
      }
      else
      {
        // Without theme parts, a pressed track under the mouse is filled black; otherwise it gets
        // a 50% hatch of the window and control colours.
        if (HasMouseDown && HasMouseOver)
          e.SmartPaint.FillRectangle(Color.Black, e.Bounds);
        else
        {
          // The hatch brush is disposed as soon as the fill is done.
          using (HatchBrush brush = new HatchBrush(HatchStyle.Percent50,
            SystemColors.Window, SystemColors.Control))

            e.Graphics.FillRectangle(brush, e.Bounds);
        }
      }
    }
  }

}
