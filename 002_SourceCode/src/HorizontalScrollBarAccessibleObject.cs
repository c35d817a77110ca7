/*
 * Represents the horizontal scroll bar of a SmartItemCollection as an accessible object. Its
 * screen bounds come from the collection's HorizontalScrollBarItems, and its value is the scroll
 * offset as a percentage of the width needed to draw the items. Its children are those scroll-bar
 * items, and its parent is the collection's parent item or, failing that, its SmartControl. First
 * and last child moves are answered here, and sibling moves go to the parent's
 * IAccessibleChildNavigationSupport. Through the same interface, it answers Left/Right and
 * Previous/Next among its own children.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Xceed.SmartUI
{

  internal class HorizontalScrollBarAccessibleObject : AccessibleObject,
    IAccessibleChildNavigationSupport
  {
    /// <summary>
    /// Collection whose horizontal bar this describes; the constructor rejects null, so later
    /// members use it without checks.
    /// </summary>
    private SmartItemCollection m_containingCollection;
    private string m_name;

    public HorizontalScrollBarAccessibleObject( SmartItemCollection containingCollection )
    {
      if( containingCollection == null )
      {
        throw new ArgumentNullException( "containingCollection" );
      }

      m_containingCollection = containingCollection;
      // The name stays "Horizontal" until a client sets another one.
      m_name = "Horizontal";
    }

    public SmartItemCollection Owner
    {
      get
      {
        return m_containingCollection;
      }
    }

    public override AccessibleRole Role
    {
      get
      {
        return AccessibleRole.ScrollBar;
      }
    }

    public override AccessibleStates State
    {
      get
      {
        AccessibleStates states = base.State;
        // Zero or negative width or height adds Invisible to the base state.
        if( Bounds.Width <= 0 || Bounds.Height <= 0 )
          states |= AccessibleStates.Invisible;

        return states;
      }
    }

    public override string Name
    {
      get
      {
        return m_name;
      }
      set
      {
        m_name = value;
      }
    }

    public override Rectangle Bounds
    {
      get
      {
        SmartControl smartControl = m_containingCollection.SmartControl;

        if( smartControl != null )
        {
          // The bar rectangle is shifted by the collection's ParentOffset, as item drawing bounds
          // are elsewhere, and only then converted from the control's client coordinates to the
          // screen.
          Rectangle bounds = m_containingCollection.HorizontalScrollBarItems.Bounds;
          bounds.Offset( m_containingCollection.ParentOffset );
          return smartControl.RectangleToScreen( bounds );
        }

        return base.Bounds;
      }
    }

    public override string Description
    {
      get
      {
        return "Used to change the horizontal viewing area";
      }
    }

    public override string Value
    {
      get
      {
        SmartLayout layout = m_containingCollection.Layout;
        int maxX = 0;
        if( layout != null )
          maxX = layout.SizeNeededForDrawingSmartItems.Width;

        // Integer percentage: an X offset of 150 with 600 needed width gives "25". With no layout,
        // or a needed width of zero, the value is "0".
        if( maxX > 0 )
        {
          return ( ( m_containingCollection.OffsetScrollBars.X * 100 ) /
            maxX ).ToString( CultureInfo.InvariantCulture );
        }
        else
          return "0";
      }
      set
      {
        // The value is read-only; clients cannot scroll by setting it.
        throw new NotSupportedException();
      }
    }

    public override AccessibleObject Parent
    {
      get
      {
        SmartItem parentItem = m_containingCollection.ParentItem;
        if( parentItem != null )
          return parentItem.AccessibilityObject;

        Control parentSmartControl = m_containingCollection.SmartControl;
        if( parentSmartControl != null )
          return parentSmartControl.AccessibilityObject;

        return null;
      }
    }

    public override int GetChildCount()
    {
      SmartItemCollection smartItems =
        m_containingCollection.HorizontalScrollBarItems;
      if( smartItems == null )
        return 0;

      return smartItems.Count;
    }

    public override AccessibleObject GetChild( int index )
    {
      SmartItemCollection smartItems =
        m_containingCollection.HorizontalScrollBarItems;
      if( smartItems == null )
        return null;

      // Out-of-range indices give null, so moving before the first or past the last bar item ends
      // navigation there.
      if( index < 0 || index >= smartItems.Count )
        return null;

      return smartItems[ index ].AccessibilityObject;
    }

    private int GetChildIndex( AccessibleObject child )
    {
      SmartItemCollection smartItems = m_containingCollection.HorizontalScrollBarItems;
      if( smartItems == null )
        return -1;

      SmartItemAccessibleObject childAccessibilityObject =
        child as SmartItemAccessibleObject;

      if( childAccessibilityObject == null )
        return -1;

      // Only SmartItemAccessibleObject children can be located; any other object gives -1.
      return smartItems.IndexOf( childAccessibilityObject.Owner );
    }

    AccessibleObject IAccessibleChildNavigationSupport.NavigateTo(
      AccessibleObject referenceChild,
      AccessibleNavigation direction )
    {
      // For a horizontal bar, Left and Right move like Previous and Next through the bar items.
      switch( direction )
      {
        case AccessibleNavigation.Previous:
        case AccessibleNavigation.Left:
          return GetChild( GetChildIndex( referenceChild ) - 1 );
        case AccessibleNavigation.Next:
        case AccessibleNavigation.Right:
          return GetChild( GetChildIndex( referenceChild ) + 1 );
        default:
          return null;
      }
    }

    public override AccessibleObject Navigate(
      AccessibleNavigation direction )
    {
      switch( direction )
      {
        // With no children, LastChild asks for index -1 and gets null.
        case AccessibleNavigation.FirstChild:
          return GetChild( 0 );
        case AccessibleNavigation.LastChild:
          return GetChild( GetChildCount() - 1 );
      }

      IAccessibleChildNavigationSupport nav =
        this.Parent as IAccessibleChildNavigationSupport;

      if( nav == null )
        return null;

      return nav.NavigateTo( this, direction );
    }
  }
}
