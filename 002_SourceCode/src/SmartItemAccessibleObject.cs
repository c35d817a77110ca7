/*
 * Exposes a SmartItem to Windows Forms accessibility clients: its role, state, name, screen
 * bounds, help, keyboard shortcut, children and navigation. Each sealed public member except
 * HitTest first checks whether the root SmartControl requires cross-thread calls. If so, it reruns
 * the work on that control's thread through Control.Invoke with a matching private delegate;
 * otherwise it does the work directly. The logic lives in Core methods, and subclasses change
 * behavior by overriding the virtual ones. Children are indexed as the item's Items, then its
 * InternalItems, then the vertical and horizontal scroll bars when shown. Sibling navigation is
 * answered by the parent through IAccessibleChildNavigationSupport.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Xceed.SmartUI
{
  [EditorBrowsable( EditorBrowsableState.Advanced )]
  public class SmartItemAccessibleObject : AccessibleObject,
    IAccessibleChildNavigationSupport
  {
    /// <summary>
    /// Set only in the constructor, which rejects null, so members dereference it without checks.
    /// </summary>
    private SmartItem m_owner;

    [EditorBrowsable( EditorBrowsableState.Advanced )]
    public SmartItemAccessibleObject( SmartItem owner )
    {
      if( owner == null )
      {
        throw new ArgumentNullException( "owner" );
      }

      m_owner = owner;
    }

    public SmartItem Owner
    {
      get
      {
        return m_owner;
      }
    }

    public sealed override AccessibleRole Role
    {
      get
      {
        SmartControl root = this.m_owner.RootSmartControl;
        // Control.Invoke waits until GetRoleCore has run on the thread owning the root control and
        // returns its result. Without a root control, the call runs on the calling thread.
        if( root != null && root.InvokeRequired )
        {
          object[] args = null;

          args = new object[ 0 ];

          return (AccessibleRole)root.Invoke(
            new DelegateAccessibleRole( GetRoleCore ), args );
        }

        return GetRoleCore();
      }
    }

    [EditorBrowsable( EditorBrowsableState.Advanced )]
    protected virtual AccessibleRole GetRoleCore()
    {
      return AccessibleRole.None;
    }

    public sealed override AccessibleObject Parent
    {
      get
      {
        SmartControl root = this.m_owner.RootSmartControl;
        if( root != null && root.InvokeRequired )
        {
          object[] args = null;

          args = new object[ 0 ];

          return (AccessibleObject)root.Invoke(
            new DelegateAccessibleObject( GetParentCore ), args );
        }

        return GetParentCore();
      }
    }

    [EditorBrowsable( EditorBrowsableState.Advanced )]
    protected virtual AccessibleObject GetParentCore()
    {
      SmartItem parentItem = Owner.ParentItem;
      if( parentItem != null )
      {
        return parentItem.AccessibilityObject;
      }

      SmartControl smartControl = Owner.ParentSmartControl;
      if( smartControl != null )
      {
        return smartControl.AccessibilityObject;
      }

      return null;
    }

    public sealed override AccessibleStates State
    {
      get
      {
        SmartControl root = this.m_owner.RootSmartControl;
        if( root != null && root.InvokeRequired )
        {
          object[] args = null;

          args = new object[ 0 ];

          return (AccessibleStates)root.Invoke(
            new DelegateAccessibleStates( GetStateCore ), args );
        }

        return GetStateCore();
      }
    }

    [EditorBrowsable( EditorBrowsableState.Advanced )]
    protected virtual AccessibleStates GetStateCore()
    {
      AccessibleStates states = base.State;

      bool isEnabled = m_owner.IsEnabled;
      bool isVisible = m_owner.IsVisible;
      bool canBeSelected = m_owner.CanBeSelected;
      SmartControl smartControl = m_owner.ParentSmartControl;

      // Focusable needs the item enabled, visible and selectable, with a control that can take
      // focus. Focused further needs it selected while the control or one of its children holds
      // focus.
      if( isEnabled && isVisible && canBeSelected && ( smartControl != null ) && smartControl.CanFocus )
      {
        states |= AccessibleStates.Focusable;

        if( m_owner.IsSelected && canBeSelected && ( smartControl.Focused || smartControl.ContainsFocus ) )
        {
          states |= AccessibleStates.Focused;
        }
      }

      SmartItem parentSmartItem = m_owner.ParentItem;
      // An item with its own drop-down open, or the selected item inside an open parent drop-down,
      // is marked Focused even if the focusability test above failed.
      if( m_owner.IsDropDownOpen || ( ( parentSmartItem != null ) && parentSmartItem.IsDropDownOpen && ( m_owner.IsSelected ) ) )
      {
        states |= AccessibleStates.Focused;
      }

      if( !isEnabled )
      {
        states |= AccessibleStates.Unavailable;
      }

      if( !isVisible )
      {
        states |= AccessibleStates.Invisible;
      }

      IExpandable expandItem = m_owner as IExpandable;
      // Expanded or Collapsed is reported only for an IExpandable item with at least one
      // accessible child; GetChildCountCore counts shown scroll bars too.
      if( expandItem != null && GetChildCountCore() > 0 )
      {
        if( expandItem.Expanded )
          states |= AccessibleStates.Expanded;
        else
          states |= AccessibleStates.Collapsed;
      }

      Rectangle boundsScreen = Bounds;
      // Zero or negative width or height marks the item Invisible even when IsVisible is true.
      if( boundsScreen.Width <= 0 || boundsScreen.Height <= 0 )
      {
        states |= AccessibleStates.Invisible;
      }

      SmartItemCollection parentItemCollection = this.m_owner.ContainingCollection;
      if( parentItemCollection != null && smartControl != null )
      {
        SmartItem childItem = this.m_owner;

        // The containing collection's drawing area, shifted by ParentOffset, is treated as client
        // coordinates of the item's control, as RectangleToScreen below shows.
        Rectangle parentBounds = parentItemCollection.SmartItemsDrawingBounds;
        bool isInternalCollection = parentItemCollection.IsInternal;

        parentBounds.Offset( parentItemCollection.ParentOffset );

        // Climbs toward the top-level collection, intersecting each ancestor collection's drawing
        // area, so a nested item only counts where every ancestor shows it. For example,
        // (0,0,200,100) intersected with (50,0,100,100) leaves (50,0,100,100).
        while( childItem.ParentItem != null && !( parentItemCollection.IsFirstLevelCollection ) )
        {
          childItem = childItem.ParentItem;
          parentItemCollection = childItem.ContainingCollection;

          if( parentItemCollection != null )
          {
            Rectangle r = parentItemCollection.SmartItemsDrawingBounds;
            r.Offset( parentItemCollection.ParentOffset );
            parentBounds.Intersect( r );
          }
        }

        // Internal collections are clipped to the whole client area, ordinary ones to the
        // control's top-level item drawing area.
        if( isInternalCollection )
        {
          parentBounds.Intersect( smartControl.ClientRectangle );
        }
        else
        {
          parentBounds.Intersect( smartControl.Items.SmartItemsDrawingBounds );
        }

        // An empty screen rectangle was already marked Invisible above, so the view test is
        // skipped for it.
        if( boundsScreen.IsEmpty == false )
        {
          if( !( smartControl.RectangleToScreen( parentBounds ).IntersectsWith( boundsScreen ) ) )
          {
            int childCount = GetChildCountCore();
            bool childInView = false;

            // Check to see if any of the children already on the control
            // are in the view area.
            // If none of the children is in the view, we can safely
            // consider the parent out of view too.
            for( int i = 0; i < childCount; i++ )
            {
              // Reading a child's State runs that child's own state logic recursively, so one
              // descendant still in view at any depth keeps this item from being marked Offscreen.
              if( ( GetChildCore( i ).State & AccessibleStates.Invisible ) == 0 )
              {
                childInView = true;
                break;
              }
            }

            if( !childInView )
            {
              states |= AccessibleStates.Offscreen | AccessibleStates.Invisible;
            }
          }
        }
      }

      return states;
    }

    public sealed override string Description
    {
      get
      {
        SmartControl root = this.m_owner.RootSmartControl;
        if( root != null && root.InvokeRequired )
        {
          object[] args =
            new object[] { };

          return (String)root.Invoke(
            new DelegateString( GetDescriptionCore ), args );
        }

        return GetDescriptionCore();
      }
    }

    /// <summary>
    /// Description, Name and DefaultAction are direct pass-throughs to the matching SmartItem
    /// properties.
    /// </summary>
    private string GetDescriptionCore()
    {
      return (Owner.AccessibleDescription);
    }

    public sealed override string Help
    {
      get
      {
        SmartControl root = this.m_owner.RootSmartControl;
        if( root != null && root.InvokeRequired )
        {
          object[] args =
            new object[] { };

          return (String)root.Invoke(
            new DelegateString( GetHelpCore ), args );
        }

        return GetHelpCore();
      }
    }

    private string GetHelpCore()
    {
      // Starts from the base help text and passes it through Owner.OnQueryAccessibilityHelp in the
      // event args. The args' HelpString is returned whether or not it was changed there.
      string helpString = base.Help;

      QueryAccessibilityHelpEventArgs qahevent = new
        QueryAccessibilityHelpEventArgs(
        String.Empty, // helpNameSpace
        helpString, // helpString
        String.Empty ); // helpKeyword

      Owner.OnQueryAccessibilityHelp( qahevent );

      return qahevent.HelpString;
    }

    public sealed override string Name
    {
      get
      {
        SmartControl root = this.m_owner.RootSmartControl;
        if( root != null && root.InvokeRequired )
        {
          object[] args =
            new object[] { };

          return (String)root.Invoke(
            new DelegateString( GetNameCore ), args );
        }

        return GetNameCore();
      }
      set
      {
        SmartControl root = this.m_owner.RootSmartControl;
        if( root != null && root.InvokeRequired )
        {
          // The new name is the single argument that Invoke hands to SetNameCore.
          object[] args = new object[] { value };

          root.Invoke(
            new StringDelegateVoid( SetNameCore ), args );
          return;
        }

        SetNameCore( value );
      }
    }

    private string GetNameCore()
    {
      return Owner.AccessibleName;
    }

    private void SetNameCore( string name )
    {
      Owner.AccessibleName = name;
    }

    public sealed override string DefaultAction
    {
      get
      {
        SmartControl root = this.m_owner.RootSmartControl;
        if( root != null && root.InvokeRequired )
        {
          object[] args =
            new object[] { };

          return (String)root.Invoke(
            new DelegateString( GetDefaultActionCore ), args );
        }

        return GetDefaultActionCore();
      }
    }

    private string GetDefaultActionCore()
    {
      return (Owner.AccessibleDefaultActionDescription);
    }

    public sealed override string Value
    {
      get
      {
        SmartControl root = this.m_owner.RootSmartControl;
        if( root != null && root.InvokeRequired )
        {
          object[] args = new object[] { };

          return (String)root.Invoke(
            new DelegateString( GetValueCore ), args );
        }

        return GetValueCore();
      }
      set
      {
        SmartControl root = this.m_owner.RootSmartControl;
        if( root != null && root.InvokeRequired )
        {
          object[] args = new object[] { value };

          root.Invoke( new StringDelegateVoid(
            SetValueCore ), args );
          return;
        }

        SetValueCore( value );
      }
    }

    [EditorBrowsable( EditorBrowsableState.Advanced )]
    protected virtual string GetValueCore()
    {
      // By default the base AccessibleObject value handling applies; subclasses override the get
      // and set pair to expose an item value.
      return base.Value;
    }

    [EditorBrowsable( EditorBrowsableState.Advanced )]
    protected virtual void SetValueCore( string param )
    {
      base.Value = param;
    }

    public sealed override Rectangle Bounds
    {
      get
      {
        SmartControl root = this.m_owner.RootSmartControl;
        if( root != null && root.InvokeRequired )
        {
          object[] args =
            new object[] { };

          return (Rectangle)root.Invoke(
            new DelegateRectangle( GetBoundsCore ), args );
        }

        return GetBoundsCore();
      }
    }

    private Rectangle GetBoundsCore()
    {
      SmartControl parentSmartControl = this.m_owner.ParentSmartControl;
      // DisplayRectangle is converted from the parent control's client coordinates to the screen.
      // For example, (10,20,50,16) in a control whose client origin is at screen (100,200) becomes
      // (110,220,50,16).
      Rectangle bounds = Owner.DisplayRectangle;

      // Zero-sized or hidden items, and items without a parent control, fall back to base.Bounds.
      if( parentSmartControl != null && bounds.Width > 0 && bounds.Height > 0 && Owner.IsVisible )
      {
        return this.m_owner.ParentSmartControl.RectangleToScreen( bounds );
      }

      return base.Bounds;
    }

    public sealed override string KeyboardShortcut
    {
      get
      {
        SmartControl root = this.m_owner.RootSmartControl;
        if( root != null && root.InvokeRequired )
        {
          object[] args =
            new object[] { };

          return (String)root.Invoke(
            new DelegateString( GetKeyboardShortcutCore ), args );
        }

        return GetKeyboardShortcutCore();
      }
    }

    private string GetKeyboardShortcutCore()
    {
      // An IShortcut item's shortcut text wins. Otherwise the first mnemonic character becomes an
      // Alt combination, e.g. "f" gives "Alt+F". With neither, the base shortcut is returned.
      IShortcut shortcutItem = m_owner as IShortcut;

      string mnemonic = String.Empty;

      if( shortcutItem != null )
      {
        mnemonic = shortcutItem.ShortcutText;
      }

      // if we don't have a shortcutText, see if we can build one from text
      if( mnemonic.Length == 0 )
      {
        // want the mnemonic (the underlined text)
        mnemonic = m_owner.GetMnemonics();
        if( mnemonic.Length > 0 )
        {
          mnemonic = "Alt+" + mnemonic.Substring( 0, 1 ).ToUpper( CultureInfo.CurrentCulture );
        }
      }

      return ( mnemonic.Length > 0 ) ? mnemonic : base.KeyboardShortcut;
    }

    public sealed override AccessibleObject Navigate(
      AccessibleNavigation direction )
    {
      SmartControl root = this.m_owner.RootSmartControl;
      if( root != null && root.InvokeRequired )
      {
        // Navigate marshals by invoking itself; on the owning thread InvokeRequired is false, so
        // that second call runs the switch below.
        object[] args = new object[] { direction };

        return (AccessibleObject)root.Invoke(
          new AccessibleNavigationDelegateAccessibleObject(
          this.Navigate ), args );
      }

      switch( direction )
      {
        // With no children, LastChild asks for index -1, which GetChildCore turns into null.
        case AccessibleNavigation.FirstChild:
          return GetChild( 0 );
        case AccessibleNavigation.LastChild:
          return GetChild( GetChildCount() - 1 );
      }

      // Sibling moves are answered by the parent, which finds this object's index among its own
      // children. A parent without IAccessibleChildNavigationSupport yields null.
      IAccessibleChildNavigationSupport nav =
        this.Parent as IAccessibleChildNavigationSupport;

      if( nav == null )
        return null;

      return nav.NavigateTo( this, direction );
    }

    public sealed override int GetHelpTopic( out string fileName )
    {
      SmartControl root = this.m_owner.RootSmartControl;
      // The holder carries both the file name and the topic id back from GetHelpTopicCore, whether
      // it ran directly or through Invoke.
      SmartItemAccessibleObject.StringIntRef stringIntReference =
        new SmartItemAccessibleObject.StringIntRef();

      if( root != null && root.InvokeRequired )
      {
        object[] args =
          new object[] { stringIntReference };

        root.Invoke(
          new StringIntRefDelegateVoid( GetHelpTopicCore ), args );

        fileName = stringIntReference.StringValue;
        return stringIntReference.IntValue;
      }

      GetHelpTopicCore( stringIntReference );
      fileName = stringIntReference.StringValue;
      return stringIntReference.IntValue;
    }

    private void GetHelpTopicCore( SmartItemAccessibleObject.StringIntRef fileNameTopicIDRef )
    {
      string helpNameSpace;
      // The base topic id and namespace are the defaults. The id travels as the help keyword
      // string so the help query can replace it with another number.
      int topicID = base.GetHelpTopic( out helpNameSpace );

      QueryAccessibilityHelpEventArgs qahevent = new
        QueryAccessibilityHelpEventArgs(
        helpNameSpace, // helpNamespace
        String.Empty, // helpString ( not used '"" )
        topicID.ToString( CultureInfo.InvariantCulture ) ); // helpKeyword

      Owner.OnQueryAccessibilityHelp( qahevent );

      helpNameSpace = qahevent.HelpNamespace;

      // A null or non-numeric keyword leaves the base topic id in place, while a keyword "42"
      // gives topic 42.
      try
      {
        topicID = Int32.Parse( qahevent.HelpKeyword, CultureInfo.InvariantCulture );
      }
      catch
      {
      }

      fileNameTopicIDRef.StringValue = helpNameSpace;
      fileNameTopicIDRef.IntValue = topicID;
    }

    public sealed override void Select( AccessibleSelection flags )
    {
      SmartControl root = this.m_owner.RootSmartControl;
      if( root != null && root.InvokeRequired )
      {
        object[] args = new object[] { flags };

        root.Invoke( new AccessibleSelectionDelegateVoid(
          SelectCore ), args );
        return;
      }

      SelectCore( flags );
    }

    [EditorBrowsable( EditorBrowsableState.Advanced )]
    protected virtual void SelectCore( AccessibleSelection flags )
    {
      // Only a TakeFocus request does anything, and only when the item's control can take focus;
      // other selection flags are ignored.
      SmartControl smartControl = Owner.ParentSmartControl;

      if( ( ( flags & AccessibleSelection.TakeFocus ) != 0 ) && ( smartControl != null ) && smartControl.CanFocus )
      {
        bool visibleAsTree = true;
        bool parentHasDropDown = false;

        SmartItem item = Owner;

        // Walks from the item up its ancestors, stopping after the first one with Visible false.
        // parentHasDropDown is overwritten at each step and ends with HasDropDown of the last
        // ancestor reached. For item, P, G all visible, it is G's value; for a top-level item it
        // stays false.
        while( item != null && visibleAsTree != false )
        {
          visibleAsTree &= item.Visible;

          item = item.ParentItem;
          if( item != null )
            parentHasDropDown = item.HasDropDown;
        }

        if( visibleAsTree && Owner.CanBeSelected )
        {
          // Under a drop-down the item is only marked Selected, and only if IsVisible; otherwise
          // Owner.Select is called.
          if( parentHasDropDown )
          {
            if( Owner.IsVisible )
              Owner.Selected = true;
          }
          else
            Owner.Select();
        }
      }
    }

    public sealed override int GetChildCount()
    {
      SmartControl root = this.m_owner.RootSmartControl;
      if( root != null && root.InvokeRequired )
      {
        object[] args = new object[] { };

        return (int)root.Invoke(
          new DelegateInt( GetChildCountCore ), args );
      }

      return GetChildCountCore();
    }

    [EditorBrowsable( EditorBrowsableState.Advanced )]
    protected virtual int GetChildCountCore()
    {
      // Counts items, internal items and each shown scroll bar, e.g. 3 items, 1 internal item and
      // only a vertical bar give 5. GetChildCore and GetChildIndex must use the same order.
      int iCount = m_owner.Items.Count + m_owner.InternalItems.Count;

      if( this.m_owner.Items.HorizontalScrollBarShown )
        iCount++;

      if( this.m_owner.Items.VerticalScrollBarShown )
        iCount++;

      return iCount;
    }

    public sealed override AccessibleObject GetChild( int index )
    {
      SmartControl root = this.m_owner.RootSmartControl;
      if( root != null && root.InvokeRequired )
      {
        object[] args = new object[] { index };

        return (AccessibleObject)root.Invoke(
          new IntDelegateAccessibleObject( GetChildCore ), args );
      }

      return GetChildCore( index );
    }

    [EditorBrowsable( EditorBrowsableState.Advanced )]
    protected virtual AccessibleObject GetChildCore( int index )
    {
      // Slot order is Items, InternalItems, vertical bar, then horizontal bar. With 3 items, 1
      // internal item and both bars, index 4 is the vertical bar and 5 the horizontal. Index 6 or
      // more, or a negative index, gives null.
      if( index < 0 )
        return null;

      int iCountItems = m_owner.Items.Count;
      if( index >= iCountItems )
      {
        index = index - iCountItems;
        ArrayList internalItems = m_owner.InternalItems;

        if( index >= internalItems.Count )
        {
          index = index - internalItems.Count;
          if( this.m_owner.Items.VerticalScrollBarShown )
          {
            if( index == 0 )
              return this.m_owner.Items.VerticalScrollBarAccessibilityObject;
            else
              index--;
          }

          if( this.m_owner.Items.HorizontalScrollBarShown )
          {
            if( index == 0 )
              return this.m_owner.Items.HorizontalScrollBarAccessibilityObject;
          }

          return null;
        }

        return ( (SmartItem)internalItems[ index ] ).AccessibilityObject;
      }

      return m_owner.Items[ index ].AccessibilityObject;
    }

    public sealed override void DoDefaultAction()
    {
      SmartControl root = this.m_owner.RootSmartControl;
      if( root != null && root.InvokeRequired )
      {
        object[] args =
          new object[] { };

        root.Invoke( new DelegateVoid(
          DoDefaultActionCore ), args );
        return;
      }

      DoDefaultActionCore();
    }

    [EditorBrowsable( EditorBrowsableState.Advanced )]
    protected virtual void DoDefaultActionCore()
    {
      // Acts only for a visible, enabled item inside a control. Selection and focus happen first,
      // and only for selectable items; then the drop-down or click follows.
      SmartControl parentSmartControl = Owner.ParentSmartControl;

      if( Owner.IsVisible && Owner.IsEnabled && parentSmartControl != null )
      {
        if( Owner.CanBeSelected )
        {
          // Selects an Item only if the Parent SmartControl is allowed to select it.
          if( parentSmartControl.CanSelect )
            Owner.Selected = true;

          if( parentSmartControl.GainFocusOnMouseDown )
          {
            if( parentSmartControl.CanFocus == true && !( parentSmartControl is SubSmartControl ) )
            {
              // Give the focus to the parent SmartControl
              parentSmartControl.Focus();
            }
          }
        }

        // Items with a drop-down toggle it open or closed instead of being clicked; other items
        // get DoClick.
        if( Owner.HasDropDown )
        {
          if( Owner.IsDropDownOpen == true )
          {
            Owner.CloseDropDown();
          }
          else
          {
            Owner.OpenDropDown();
          }
        }
        else
        {
          Owner.DoClick();
        }
      }
    }

    public sealed override AccessibleObject HitTest( int x, int y )
    {
      // The point is tested against all items of the parent control. The hit is kept only if
      // walking its ParentItem links reaches Owner, meaning it is Owner itself or a descendant.
      SmartItem root = Owner;
      SmartControl parentSmartControl = root.ParentSmartControl;
      if( parentSmartControl != null )
      {
        SmartItem item = parentSmartControl.Items.GetSmartItemAtPoint(
          parentSmartControl.PointToClient( new Point( x, y ) ) );

        // we need to test if the SmartItem is owned by SmartItemAccessibleObject.Owner
        SmartItem ancestor = item;
        while( ancestor != null && ancestor != root )
        {
          ancestor = ancestor.ParentItem;
        }

        if( item != null && ancestor == root )
        {
          return item.AccessibilityObject;
        }
      }

      // Otherwise this item's own screen bounds decide between this object and null.
      if( Bounds.Contains( x, y ) )
        return this;

      return null;
    }

    [EditorBrowsable( EditorBrowsableState.Advanced )]
    public virtual int GetChildIndex( AccessibleObject child )
    {
      // This is the reverse of GetChildCore. An item child maps to its Items position, or to
      // Items.Count plus its InternalItems position; shown scroll-bar objects map to the slots
      // after those; anything else gives -1. For example, with 3 items the second internal item
      // maps to 4.
      SmartItemAccessibleObject smartItemAccessibleObject = child as SmartItemAccessibleObject;
      int index = -1;

      if( smartItemAccessibleObject != null )
      {
        index = m_owner.Items.IndexOf( smartItemAccessibleObject.Owner );
      }

      if( index == -1 )
      {
        if( smartItemAccessibleObject != null )
        {
          // When it's an InternalItem
          index = m_owner.InternalItems.IndexOf( smartItemAccessibleObject.Owner );
        }

        if( index == -1 )
        {
          int totalItems = m_owner.Items.Count + m_owner.InternalItems.Count;

          if( m_owner.Items.VerticalScrollBarShown )
          {
            if( child is VerticalScrollBarAccessibleObject )
              return totalItems;
            else
              totalItems++;
          }

          if( m_owner.Items.HorizontalScrollBarShown )
          {
            if( child is HorizontalScrollBarAccessibleObject )
              return totalItems;
          }

          return -1;
        }
        return index + m_owner.Items.Count;
      }

      return index;
    }

    AccessibleObject IAccessibleChildNavigationSupport.NavigateTo(
      AccessibleObject referenceChild,
      AccessibleNavigation direction )
    {
      switch( direction )
      {
        // Up and Down are treated as Previous and Next. A neighbour index outside GetChildCore's
        // range gives null.
        case AccessibleNavigation.Up:
        case AccessibleNavigation.Previous:
          return GetChild( GetChildIndex( referenceChild ) - 1 );
        case AccessibleNavigation.Down:
        case AccessibleNavigation.Next:
          return GetChild( GetChildIndex( referenceChild ) + 1 );
        default:
          return null;
      }
    }

    //Delegates

    private delegate AccessibleRole DelegateAccessibleRole();
    /// <summary>
    /// Each private delegate gives Control.Invoke a typed target matching one Core method
    /// signature.
    /// </summary>
    private delegate AccessibleObject DelegateAccessibleObject();
    private delegate AccessibleStates DelegateAccessibleStates();
    private delegate String DelegateString();
    private delegate void StringDelegateVoid( string param );
    private delegate Rectangle DelegateRectangle();
    private delegate void StringIntRefDelegateVoid( SmartItemAccessibleObject.StringIntRef param );
    private delegate void AccessibleSelectionDelegateVoid( AccessibleSelection param );
    private delegate void DelegateVoid();
    private delegate int DelegateInt();
    private delegate AccessibleObject IntDelegateAccessibleObject( int param );
    private delegate AccessibleObject AccessibleNavigationDelegateAccessibleObject( AccessibleNavigation param );

    //StringIntRef

    private class StringIntRef
    {
      /// <summary>
      /// These defaults remain only until GetHelpTopicCore overwrites both values.
      /// </summary>
      public int IntValue = 0;
      public string StringValue = String.Empty;

      public StringIntRef()
      {
        return;
      }
    }
  }
}
