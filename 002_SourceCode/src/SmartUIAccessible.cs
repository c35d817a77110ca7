/*
 * Provides the accessibility objects, paint and event argument types, and borderless pop-up
 * windows used by the SmartUI controls and their drop-downs. Accessible objects build the tree by
 * putting a sub-control's items and internal items under it, exposing a vertical scroll bar's
 * items, and hanging a hosted control under its item. DropDownForm hosts the SubSmartControl
 * created by its parent item. It positions itself under an anchor rectangle through the
 * SettingLocation event and closes when its owner or the application deactivates. OverlapForm
 * shows pop-ups without taking activation, and Shadow keeps separate shadow windows in step with a
 * form's bounds and visibility.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Xceed.SmartUI.Collections;
using Xceed.SmartUI.Forms;

namespace Xceed.SmartUI
{
  
  /// <summary>
  /// Accessibility object for a SubSmartControl that reports the control's public Items and then
  /// its InternalItems as one flat list of children.
  /// </summary>
  internal class SubSmartControlAccessibleObject : Control.ControlAccessibleObject
  {
    public SubSmartControlAccessibleObject( SubSmartControl subSmartControl )
      : base( subSmartControl )
    {
    }

    /// <summary>
    /// Reports the accessibility object of the control that contains the sub-control, so the
    /// pop-up's items appear beneath it in the tree; with no containing control the default parent
    /// from the base class is used.
    /// </summary>
    public override AccessibleObject Parent
    {
      get
      {
        Control containingControl = this.Owner.Parent;
        if( containingControl != null )
          return containingControl.AccessibilityObject;
        else
          return base.Parent;
      }
    }

    /// <summary>
    /// Counts public items and internal items together, which matches the index layout GetChild
    /// uses.
    /// </summary>
    public override int GetChildCount()
    {
      SubSmartControl subcontrol = ( this.Owner as SubSmartControl );
      return subcontrol.Items.Count + subcontrol.InternalItems.Count;
    }

    /// <summary>
    /// Indexes below Items.Count map to Items; higher indexes are shifted into InternalItems. For
    /// example, with 3 items and 2 internal items, index 4 becomes InternalItems[1], and index 5 or
    /// -1 returns null.
    /// </summary>
    public override AccessibleObject GetChild( int index )
    {
      if( index < 0 )
        return null;

      SubSmartControl subcontrol = ( this.Owner as SubSmartControl );
      int nbInItems = subcontrol.Items.Count;

      if( index >= nbInItems )
      {
        index -= nbInItems;
        if( index >= subcontrol.InternalItems.Count )
          return null;
        return ( ( SmartItem )subcontrol.InternalItems[ index ] ).AccessibilityObject;
      }
      else
        return subcontrol.Items[ index ].AccessibilityObject;
    }
  }

  /// <summary>
  /// Accessibility object for the vertical scroll bar of a SmartItemCollection; its children are
  /// the collection's VerticalScrollBarItems, and navigation between siblings is handed to the
  /// parent object.
  /// </summary>
  internal class VerticalScrollBarAccessibleObject : AccessibleObject, IAccessibleChildNavigationSupport
  {
    private SmartItemCollection m_containingCollection;
    private string m_name;

    public VerticalScrollBarAccessibleObject( SmartItemCollection containingCollection )
    {
      if( containingCollection == null )
        throw new ArgumentNullException( "containingCollection" );

      m_containingCollection = containingCollection;
      // Default accessible name; the Name setter can replace it.
      m_name = "Vertical";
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
        Rectangle rt = this.Bounds;
        // A scroll bar with no width or no height on screen is reported as invisible in addition
        // to the base states.
        if( rt.Width <= 0 || rt.Height <= 0 )
          states = states | AccessibleStates.Invisible;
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

    public override string Description
    {
      get
      {
        return "Used to change the vertical viewing area";
      }
    }

    public override Rectangle Bounds
    {
      get
      {
        SmartControl control = m_containingCollection.SmartControl;
        if( control != null )
        {
          // Takes the scroll bar items' bounds, shifts them by the collection's ParentOffset, and
          // converts the result to screen coordinates through the owning SmartControl.
          Rectangle bounds = m_containingCollection.VerticalScrollBarItems.Bounds;
          bounds.Offset( m_containingCollection.ParentOffset );
          return control.RectangleToScreen( bounds );
        }
        else
        {
          return base.Bounds;
        }
      }
    }

    public override string Value
    {
      get
      {
        SmartLayout layout = m_containingCollection.Layout;
        int totalHeight = 0;
        if( layout != null )
          totalHeight = layout.SizeNeededForDrawingSmartItems.Height;
        if( totalHeight > 0 )
          return ( m_containingCollection.OffsetScrollBars.Y * 100 / totalHeight ).ToString( System.Globalization.CultureInfo.InvariantCulture );
        return "0";
      }
      set
      {
        // The scroll position can't be changed through accessibility; assigning Value throws.
        throw new System.NotSupportedException();
      }
    }

    public override AccessibleObject Parent
    {
      get
      {
        // The parent item's accessibility object takes priority over the SmartControl's, so a
        // scroll bar inside a nested item collection is placed under that item.
        SmartItem parentItem = m_containingCollection.ParentItem;
        if( parentItem != null )
          return parentItem.AccessibilityObject;
        Control parentControl = m_containingCollection.SmartControl;
        if( parentControl != null )
          return parentControl.AccessibilityObject;
        return null;
      }
    }

    public override int GetChildCount()
    {
      SmartItemCollection verticalScrollBarItems = m_containingCollection.VerticalScrollBarItems;
      if( verticalScrollBarItems == null )
        return 0;
      return verticalScrollBarItems.Count;
    }

    public override AccessibleObject GetChild( int index )
    {
      SmartItemCollection verticalScrollBarItems = m_containingCollection.VerticalScrollBarItems;
      if( verticalScrollBarItems == null )
        return null;
      // Out-of-range indexes return null, which is how NavigateTo and Navigate signal that no
      // sibling or child exists.
      if( ( index < 0 ) || ( index >= verticalScrollBarItems.Count ) )
        return null;
      return verticalScrollBarItems[ index ].AccessibilityObject;
    }

    /// <summary>
    /// Finds a child's position by looking up the owning item of a SmartItemAccessibleObject in the
    /// scroll bar items; any other kind of object, or a missing collection, gives -1.
    /// </summary>
    private int GetChildIndex( AccessibleObject child )
    {
      SmartItemCollection verticalScrollBarItems = m_containingCollection.VerticalScrollBarItems;
      if( verticalScrollBarItems == null )
        return -1;

      if( child is SmartItemAccessibleObject )
      {
        return verticalScrollBarItems.IndexOf( ( ( SmartItemAccessibleObject )child ).Owner );
      }
      return -1;
    }

    /// <summary>
    /// Called by a child that asks its parent for a sibling: Up and Previous move one index back,
    /// Down and Next move one index forward, and any other direction returns null.
    /// </summary>
    AccessibleObject IAccessibleChildNavigationSupport.NavigateTo( AccessibleObject referenceChild, AccessibleNavigation direction )
    {
      switch( direction )
      {
        case AccessibleNavigation.Up:
        case AccessibleNavigation.Previous:
          return this.GetChild( this.GetChildIndex( referenceChild ) - 1 );

        case AccessibleNavigation.Down:
        case AccessibleNavigation.Next:
          return this.GetChild( this.GetChildIndex( referenceChild ) + 1 );

        default:
          break;
      }

      return null;
    }

    /// <summary>
    /// Resolves FirstChild and LastChild from its own children; the scroll bar has no siblings of
    /// its own to track, so the other directions are passed on.
    /// </summary>
    public override AccessibleObject Navigate( AccessibleNavigation direction )
    {
      switch( direction )
      {
        case AccessibleNavigation.FirstChild:
          return this.GetChild( 0 );

        case AccessibleNavigation.LastChild:
          return this.GetChild( GetChildCount() - 1 );

        default:
          // Sibling navigation is delegated to the parent with this object as the reference child;
          // a parent that doesn't support child navigation yields null.
          IAccessibleChildNavigationSupport parentAsINavigationSupport = this.Parent as IAccessibleChildNavigationSupport;
          if( parentAsINavigationSupport == null )
            return null;
          return parentAsINavigationSupport.NavigateTo( this, direction );
      }
    }
  }

  
  /// <summary>
  /// Accessibility object for a control hosted inside a SmartItem; it reports the item as its
  /// parent so the control sits beneath that item in the accessibility tree.
  /// </summary>
  internal class VirtualControlAccessibleObject : Control.ControlAccessibleObject
  {
    private SmartItem m_parentItem = null;

    public VirtualControlAccessibleObject( Control control, SmartItem parentItem )
      : base( control )
    {
      m_parentItem = parentItem;
    }

    public override AccessibleObject Parent
    {
      get
      {
        if( m_parentItem != null )
          return m_parentItem.AccessibilityObject;
        else
          return base.Parent;
      }
    }

  }

  
  /// <summary>
  /// Accessibility object for an item that hosts a virtual control; it appears as a pane whose
  /// single child is the hosted control's own accessibility object.
  /// </summary>
  [EditorBrowsable( EditorBrowsableState.Never )]
  public class VirtualSmartItemAccessibleObject : SmartItemAccessibleObject
  {
    public VirtualSmartItemAccessibleObject( SmartItem owner )
      : base( owner )
    {
    }

    protected override AccessibleRole GetRoleCore()
    {
      return AccessibleRole.Pane;
    }

    /// <summary>
    /// Reports one child only when the item has a virtual control and that virtual control has an
    /// actual Control; otherwise it reports none.
    /// </summary>
    protected override int GetChildCountCore()
    {
      Xceed.SmartUI.VirtualControls.VirtualControl virtualControl = this.Owner.VirtualControl;

      if( virtualControl == null )
        return 0;

      Control control = virtualControl.Control;
      if( control == null )
        return 0;
      return 1;
    }

    /// <summary>
    /// Returns the hosted control's accessibility object whatever the index, or null when either
    /// the virtual control or its Control is absent, matching the count above.
    /// </summary>
    protected override AccessibleObject GetChildCore( int index )
    {
      Xceed.SmartUI.VirtualControls.VirtualControl virtualControl = this.Owner.VirtualControl;

      if( virtualControl == null )
        return null;

      Control control = virtualControl.Control;
      if( control == null )
        return null;
      return control.AccessibilityObject;
    }

    /// <summary>
    /// The default action selects the owning item.
    /// </summary>
    protected override void DoDefaultActionCore()
    {
      this.Owner.Select();
    }
  }

  
  /// <summary>
  /// Paint arguments that wrap a SmartPaint built from the Graphics and the control; Graphics and
  /// Bounds are read through that SmartPaint.
  /// </summary>
  public class SmartPaintEventArgs : EventArgs
  {
    public Graphics Graphics
    {
      get
      {
        return m_smartPaint.Graphics;
      }
    }

    
    public Rectangle Bounds
    {
      get
      {
        return m_smartPaint.Bounds;
      }
    }

    
    public SmartPaint SmartPaint
    {
      get
      {
        return m_smartPaint;
      }
    }

    private SmartPaint m_smartPaint = null;

    
    internal SmartPaintEventArgs( Graphics graphics, SmartControl smartControl )
    {
      m_smartPaint = new SmartPaint( graphics, smartControl );
    }

    
    /// <summary>
    /// Lets internal code set the paint area after construction, since the public Bounds property
    /// is read-only.
    /// </summary>
    internal void SetBounds( Rectangle rectangle )
    {
      m_smartPaint.Bounds = rectangle;
    }
  }

  
  /// <summary>
  /// Paint arguments for drawing items; the clip rectangle is fixed at construction, and keyboard
  /// cues are off unless a caller sets ShowKeyboardCues.
  /// </summary>
  internal class DrawSmartItemsEventArgs : SmartPaintEventArgs
  {
    
    public Rectangle ClipRectangle
    {
      get
      {
        return m_clipRectangle;
      }
    }

    
    public bool ShowKeyboardCues
    {
      get
      {
        return m_showKeyboardCues;
      }
      set
      {
        m_showKeyboardCues = value;
      }
    }

    private Rectangle m_clipRectangle = Rectangle.Empty;
    private bool m_showKeyboardCues = false;

    
    public DrawSmartItemsEventArgs( Graphics graphics, Rectangle clipRectangle, SmartControl smartControl )
      : base( graphics, smartControl )
    {
      m_clipRectangle = clipRectangle;
    }
  }

  
  /// <summary>
  /// Paint arguments for drawing a skin: the bounds come from the given rectangle, and the clip is
  /// the control's client area.
  /// </summary>
  internal class DrawSmartSkinEventArgs : SmartPaintEventArgs
  {
    internal Rectangle ClipRectangle
    {
      get
      {
        return m_clipRectangle;
      }
    }

    private Rectangle m_clipRectangle = Rectangle.Empty;

    internal DrawSmartSkinEventArgs( Graphics graphics, Rectangle rectangle, SmartControl smartControl )
      : base( graphics, smartControl )
    {
      this.SetBounds( rectangle );
      // With no control, the clip rectangle stays empty.
      if( smartControl != null )
        m_clipRectangle = smartControl.ClientRectangle;
    }
  }

  
  public class SmartItemEventArgs : EventArgs
  {
    
    private SmartItem m_smartItem;

    
    public SmartItem Item
    {
      get
      {
        return m_smartItem;
      }
    }

    
    internal SmartItemEventArgs( SmartItem item )
    {
      m_smartItem = item;
    }
  }

  
  /// <summary>
  /// Event data for an item click that records whether the mouse or another ClickSource raised it.
  /// </summary>
  public class SmartItemClickEventArgs : SmartItemEventArgs
  {
    
    public ClickSource Source
    {
      get
      {
        return m_source;
      }
    }

    /// <summary>
    /// Mouse is only the field's starting value; the constructor always replaces it with the source
    /// it is given.
    /// </summary>
    private ClickSource m_source = ClickSource.Mouse;

    
    internal SmartItemClickEventArgs( SmartItem item, ClickSource clickSource )
      : base( item )
    {
      m_source = clickSource;
    }
  }

  
  public class SmartItemMouseEventArgs : MouseEventArgs
  {
    
    public SmartItem Item
    {
      get
      {
        return m_smartItem;
      }
    }

    private SmartItem m_smartItem = null;

    
    /// <summary>
    /// Copies the button, click count, position and wheel delta from the original mouse event and
    /// attaches the item it applies to.
    /// </summary>
    internal SmartItemMouseEventArgs( SmartItem item, MouseEventArgs e )
      : base( e.Button, e.Clicks, e.X, e.Y, e.Delta )
    {
      m_smartItem = item;
    }
  }

  
  /// <summary>
  /// Item paint arguments that wrap a SmartItemPaint; Graphics, Bounds and Item are all read
  /// through it.
  /// </summary>
  public class SmartItemPaintEventArgs : EventArgs
  {
    private SmartItemPaint m_smartItemPaint = null;

    internal SmartItemPaintEventArgs( Graphics g, SmartItem item )
    {
      m_smartItemPaint = new SmartItemPaint( g, item );
    }

    
    public Graphics Graphics
    {
      get
      {
        return m_smartItemPaint.Graphics;
      }
    }

    
    public Rectangle Bounds
    {
      get
      {
        return m_smartItemPaint.Bounds;
      }
    }

    
    public SmartItem Item
    {
      get
      {
        return m_smartItemPaint.SmartItem;
      }
    }

    
    public SmartItemPaint SmartPaint
    {
      get
      {
        return m_smartItemPaint;
      }
    }
  }
}

namespace Xceed.SmartUI.Forms
{
  
  /// <summary>
  /// Borderless, topmost tool window that is shown and clicked without taking activation, so its
  /// owner form keeps focus while the pop-up is open.
  /// </summary>
  public class OverlapForm : Form
  {
    private const int SW_SHOWNA = 8;

    private const int SWP_NOACTIVATE = 0x0010;			// Don't activate
    private const int SWP_NOMOVE = 0x0002;			      // Retains current position
    private const int SWP_NOSIZE = 0x0001;			      // Retains current size

    private const int HWND_TOPMOST = -1;

    [System.Runtime.InteropServices.DllImport( "user32.dll" )]
    private static extern int ShowWindow( IntPtr hwnd, int nCmdShow );

    [System.Runtime.InteropServices.DllImport( "user32.dll" )]
    private static extern int SetWindowPos( IntPtr hwnd, int hWndInsertAfter, int x, int y, int cx, int cy, int wFlags );

    /// <summary>
    /// Copied from the owner at construction; later changes to the owner's TopMost don't affect how
    /// this form is shown.
    /// </summary>
    private bool m_ownerTopMost = false;
    /// <summary>
    /// Tracks whether the form has been shown through ShowWindow, because showing bypasses the base
    /// SetVisibleCore and the usual visibility bookkeeping.
    /// </summary>
    private bool m_visible = false;

    
    /// <summary>
    /// The license check runs before any window setup.
    /// </summary>
    public OverlapForm( Form owner ) : base()
    {
      Licenser.CheckLicense( this, typeof( OverlapForm ) );
      this.Initialize( owner );
    }

    
    /// <summary>
    /// Starts hidden, out of the taskbar, with no border and a position that the code sets itself
    /// rather than one chosen by Windows.
    /// </summary>
    private void Initialize( Form owner )
    {
      this.Visible = false;
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.Manual;
      this.FormBorderStyle = FormBorderStyle.None;

      this.Owner = owner;

      if( owner != null )
      {
        m_ownerTopMost = owner.TopMost;
      }
    }

    protected override void SetVisibleCore( bool value )
    {
      if( value )
      {
        if( !m_visible )
        {
          // When the owner is topmost, the pop-up is also made topmost. The owner is then
          // reinserted just behind the pop-up in the z-order so that both stay above other
          // windows.
          if( m_ownerTopMost )
          {
            //Show it without activation
            ShowWindow( this.Handle, SW_SHOWNA );

            //Mark overlap form as top most
            SetWindowPos( this.Handle, HWND_TOPMOST, 0, 0, 0, 0, ( SWP_NOMOVE | SWP_NOSIZE | SWP_NOACTIVATE ) );

            //Fix for windows problem; the owner of the HWND_TOPMOST window 
            //loses its capacity of receiving events, so we need to set it as topmost again!
            SetWindowPos( this.Owner.Handle, this.Handle.ToInt32(), 0, 0, 0, 0, ( SWP_NOMOVE | SWP_NOSIZE | SWP_NOACTIVATE ) );
          }
          else
          {
            //The window is invisible and should be shown
            ShowWindow( this.Handle, SW_SHOWNA );
          }
          // Further requests to show an already shown form are ignored until it is hidden again.
          m_visible = true;
        }
      }
      else
      {
        // Hiding uses the normal Windows Forms path, so the Visible property and events update as
        // usual.
        base.SetVisibleCore( value );

        m_visible = value;
        // After hiding, the topmost owner is made topmost again, since it was placed behind the
        // pop-up when the pop-up was shown.
        if( m_ownerTopMost )
        {
          SetWindowPos( this.Owner.Handle, HWND_TOPMOST, 0, 0, 0, 0, ( SWP_NOMOVE | SWP_NOSIZE | SWP_NOACTIVATE ) );
        }
      }
    }

    protected override void WndProc( ref Message message )
    {
      if( message.Msg == 33/*WM_MOUSEACTIVATE*/ )
      {
        /*MA_NOACTIVATE*/
        message.Result = ( IntPtr )( 3 );
        // Returning without calling the base handler keeps the no-activate result, so clicking the
        // pop-up doesn't take focus from the owner.
        return;
      }
      base.WndProc( ref message );
    }

    protected override CreateParams CreateParams
    {
      get
      {
        CreateParams param = base.CreateParams;
        param.ExStyle |= 0x0008;//WS_EX_TOPMOST;
        param.ExStyle |= 0x00000080;//WS_EX_TOOLWINDOW;
        // The window is created at the form's current size.
        param.Width = this.Width;
        param.Height = this.Height;
        return param;
      }
    }
  }

  
  /// <summary>
  /// Abstract drop-down window that hosts the SubSmartControl created by its parent item. It sizes
  /// itself to that control, sits below an anchor rectangle unless a SettingLocation handler moves
  /// it, can show shadows, and closes when its owner, the MDI parent or the application
  /// deactivates.
  /// </summary>
  [DesignerCategory( "" )]
  public abstract class DropDownForm : OverlapForm
  {
    protected DropDownForm( Form owner, SmartItem parentItem )
      : base( owner )
    {
      if( parentItem == null )
        throw new ArgumentNullException( "parentItem" );

      this.Name = "DropDownForm";

      // The item supplies the hosted control; a null result is rejected with a SmartUIException.
      m_smartControl = parentItem.CreateSubSmartControl();
      if( m_smartControl == null )
        throw new SmartUIException( "The CreateSubSmartControl method of an item with a DropDownAttribute must not return null." );

      // Set before the Resize handler is attached, so any resize while the form is being built
      // repositions it without raising SettingLocation.
      m_constructing = true;
      m_smartControl.Resize += new EventHandler( this.SmartControl_Resize );

      // The drop-down uses the design mode of the root control, so shadows are skipped in design
      // mode.
      m_smartControl.SetSmartDesignMode( parentItem.RootSmartControl.SmartDesignMode );

      this.Controls.Add( m_smartControl );
      m_smartControl.Visible = true;

      if( owner != null )
      {
        m_owner = owner;
        // Losing activation on the owner closes the drop-down; for an MDI child, activating
        // another MDI child does the same.
        owner.Deactivate += new EventHandler( this.ParentForm_Deactivate );
        if( owner.IsMdiChild )
        {
          m_parentMdiForm = owner.ParentForm;
          if( m_parentMdiForm != null )
          {
            m_parentMdiForm.MdiChildActivate += new EventHandler( this.ParentForm_Deactivate );
          }
        }
      }

      m_parentItem = parentItem;

      this.AccessibleName = parentItem.Text;

      // From here on, resizes and anchor changes raise SettingLocation.
      m_constructing = false;
    }

    #region SettingLocation Event

    public event SettingLocationEventHandler SettingLocation;

    [Browsable( false )]
    public SmartItem ParentItem
    {
      get
      {
        return m_parentItem;
      }
    }

    #endregion


    #region Shadowed Property

    [DefaultValue( false )]
    public bool Shadowed
    {
      get
      {
        return m_shadowed;
      }
      set
      {
        // The ShadowedChanged event is raised only when the value actually changes.
        if( value != m_shadowed )
        {
          m_shadowed = value;
          this.OnShadowedChanged( EventArgs.Empty );
        }
      }
    }

    [Category( "Property Changed" )]
    [Description( "Raised when the value of the Shadowed property is changed." )]
    public event EventHandler ShadowedChanged;

    protected virtual void OnShadowedChanged( EventArgs e )
    {
      if( this.ShadowedChanged != null )
        this.ShadowedChanged( this, e );
    }

    #endregion

    #region ShadowedParentItem Property

    [DefaultValue( false )]
    public bool ShadowedParentItem
    {
      get
      {
        return m_shadowedParentItem;
      }
      set
      {
        if( value != m_shadowedParentItem )
        {
          m_shadowedParentItem = value;
          this.OnShadowedParentItemChanged( EventArgs.Empty );
        }
      }
    }


    [Category( "Property Changed" )]
    [Description( "Raised when the value of the ShadowedParentItem property is changed." )]
    public event EventHandler ShadowedParentItemChanged;

    protected virtual void OnShadowedParentItemChanged( EventArgs e )
    {
      if( this.ShadowedParentItemChanged != null )
        this.ShadowedParentItemChanged( this, e );
    }

    #endregion

    protected override System.Windows.Forms.AccessibleObject CreateAccessibilityInstance()
    {
      return new DropDownFormAccessibleObject( this, m_parentItem );
    }


    protected bool SmartDesignMode
    {
      get
      {
        return m_smartControl.SmartDesignMode;
      }
    }

    protected internal SmartControl SmartControl
    {
      get
      {
        return m_smartControl;
      }
    }

    protected override void WndProc( ref Message message )
    {
      // A WM_ACTIVATEAPP message with a zero wParam means the application is losing activation, so
      // the drop-down closes; the message is still passed to the base handler.
      if( ( message.Msg == 0x001C /*WM_ACTIVATEAPP*/ ) && ( ( int )message.WParam == 0 ) )
      {
        this.Close();
      }
      base.WndProc( ref message );
    }

    private SmartControl m_smartControl;

    private SmartItem m_parentItem;

    private bool m_shadowed = false;
    private bool m_shadowedParentItem = false;
    private Form m_owner = null;
    private Form m_parentMdiForm = null;

    /// <summary>
    /// True only during the constructor; InvokeSetFormLocation checks it to hold back the
    /// SettingLocation event.
    /// </summary>
    private bool m_constructing;


    internal System.Drawing.Rectangle AnchorRectangle
    {
      get
      {
        return m_anchorRectangle;
      }
      set
      {
        // Assigning the same rectangle, or any rectangle after LockBounds, leaves the anchor
        // unchanged and doesn't reposition the form.
        if( m_anchorRectangle.Equals( value ) == false && ( m_lockBounds == false ) )
        {
          m_anchorRectangle = value;
          this.InvokeSetFormLocation();
        }
      }
    }

    /// <summary>
    /// Freezes the anchor rectangle; nothing in this class clears the lock again.
    /// </summary>
    internal void LockBounds()
    {
      m_lockBounds = true;
    }

    protected virtual void OnSettingLocation( SettingLocationEventArgs e )
    {
      if( this.SettingLocation != null )
        this.SettingLocation( this, e );
    }

    private void ParentForm_Deactivate( object sender, System.EventArgs e )
    {
      this.Close();
    }

    private void SmartControl_Resize( object sender, EventArgs e )
    {
      // Keeps the form the same size as its hosted control, then repositions it, since the
      // placement may depend on the size.
      base.Size = m_smartControl.Size;
      this.InvokeSetFormLocation();
    }

    private Rectangle m_anchorRectangle = Rectangle.Empty;
    private bool m_lockBounds = false;

    internal void InvokeSetFormLocation()
    {
      // After the drop-down is closed the control is null, and the size reported to handlers is
      // empty.
      System.Drawing.Size formSize = m_smartControl == null ? System.Drawing.Size.Empty : m_smartControl.Size;

      SettingLocationEventArgs e = new SettingLocationEventArgs( m_anchorRectangle, formSize, System.Drawing.Point.Empty );

      // The default position is the anchor's lower-left corner. For example, an anchor at (100,
      // 50) with size 80×20 gives (100, 70). SettingLocation handlers can replace this position
      // before it is applied.
      e.Location = new Point( m_anchorRectangle.Left, m_anchorRectangle.Bottom );

      if( !m_constructing )
      {
        this.OnSettingLocation( e );
      }
      this.Location = e.Location;
    }

    private void CloseDropDown()
    {
      if( m_shadow != null )
      {
        // Each field is cleared before the object it held is released, so a second call skips work
        // that is already done.
        Shadow shadow = m_shadow;
        m_shadow = null;
        shadow.Close();
      }

      if( m_smartControl != null )
      {
        SmartControl smartControl = m_smartControl;
        m_smartControl = null;

        // Detaches every handler attached in the constructor, so the control, the owner and the
        // MDI parent no longer hold references to this form.
        smartControl.Resize -= new EventHandler( this.SmartControl_Resize );

        if( m_owner != null )
        {
          m_owner.Deactivate -= new EventHandler( this.ParentForm_Deactivate );
        }
        if( m_parentMdiForm != null )
        {
          m_parentMdiForm.MdiChildActivate -= new EventHandler( this.ParentForm_Deactivate );
        }

        // Disconnects the item collection from the control that is being discarded.
        smartControl.Items.SmartControl = null;

        SmartItem parentItem = smartControl.ParentItem;
        // The containing collection's dropped-down item is cleared only when the parent item still
        // has a sub-control and a containing collection.
        if( ( parentItem != null ) && ( parentItem.SubSmartControl != null ) && ( parentItem.ContainingCollection != null ) )
        {
          parentItem.ContainingCollection.DroppedDownItem = null;
        }
      }
    }

    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        // The drop-down is torn down only on explicit disposal, not during finalization.
        this.CloseDropDown();
      }

      base.Dispose( disposing );
    }

    Shadow m_shadow = null;

    protected internal virtual void DroppingDown()
    {
      //Create dynamic shadow's form
      if( m_shadowed == true && ( this.SmartDesignMode == false ) )
      {
        // A shadow is created only when Shadowed is on and the control is not in design mode. The
        // parent item also gets a shadow when ShadowedParentItem is set.
        m_shadow = new Shadow( this, ( m_shadowedParentItem == true ) ? m_parentItem : null );
      }

      //Size the form to the SmartControl size
      if( this.Size != m_smartControl.Size )
      {
        // Matches the form to the control before it is shown, in case the control was resized
        // while no Resize handler applied the change.
        this.Size = m_smartControl.Size;
      }
    }
  }

  #region SettingLocationEventArgs Class

  
  public class SettingLocationEventArgs : EventArgs
  {
    
    public System.Drawing.Point Location
    {
      get
      {
        return m_location;
      }
      set
      {
        m_location = value;
      }
    }

    
    public System.Drawing.Size Size
    {
      get
      {
        return m_formSize;
      }
    }

    
    public System.Drawing.Rectangle AnchorRectangle
    {
      get
      {
        return m_anchorRectangle;
      }
    }


    private Point m_location = System.Drawing.Point.Empty;
    private Rectangle m_anchorRectangle = Rectangle.Empty;
    private Size m_formSize = Size.Empty;

    internal SettingLocationEventArgs( Rectangle anchorRectangle, Size size, Point initialLocation )
    {
      m_location = initialLocation;
      m_formSize = size;
      m_anchorRectangle = anchorRectangle;
    }
  }

  #endregion

  
  /// <summary>
  /// Manages shadow windows for a form: a pair rebuilt from the form's bounds on every move or
  /// resize, and an optional one for a parent item. All of them follow the form's visibility and
  /// are closed when the form closes.
  /// </summary>
  internal class Shadow
  {
    private Form m_form = null;
    /// <summary>
    /// Re-entrancy state for Form_BoundsChanged: 0 means idle, 1 means an update is running, and 2
    /// means another update was requested during the current one.
    /// </summary>
    private int m_formBoundsChangedCount = 0;

    private ShadowForm m_horizontalShadow = null;
    private ShadowForm m_verticalShadow = null;
    private ShadowForm m_parentItemShadow = null;

    public Shadow( Form associatedForm, SmartItem shadowParentItem )
    {
      if( associatedForm == null )
        throw new ArgumentNullException( "associatedForm" );

      m_form = associatedForm;

      // Every subscription here is removed in Close.
      m_form.Resize += new EventHandler( this.Form_BoundsChanged );
      m_form.Move += new EventHandler( this.Form_BoundsChanged );
      m_form.Closed += new EventHandler( this.Form_Closed );
      m_form.VisibleChanged += new EventHandler( this.Form_VisibleChanged );

      if( shadowParentItem != null )
      {
        // The parent item's shadow is placed once, from the item's display rectangle converted to
        // screen coordinates, and is not rebuilt when the form moves.
        m_parentItemShadow = new ShadowForm( null, true, shadowParentItem.ParentSmartControl.RectangleToScreen( shadowParentItem.DisplayRectangle ) );
      }

      // Builds the first pair of shadows right away instead of waiting for the first move or
      // resize.
      this.Form_BoundsChanged( m_form, EventArgs.Empty );
    }

    private void Form_BoundsChanged( object sender, EventArgs e )
    {
      //Update Shadow Forms
      //
      //Having events in the ShadowForm fire when they are resized or
      //moved within this handler cause another Form_BoundsChanged event
      //to occur, which is recursed prior to the first call returning.
      //This recursion causes some undesired effects such as no shadows
      //rendreded and access violation trying to acess a none existing, in
      //the inermediate processing, shadow.

      if( m_formBoundsChangedCount != 0 )
      {
        //Cause the bounds to be reprocess after to original call has returned
        m_formBoundsChangedCount = 2;

        // Example: the outer call sets the counter to 1, and a nested call raised while shadows
        // are created sets it to 2 and returns. The outer loop then decrements to 1, rebuilds once
        // more with the latest bounds, and decrements to 0.
        return;
      }

      m_formBoundsChangedCount = 1;

      do
      {
        //Close shadows
        if( m_horizontalShadow != null )
        {
          m_horizontalShadow.Close();
          m_horizontalShadow = null;
        }

        if( m_verticalShadow != null )
        {
          m_verticalShadow.Close();
          m_verticalShadow = null;
        }

        Rectangle formBounds = m_form.Bounds;

        // Forms 6 pixels or smaller in either dimension get no side shadows; the old ones stay
        // closed.
        if( ( formBounds.Width > 6 ) &&
          ( formBounds.Height > 6 ) )
        {
          //Reopen shadows
          m_horizontalShadow = new ShadowForm( null, false, formBounds );
          m_verticalShadow = new ShadowForm( null, true, formBounds );

          //Set initial visiblity state
          this.Form_VisibleChanged( sender, e );
        }

        // Leaves the loop unless a nested call raised the counter to 2 during this pass.
        m_formBoundsChangedCount--;
      }
      while( m_formBoundsChangedCount != 0 );
    }

    /// <summary>
    /// Closing the form closes its shadows and detaches this object from it.
    /// </summary>
    private void Form_Closed( object sender, EventArgs e )
    {
      this.Close();
    }

    private void Form_VisibleChanged( object sender, EventArgs e )
    {
      // Guards against an event that arrives after Close has released the form.
      if( m_form == null )
        return;

      if( m_horizontalShadow != null )
        m_horizontalShadow.Visible = m_form.Visible;

      if( m_verticalShadow != null )
        m_verticalShadow.Visible = m_form.Visible;

      if( m_parentItemShadow != null )
        m_parentItemShadow.Visible = m_form.Visible;
    }

    /// <summary>
    /// Closes all shadow windows, removes the form subscriptions, and drops the form reference.
    /// Later calls find everything null and do nothing.
    /// </summary>
    public void Close()
    {
      //Close shadows
      if( m_horizontalShadow != null )
      {
        m_horizontalShadow.Close();
        m_horizontalShadow = null;
      }

      if( m_verticalShadow != null )
      {
        m_verticalShadow.Close();
        m_verticalShadow = null;
      }

      if( m_parentItemShadow != null )
      {
        m_parentItemShadow.Close();
        m_parentItemShadow = null;
      }

      if( m_form != null )
      {
        m_form.Resize -= new EventHandler( this.Form_BoundsChanged );
        m_form.Move -= new EventHandler( this.Form_BoundsChanged );
        m_form.Closed -= new EventHandler( this.Form_Closed );
        m_form.VisibleChanged -= new EventHandler( this.Form_VisibleChanged );
      }

      m_form = null;
    }
  }

  
}
