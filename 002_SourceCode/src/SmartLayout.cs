using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Xceed.SmartUI
{
  /// <summary>
  /// SmartLayout represents an abstract class.
  /// 
  /// Derive from this class to provide a custom algorithm for positioning SmartItems
  /// in your Smart Collection.
  /// 
  /// SmartCollection will call your Layout function upon a resize, and when items are
  /// inserted or deleted.  You may also provide a handler for the LayoutComplete event,
  /// which will invoked when Layout has completed.
  /// </summary>
  public abstract partial class SmartLayout
  {
    private const int m_minWidth = 12;
    private const int m_minHeight = 12;

    /// <summary>
    /// Default Constructor.
    /// Adds the license information.
    /// </summary>
    protected SmartLayout()
    {
      // Check for license information
      Licenser.CheckLicense( this, typeof( SmartLayout ) );
    }

    /// <summary>
    /// The Layout function is called by the SmartItemCollection when refreshing the contents of the SmartItemCollection is required.
    /// This function must be overriden by the SmartLayout sub-class to provide the Layout functionality needed by the newly implemented SmartLayout. 
    /// Example : The default SmartLayout arranges the SmartItems  contained in the SmartItemCollection, while a TileLayout may arrange SmartItems side-by-side in Tiles.
    /// </summary>
    protected abstract void Layout();

#region LayoutComplete event

    [Category( "Action" ), Description( "Raised when a Layout operation has completed." ) ]
    public event EventHandler LayoutComplete;
    protected virtual void OnLayoutComplete( EventArgs e )
    {
      if( LayoutComplete != null )
        LayoutComplete( this, e );
    }

#endregion

    /// <summary>
    /// Used by ScrollBars to refresh their items
    /// </summary>
    public void Refresh()
    {
			InvokeLayout();
    }

    /// <summary>
    /// This property provides the SmartItemCollection object that is associated with a SmartLayout object.  
    /// It is provided for use in SmartItemCollectionEditor where you cannot set a value through the normal Property API.
    /// There are typically enough set functions to Layout to get the appropriate Layout functions which is also true of setting SmartItems.
    /// SmartItems can be set by using the Add, Remove, or RemoveAt function on the SmartItemCollection.
    /// 
    /// This property is protected so as to not expose these internals to the end-user.  Internal classes may use this
    /// through the Layout contained in the SmartItemCollection and referenced via the SmartControl's Items collection.
    /// </summary>
    protected SmartItemCollection SmartItems
    {
      get
      {
        return m_smartItems;
      }
    }

    protected SmartControl SmartControl
    {
      get
      {
        if( m_smartItems != null )
          return m_smartItems.SmartControl;
        else
          return null;
      }
    }


    protected SmartItemList VisibleSmartItems
    {
      get
      {
        return new SmartItemList( m_smartItems, SmartItemList.EnumeratorType.VisibleSmartItems );
      }
    }

    protected ArrayList InternalSmartItems
    {
      get
      {
        return m_smartItems.InternalSmartItems;
      }
    }

    /// <summary>
    /// This property indicates to Layout if AutoHeight support should be enabled.
    /// AutoHeight is supported by SmartLayout implementations where this member is overriden and
    /// where the Layout function handles this Boolean appropriately.
    /// </summary>
    protected virtual bool AutoHeight
    {
      get 
      {
        return false;
      }
    }

    /// <summary>
    /// This property indicates to Layout if AutoWidth support should be enabled.
    /// AutoWidth is supported by SmartLayout implementations where this member is overriden and
    /// where the Layout function handles this Boolean appropriately.
    /// </summary>
    protected virtual bool AutoWidth
    {
      get 
      {
        return false;
      }
    }

    /// <summary>
    /// Reading this has a side effect. When it returns true it sets MustLayout, so the skipped
    /// layout can be replayed later.
    /// </summary>
    private bool UpdateIsLocked
    {
      get
      {
        if( m_smartItems == null )
          return false;

        SmartControl smartControl = m_smartItems.SmartControl;
        if( smartControl == null || ! smartControl.IsUpdateSuspended )
          return false;

        m_smartItems.MustLayout = true;
        return true;
      }
    }

    private void BeforeLayout()
    {
      // The MaxIdealSize cache is dropped on every pass, nested ones included.
      m_maxIdealSize = Size.Empty;

      m_layoutLevel++;
      //Check if it the main layout
      if( m_layoutLevel == 1 && m_smartItems != null )
      {
        //Check if the control don't suspend the paint
        SmartControl sControl = m_smartItems.SmartControl;
        // While updates are suspended no snapshot is taken. The Set calls are ignored, and
        // AfterLayout discards the pass.
        if( sControl != null && sControl.IsUpdateSuspended )
        {
          m_smartItems.MustLayout = true;
          m_dontRunAfterLayout = true;
          
          return;
        }
        else if( sControl == null )
        {
          return;
        }

        ArrayList internalItems = m_smartItems.InternalSmartItems;

        // The array is sized to the longer of the two lists because an index can refer to either
        // one.
        m_itemsRectangle = new Rectangle[System.Math.Max( m_smartItems.Count, internalItems.Count )];

        SmartItem parentItem = m_smartItems.ParentItem;
        // The previous required size is needed only when there is a parent to notify.
        if( parentItem != null )
          m_previousSize = m_smartItems.GetRequiredSize();

        for( int i = 0; i < m_smartItems.Count; i++ )
        {
          if( m_smartItems[i] != null )
            m_itemsRectangle[i] = m_smartItems[i].InternalRectangleForStorage;
        }

        // Internal items are copied second, so they overwrite regular items at the same index.
        for( int i = 0; i < internalItems.Count; i++ )
        {
          if( internalItems[i] != null )
            m_itemsRectangle[i] = ((SmartItem)internalItems[i]).InternalRectangleForStorage;
        }

        // Reset so that a Layout that never calls SetSizeForDrawingSmartItems gets the computed
        // extent.
        m_sizeForDrawingSmartItems = Size.Empty;
      }
    }

    protected Size ContainerSize
    {
      get
      {
        return m_containerSize;
      }
    }

    /// <summary>
    /// The item gets its IdealSize. Like the other setters, this only writes the snapshot; nothing
    /// reaches the item until AfterLayout.
    /// </summary>
    protected void SetSmartItemLocation( SmartItem item, Point location )
    {
      if( item != null )
        SetItemBoundsByIndex( item.Index, new Rectangle( location, item.IdealSize ) );
    }

    protected void SetSmartItemBounds( SmartItem item, Rectangle bounds )
    {
      if( item != null )
        SetItemBoundsByIndex( item.Index, bounds );
    }

    protected void SetSizeForDrawingSmartItems( Size size )
    {
      m_sizeForDrawingSmartItems = size;
    }

    protected void SetSmartItemsBounds( SmartItem item, Rectangle bounds )
    {
      // Unlike item rectangles, collection bounds are written at once rather than buffered.
      if( item != null )
        item.Items.Bounds = bounds;
    }

    private void SetItemBoundsByIndex( int index, Rectangle bounds )
    {
      // Calls made outside a layout pass, or with an index outside the snapshot, are silently
      // ignored.
      if( m_itemsRectangle == null ||
        index < 0 ||
        index >= m_itemsRectangle.Length )
      {
        return;
      }

      Rectangle tempRectangle = m_itemsRectangle[index];
      
      if( tempRectangle != bounds )
      {
        m_itemsRectangle[index] = bounds;
      }
    }

    internal void SetSmartItems( SmartItemCollection items )
    {
      m_smartItems = items;
    }

    internal void AddSmartItem( SmartItem item )
    {
      InvokeLayout();
    }

    internal void ClearAll()
    {
      if( UpdateIsLocked )
        return;

      // No Layout call is made here, so the stored rectangles stay as they are. The pass still
      // refreshes the drawing size and scroll bars and raises LayoutComplete.
      BeforeLayout();
      m_sizeNeededForDrawingSmartItems = Size.Empty;
      this.AfterLayout();
    }

    internal void SmartItemResized( SmartItem item )
    {
      InvokeLayout();
    }

    internal void Resize( Size newSize )
    {
      bool widthHasChanged;
      widthHasChanged = ( ! ( m_containerSize.Width == newSize.Width ) );

      bool heightHasChanged = ( ! (m_containerSize.Height == newSize.Height));

      // The new size is stored before the lock check, so a deferred layout sees it later.
      m_containerSize = newSize;

      if( UpdateIsLocked )
        return;

      if( widthHasChanged || heightHasChanged )
        OnResize();
    }

    internal void SmartItemRemoving( SmartItem item )
    {
      if( UpdateIsLocked )
        return;

      BeforeLayout();
      this.AfterLayout();
    }

    internal void SmartItemRemoved()
    {
      this.InvokeLayout();
    }

    internal void SmartItemsSizeNeededChange()
    {
			InvokeLayout();
    }
    
    internal void HideSmartItem( SmartItem item )
    {
      this.InvokeLayout();
    }

    internal void ShowSmartItem( SmartItem item )
    {
      this.InvokeLayout();
    }

    internal void InvokeLayout()
    {
      if( UpdateIsLocked )
        return;

      SmartControl control = this.SmartControl;
      if( control != null )
        control.SuspendPaintUpdate();

      this.BeforeLayout();

      // The finally block always balances BeforeLayout. If Layout throws, the level still drops
      // and painting resumes. Otherwise no later layout would ever commit.
      try
      {
        this.Layout();        
      }
      finally
      {
        this.AfterLayout();

        if( control != null )
          control.ResumePaintUpdate();
      }
    }

    /// <summary>
    /// This returns the first item in collection order whose bottom lies below the point, not the
    /// nearest one.
    /// </summary>
    internal SmartItem TopSmartItem( Point point )
    {
      foreach( SmartItem item in m_smartItems )
      {
        if( item.Bounds.Bottom > point.Y )
          return item;
      }

      return null;
    }

    internal SmartItem GetSmartItemAtPoint( Point point )
    {
      // Points outside the needed drawing size return null without scanning.
      if( point.X > m_sizeNeededForDrawingSmartItems.Width || point.Y > m_sizeNeededForDrawingSmartItems.Height ||
          point.X < 0 || point.Y < 0 )
        return null;

      // First find if the point is a SmartItem
      SmartItem item = GetSmartItemAtPoint( new SmartItemList( m_smartItems, SmartItemList.EnumeratorType.VisibleSmartItems ), point );

      // If we did not find a SmartItem, then we proceed to the items
      if( item == null && m_smartItems.InternalSmartItems != null )
        item = GetSmartItemAtPoint( m_smartItems.InternalSmartItems, point );

      return item;
    }

    private SmartItem GetSmartItemAtPoint( IEnumerable visibleSmartItems, Point point )
    {
      foreach( SmartItem smartItem in visibleSmartItems )
      {
        if( smartItem != null )
        {
          // Is the point a SmartItem ?
          if( smartItem.Bounds.Contains( point ) )
          {
            // Containing the point is not enough: some section must be hit, unless the item is a
            // click-here item or selected at design time.
            if( smartItem.ClickHereItem || smartItem.DesignTimeSelected || ( smartItem.HitTest( point - (Size)smartItem.Bounds.Location ) != SmartItemSection.None ) )
              return smartItem;
          }

          // Do we have SmartItems ?
          if( smartItem.Items.Count > 0 )
          {
            if( ( smartItem.Items.Bounds.IsEmpty == false ) && ( smartItem.Items.Bounds.Contains( point ) ) )
            {
              // Children shown in a dropdown form are not hit here. The point is translated into
              // the child collection's coordinates.
              if( smartItem.DropDownFormType == null )
              {
                // Ok the point may be in some of the child item
                SmartItem child = smartItem.Items.GetSmartItemAtPoint( new Point( point.X - smartItem.Items.Bounds.X, point.Y - smartItem.Items.Bounds.Y ) );
                if( child != null )
                  return child;
              }
            }
          }
        }
      }

      return null;
    }

    internal Size SizeNeededForDrawingSmartItems
    {
      get
      {
        return m_sizeNeededForDrawingSmartItems;
      }
    }

    protected Size MaxIdealSize
    {
      get
      {
        // An empty cache is recomputed on each read, so with no visible sized items the loop runs
        // every time.
        if( m_maxIdealSize.IsEmpty )
        {
          Size tempSize;
          foreach( SmartItem item in m_smartItems )
          {
            if( item != null && item.IsVisible )
            {
              tempSize = item.IdealSize;
              m_maxIdealSize.Height = System.Math.Max( m_maxIdealSize.Height, tempSize.Height );
              m_maxIdealSize.Width = System.Math.Max( m_maxIdealSize.Width, tempSize.Width );
            }
          }
        }
        return m_maxIdealSize;
      }
    }

    internal Rectangle GetBoundsForSmartItem( int index )
    {
      // Empty is returned only when neither list holds a non-null item at this index.
      if( index >= m_smartItems.Count || m_smartItems[index] == null )
        if( index >= m_smartItems.InternalSmartItems.Count || m_smartItems.InternalSmartItems[index] == null )
          return Rectangle.Empty;

      return index < m_smartItems.Count && m_smartItems[index] != null ? m_smartItems[index].InternalRectangleForStorage
        : ((SmartItem)m_smartItems.InternalSmartItems[index]).InternalRectangleForStorage;
    }

    protected int LayoutVerticalSubItems( SmartItem item, int topOffset, int leftMargin, int rightMargin )
    {
      // Items with a dropdown take no vertical room, since their children are shown elsewhere.
      if( item.Items == null
        || item.Items.Layout == null
        || item.HasDropDown == true )
        return 0;

      //Check if we have a sub items
      IExpandable childExpandable = item as IExpandable;

      // Items that are not IExpandable always show their children.
      if( childExpandable == null || childExpandable.Expanded )
      {
        // The child layout runs first so that GetRequiredSize reflects it.
        item.Items.Layout.Refresh();

        Size realSize = item.Items.GetRequiredSize();

        //Check if we need to make the sub items full lenght
        if( this.SmartItems.HorizontalScrollBarVisibility == ScrollBarVisibility.Never )
          realSize.Width = this.ContainerSize.Width - leftMargin - rightMargin;
        else if( realSize.Width < this.ContainerSize.Width - leftMargin - rightMargin )
          realSize.Width = this.ContainerSize.Width - leftMargin - rightMargin;

        //Set the results
        SetSmartItemsBounds( item, new Rectangle( leftMargin, topOffset, realSize.Width, realSize.Height ) );

        return realSize.Height;
      }
      else
      {
        // A collapsed item keeps its position and width at zero height, so its children take no
        // room.
        SetSmartItemsBounds( item, new Rectangle( leftMargin, topOffset, this.ContainerSize.Width - leftMargin - rightMargin, 0 ) );

        return 0;
      }
    }

    private SmartItemCollection m_smartItems = null;

    private Size m_sizeNeededForDrawingSmartItems = Size.Empty;
    private Size m_sizeForDrawingSmartItems = Size.Empty;
    private Size m_containerSize = Size.Empty;
    private Size m_previousSize = Size.Empty;
    private Size m_maxIdealSize = Size.Empty;
    private Rectangle[] m_itemsRectangle = null;

    private int m_layoutLevel = 0;
    private bool m_dontRunAfterLayout = false;

    private void OnResize()
    {
      InvokeLayout();
    }
  }
}
