/*
 * Exposes a SmartControl to accessibility clients by listing its top-level items, internal items
 * and shown scroll bars as children. It hit-tests screen points to items and answers Previous/Next
 * navigation among those children. When Licenser.AllowAccessibility is false, child count, child
 * lookup and hit-testing fall back to the plain Windows Forms control behavior. GetChild and
 * GetChildIndex use the same order as SmartItemAccessibleObject: items, internal items, vertical
 * bar, horizontal bar.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Xceed.SmartUI
{
  [EditorBrowsable( EditorBrowsableState.Advanced )]
  public abstract class SmartControlAccessibleObject : Control.ControlAccessibleObject,
    IAccessibleChildNavigationSupport
  {
    [EditorBrowsable( EditorBrowsableState.Advanced )]
    protected SmartControlAccessibleObject( SmartControl owner )
      : base( owner )
    {
    }

    /// <summary>
    /// The constructor only accepts a SmartControl, so this cast of the base owner matches it.
    /// </summary>
    public SmartControl Owner
    {
      get
      {
        return base.Owner as SmartControl;
      }
    }

    public override int GetChildCount()
    {
      if( !Licenser.AllowAccessibility ) return base.GetChildCount();

      SmartControl smartControl = Owner;

      // Each shown bar adds one slot, e.g. 4 items, 2 internal items and both bars give 8.
      int iCount = smartControl.Items.Count + smartControl.InternalItems.Count;
      if( smartControl.Items.HorizontalScrollBarShown )
        iCount++;

      if( smartControl.Items.VerticalScrollBarShown )
        iCount++;

      return iCount;
    }

    public override AccessibleObject GetChild( int index )
    {
      if( !Licenser.AllowAccessibility ) return base.GetChild( index );

      if( index < 0 )
        return null;

      SmartControl smartControl = Owner;

      // With 4 items, 2 internal items and both bars, indices 0-3 are items, 4-5 internal items, 6
      // the vertical bar and 7 the horizontal bar; 8 or more gives null.
      int iCountItems = smartControl.Items.Count;
      if( index >= iCountItems )
      {
        index = index - iCountItems;
        System.Collections.ArrayList internalItems = smartControl.InternalItems;

        if( index >= internalItems.Count )
        {
          index = index - internalItems.Count;
          if( smartControl.Items.VerticalScrollBarShown )
          {
            if( index == 0 )
              return smartControl.Items.VerticalScrollBarAccessibilityObject;
            else
              index--;
          }
          if( smartControl.Items.HorizontalScrollBarShown )
          {
            if( index == 0 )
              return smartControl.Items.HorizontalScrollBarAccessibilityObject;
          }
          return null;
        }

        return ( (SmartItem)internalItems[ index ] ).AccessibilityObject;
      }

      return smartControl.Items[ index ].AccessibilityObject;
    }

    public override AccessibleObject HitTest( int x, int y )
    {
      if( !Licenser.AllowAccessibility ) return base.HitTest( x, y );

      SmartControl smartControl = Owner;
      // The screen point is converted to client coordinates before the item lookup. When no item
      // is there, the control itself answers if its screen bounds contain the point, else null.
      SmartItem item = smartControl.Items.GetSmartItemAtPoint(
        smartControl.PointToClient( new System.Drawing.Point( x, y ) ) );
      if( item != null )
      {
        return item.AccessibilityObject;
      }

      if( this.Bounds.Contains( x, y ) )
        return this;

      return null;
    }

    [EditorBrowsable( EditorBrowsableState.Advanced )]
    protected virtual int GetChildIndex( AccessibleObject child )
    {
      SmartControl smartControl = Owner;
      SmartItemAccessibleObject smartItemAccessibleObject = child as SmartItemAccessibleObject;
      int index = -1;

      if( smartItemAccessibleObject != null )
      {
        index = smartControl.Items.IndexOf( smartItemAccessibleObject.Owner );
      }

      if( index == -1 )
      {
        if( smartItemAccessibleObject != null )
        {
          // When it's an InternalItem
          index = smartControl.InternalItems.IndexOf( smartItemAccessibleObject.Owner );
        }

        if( index == -1 )
        {
          int totalItems = smartControl.Items.Count + smartControl.InternalItems.Count;

          if( smartControl.Items.VerticalScrollBarShown )
          {
            if( child is VerticalScrollBarAccessibleObject )
              return totalItems;
            else
              totalItems++;
          }

          if( smartControl.Items.HorizontalScrollBarShown )
          {
            if( child is HorizontalScrollBarAccessibleObject )
              return totalItems;
          }

          return -1;
        }
        // Internal items sit after the regular items, e.g. internal position 1 with 4 items gives
        // 5.
        return index + smartControl.Items.Count;
      }

      return index;
    }

    AccessibleObject IAccessibleChildNavigationSupport.NavigateTo(
      AccessibleObject referenceChild,
      AccessibleNavigation direction )
    {
      // Only Previous and Next are supported among the control's direct children. A neighbour
      // index outside the range makes GetChild return null.
      switch( direction )
      {
        case AccessibleNavigation.Previous:
          return GetChild( GetChildIndex( referenceChild ) - 1 );
        case AccessibleNavigation.Next:
          return GetChild( GetChildIndex( referenceChild ) + 1 );
        default:
          return null;
      }
    }
  }
}
