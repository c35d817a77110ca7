/*
 * Defines the abstract base for every item hosted in a SmartControl. Each item keeps its own
 * appearance state: text, images, fonts, colors, visibility, enabled flag and key. Setters follow
 * one pattern: store the value, re-measure the ideal size if layout may change, invalidate the
 * item's screen area, then raise the matching Changed event. An item is attached through
 * SetItemsCollection, and its parent item, parent control, root control, bounds and inherited
 * settings are all found by walking that containing collection. Rarely used values live in a
 * lazily created hashtable keyed by static objects. Derived classes supply measuring and painting
 * through CalculateSize and PaintForeground, and may add a virtual control, a default layout or a
 * drop-down form.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Reflection;

using Xceed.SmartUI.Geometry;
using Xceed.SmartUI.Attributes;
using Xceed.SmartUI.VirtualControls;

namespace Xceed.SmartUI
{
  /// <summary>
  /// Abstract component for one entry in a SmartItemCollection. It owns a child Items collection,
  /// so items nest into trees, and it reaches its SmartControl only through the collection that
  /// contains it.
  /// </summary>
  [DefaultEvent( "Click" )]
  [DefaultProperty( "Text" )]
  [Designer( "Xceed.SmartUI.Design.SmartItemDesigner, Xceed.SmartUI.Design, Version=3.3.5471.0, Culture=neutral, PublicKeyToken=ba83ff368b7563c6", typeof( System.ComponentModel.Design.IDesigner ) )]
  [DesignTimeVisible( false ), ToolboxItem( false ), DesignerCategory( "" ), System.ComponentModel.Description( "Represents any SmartItem and exposes properties and methods that allow their manipulation." )]
  [TypeConverter( "Xceed.SmartUI.Design.SmartItemTypeConverter, Xceed.SmartUI.Design, Version=3.3.5471.0, Culture=neutral, PublicKeyToken=ba83ff368b7563c6" )]
  public abstract class SmartItem : Component
  {
    /// <summary>
    /// Uses the overridable DefaultText when a derived type supplies one; otherwise m_text keeps
    /// its empty-string initializer.
    /// </summary>
    protected SmartItem()
    {
      if( this.DefaultText != null )
        m_text = this.DefaultText;

      // DoInitialize calls virtual members such as CreateVirtualControl and CreateDefaultLayout,
      // so derived overrides run before the derived constructor body and must not rely on fields
      // set there.
      this.DoInitialize();
    }

    protected SmartItem( string text )
      : base()
    {
      // A null text is kept as is here; the Text getter later turns it into an empty string.
      m_text = text;
      this.DoInitialize();
    }

    protected SmartItem( string text, int imageIndex )
      : base()
    {
      // Raw fields are assigned instead of going through the setters, so no Changed events fire
      // and no size is measured during construction.
      m_imageIndex = imageIndex;
      m_text = text;
      this.DoInitialize();
    }

    protected SmartItem( int imageIndex )
    {
      if( this.DefaultText != null )
        m_text = this.DefaultText;

      // The image index is stored directly, without the -1 lower-bound check that the ImageIndex
      // setter performs.
      m_imageIndex = imageIndex;
      this.DoInitialize();
    }

    /// <summary>
    /// Rectangle of the item relative to its containing collection, as computed by that
    /// collection's layout. It is Rectangle.Empty when the item is detached, has no layout, or has
    /// an index outside the range checked below.
    /// </summary>
    [Browsable( false )]
    public Rectangle Bounds
    {
      get
      {
        if( m_containingCollection != null )
        {
          if( m_containingCollection.Layout != null )
          {
            // The index must fall below the larger of the collection's public Count and its
            // internal list count. For example, m_index 3 with Count 2 and an internal count of 4
            // still asks the layout for bounds.
            if( ( m_index >= 0 ) && ( m_index < Math.Max( m_containingCollection.Count, m_containingCollection.InternalSmartItems.Count ) ) )
            {
              return m_containingCollection.Layout.GetBoundsForSmartItem( m_index );
            }
          }
        }

        return Rectangle.Empty;
      }
    }

    [Browsable( true )]
    [Category( "Property Changed" )]
    [System.ComponentModel.Description( "Raised when the value of the Bounds property is changed." )]
    public event EventHandler BoundsChanged;

    /// <summary>
    /// Standard raise pattern: handlers are invoked only when at least one is attached.
    /// </summary>
    protected virtual void OnBoundsChanged( EventArgs e )
    {
      if( this.BoundsChanged != null )
      {
        this.BoundsChanged( this, e );
      }
    }

    /// <summary>
    /// Called when the layout moves or resizes this item. The BoundsChanged event always fires; the
    /// repaint and the virtual control notification happen only for items that host a virtual
    /// control.
    /// </summary>
    internal void InvokeBoundsChanged()
    {
      this.OnBoundsChanged( EventArgs.Empty );

      if( m_virtualControl != null )
      {
        // Invalidates using the new DisplayRectangle, then has the parent control process the
        // accumulated invalid region before the virtual control is told to move.
        this.Invalidate();

        SmartControl parent = this.ParentSmartControl;

        if( parent != null )
          parent.UpdateInvalidatedRegion();

        m_virtualControl.OnSmartItemBoundsChanged( new SmartItemEventArgs( this ) );
      }
    }

    [Browsable( true )]
    [Category( "Property Changed" )]
    [System.ComponentModel.Description( "Raised when the value of the Cursor property is changed." )]
    public event EventHandler CursorChanged;

    /// <summary>
    /// Key into the m_properties bag. Each such key is a distinct object instance, so different
    /// properties can never collide.
    /// </summary>
    static private readonly object CursorPropertyKey = new object();

    [Browsable( true )]
    [Category( "Appearance" )]
    [System.ComponentModel.Description( "The cursor that is displayed when the mouse pointer is over the SmartItem." )]
    [Localizable( false )]
    [MergableProperty( true )]
    public Cursor Cursor
    {
      get
      {
        // Lookup order: a value stored in the property bag, then DefaultCursor, then, if both are
        // null, the root SmartControl's cursor. A detached item with no stored cursor returns
        // null.
        Cursor cursor = (Cursor)this.GetPropertyValue( SmartItem.CursorPropertyKey, this.DefaultCursor );

        if( cursor == null )
        {
          SmartControl root = this.RootSmartControl;

          if( root != null )
            return root.Cursor;
        }

        return cursor;
      }

      set
      {
        // Assigning null clears the stored cursor instead of storing null, so the item falls back
        // to inheriting again.
        if( value == null )
        {
          this.ResetCursor();
          return;
        }

        // Compared against the effective cursor, which includes the inherited one. If the root
        // shows Cursors.Hand and nothing is stored, assigning Hand stores nothing and raises no
        // event.
        if( value != this.Cursor )
        {
          this.SetPropertyValue( SmartItem.CursorPropertyKey, value );
          this.OnCursorChanged( EventArgs.Empty );
        }
      }
    }

    public void ResetCursor()
    {
      // Raises CursorChanged only if a cursor was actually stored. The bag may not exist yet,
      // hence the null check.
      if( ( this.Properties != null ) && ( this.Properties.Contains( SmartItem.CursorPropertyKey ) ) )
      {
        this.Properties.Remove( SmartItem.CursorPropertyKey );
        this.OnCursorChanged( EventArgs.Empty );
      }
    }

    protected virtual void OnCursorChanged( EventArgs e )
    {
      if( this.CursorChanged != null )
      {
        this.CursorChanged( this, e );
      }
    }

    /// <summary>
    /// Base default of null means "inherit from the root SmartControl"; derived items may return a
    /// fixed cursor instead.
    /// </summary>
    protected virtual Cursor DefaultCursor
    {
      get
      {
        return null;
      }
    }

    protected internal bool ShouldSerializeCursor()
    {
      // Serializes only an explicitly stored cursor, never the inherited or default one.
      return ( this.GetPropertyValue( SmartItem.CursorPropertyKey, null ) != null );
    }

    [Browsable( true )]
    [Category( "Property Changed" )]
    [System.ComponentModel.Description( "Raised when the value of the FitHeightToLayout property is changed." )]
    public event EventHandler FitHeightToLayoutChanged;

    protected virtual void OnFitHeightToLayoutChanged( EventArgs e )
    {
      if( this.FitHeightToLayoutChanged != null )
      {
        this.FitHeightToLayoutChanged( this, e );
      }
    }

    [Browsable( true )]
    [Category( "Appearance" )]
    [System.ComponentModel.Description( "Determines if height of the item should be adjusted to the height of its layout." )]
    [Localizable( false )]
    [MergableProperty( true )]
    public bool FitHeightToLayout
    {
      get
      {
        // Backed by a plain field; DoInitialize seeds it from the overridable
        // DefaultFitHeightToLayout.
        return m_fitHeightToLayout;
      }
      set
      {
        if( m_fitHeightToLayout != value )
        {
          m_fitHeightToLayout = value;

          // The containing collection's layout is refreshed so the new sizing rule takes effect
          // right away. Detached items only store the flag.
          if( this.ContainingCollection != null )
            this.ContainingCollection.Layout.Refresh();

          this.OnFitHeightToLayoutChanged( EventArgs.Empty );

          // PropertyChanged only repaints the parent control in design mode. It does not raise a
          // public event.
          this.PropertyChanged( "FitHeightToLayout" );
        }
      }
    }

    public void ResetFitHeightToLayout()
    {
      // Resets to the overridable default, not to false, so a derived class's default survives a
      // reset.
      this.FitHeightToLayout = this.DefaultFitHeightToLayout;
    }

    protected virtual bool DefaultFitHeightToLayout
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Compared against the virtual default so that only deviations from the derived type's default
    /// are written by the designer.
    /// </summary>
    protected internal bool ShouldSerializeFitHeightToLayout()
    {
      return ( this.FitHeightToLayout != this.DefaultFitHeightToLayout );
    }

    private bool m_fitHeightToLayout = false;

    [Browsable( true )]
    [Category( "Property Changed" )]
    [System.ComponentModel.Description( "Raised when the value of the FitWidthToLayout property is changed." )]
    public event EventHandler FitWidthToLayoutChanged;

    protected virtual void OnFitWidthToLayoutChanged( EventArgs e )
    {
      if( this.FitWidthToLayoutChanged != null )
      {
        this.FitWidthToLayoutChanged( this, e );
      }
    }

    [Browsable( true )]
    [Category( "Appearance" )]
    [System.ComponentModel.Description( "Determines if width of the item should be adjusted to the width of its layout." )]
    [Localizable( false )]
    [MergableProperty( true )]
    public bool FitWidthToLayout
    {
      get
      {
        return m_fitWidthToLayout;
      }
      set
      {
        if( m_fitWidthToLayout != value )
        {
          // Same flow as FitHeightToLayout: store the flag, refresh the containing layout if
          // attached, then raise the event.
          m_fitWidthToLayout = value;

          if( this.ContainingCollection != null )
            this.ContainingCollection.Layout.Refresh();

          this.OnFitWidthToLayoutChanged( EventArgs.Empty );

          this.PropertyChanged( "FitWidthToLayout" );
        }
      }
    }

    public void ResetFitWidthToLayout()
    {
      this.FitWidthToLayout = this.DefaultFitWidthToLayout;
    }

    protected virtual bool DefaultFitWidthToLayout
    {
      get
      {
        return false;
      }
    }

    protected internal bool ShouldSerializeFitWidthToLayout()
    {
      // Compared against the overridable default rather than the literal false.
      return ( this.FitWidthToLayout != this.DefaultFitWidthToLayout );
    }

    private bool m_fitWidthToLayout = false;

    [Browsable( true )]
    [Category( "Property Changed" )]
    [System.ComponentModel.Description( "Raised when the value of the DisableImageIndex property is changed." )]
    public event EventHandler DisabledImageIndexChanged;

    [Browsable( true )]
    [Category( "Property Changed" )]
    [System.ComponentModel.Description( "Raised when the value of the DownImageIndex property is changed." )]
    public event EventHandler DownImageIndexChanged;

    [Browsable( true )]
    [Category( "Property Changed" )]
    [System.ComponentModel.Description( "Raised when the value of the OverImageIndex property is changed." )]
    public event EventHandler OverImageIndexChanged;

    [Browsable( true )]
    [Category( "Property Changed" )]
    [System.ComponentModel.Description( "Raised when the value of the ImageIndex property is changed." )]
    public event EventHandler ImageIndexChanged;

    [Browsable( true )]
    [Category( "Property Changed" )]
    [System.ComponentModel.Description( "Raised when the value of the Image property is changed." )]
    public event EventHandler ImageChanged;

    /// <summary>
    /// Raise helpers for the image-index events. Each checks for subscribers before invoking.
    /// </summary>
    protected virtual void OnDisabledImageIndexChanged( EventArgs e )
    {
      if( this.DisabledImageIndexChanged != null )
      {
        this.DisabledImageIndexChanged( this, e );
      }
    }

    protected virtual void OnDownImageIndexChanged( EventArgs e )
    {
      if( this.DownImageIndexChanged != null )
      {
        this.DownImageIndexChanged( this, e );
      }
    }

    protected virtual void OnOverImageIndexChanged( EventArgs e )
    {
      if( this.OverImageIndexChanged != null )
      {
        this.OverImageIndexChanged( this, e );
      }
    }

    protected virtual void OnImageIndexChanged( EventArgs e )
    {
      if( this.ImageIndexChanged != null )
      {
        this.ImageIndexChanged( this, e );
      }
    }

    protected virtual void OnImageChanged( EventArgs e )
    {
      if( this.ImageChanged != null )
      {
        this.ImageChanged( this, e );
      }
    }


    [Browsable( true )]
    [Category( "Appearance" )]
    [System.ComponentModel.Description( "Gets or sets the index of the image retrieved from the ImageList, displayed when the SmartItem is disabled." )]
    [DefaultValue( -1 )]
    [Localizable( true )]
    [MergableProperty( true )]
    [Editor( "Xceed.SmartUI.Design.ImageIndexDesigner, Xceed.SmartUI.Design, Version=3.3.5471.0, Culture=neutral, PublicKeyToken=ba83ff368b7563c6", typeof( System.Drawing.Design.UITypeEditor ) )]
    [TypeConverter( "Xceed.SmartUI.Design.OtherImageIndexConverter, Xceed.SmartUI.Design, Version=3.3.5471.0, Culture=neutral, PublicKeyToken=ba83ff368b7563c6" )]
    public int DisabledImageIndex
    {
      get
      {
        return m_disabledImageIndex;
      }
      set
      {
        // -1 means "no image". Anything lower is rejected, while upper bounds are not checked
        // against the ImageList here.
        if( value < -1 )
        {
          throw new ArgumentOutOfRangeException( "DisabledImageIndex", value, "The disabled image index must be greater than or equal to -1." );
        }

        if( m_disabledImageIndex != value )
        {
          m_disabledImageIndex = value;

          // Only repaints when the item is currently disabled, because that is the only state in
          // which this image is shown.
          if( this.IsEnabled == false )
            this.Invalidate();

          this.OnDisabledImageIndexChanged( EventArgs.Empty );
        }
      }
    }

    [Browsable( true )]
    [Category( "Appearance" )]
    [System.ComponentModel.Description( "The index of the image retrieved from the ImageList, displayed when the mouse button is pressed over the SmartItem." )]
    [DefaultValue( -1 )]
    [Localizable( true )]
    [MergableProperty( true )]
    [Editor( "Xceed.SmartUI.Design.ImageIndexDesigner, Xceed.SmartUI.Design, Version=3.3.5471.0, Culture=neutral, PublicKeyToken=ba83ff368b7563c6", typeof( System.Drawing.Design.UITypeEditor ) )]
    [TypeConverter( "Xceed.SmartUI.Design.OtherImageIndexConverter, Xceed.SmartUI.Design, Version=3.3.5471.0, Culture=neutral, PublicKeyToken=ba83ff368b7563c6" )]
    public int DownImageIndex
    {
      get
      {
        return m_downImageIndex;
      }
      set
      {
        if( value < -1 )
        {
          throw new ArgumentOutOfRangeException( "DownImageIndex", value, "The down image index must be greater than or equal to -1." );
        }

        if( m_downImageIndex != value )
        {
          m_downImageIndex = value;

          // Repaints only when the change could be visible: while the item is disabled or
          // currently pressed.
          if( ( this.IsEnabled == false ) || ( this.HasMouseDown == true ) )
            this.Invalidate();

          this.OnDownImageIndexChanged( EventArgs.Empty );
        }
      }
    }

    [Browsable( true )]
    [Category( "Appearance" )]
    [System.ComponentModel.Description( "The index of the image retrieved from the ImageList, displayed the mouse passes over the SmartItem." )]
    [DefaultValue( -1 )]
    [Localizable( true )]
    [MergableProperty( true )]
    [Editor( "Xceed.SmartUI.Design.ImageIndexDesigner, Xceed.SmartUI.Design, Version=3.3.5471.0, Culture=neutral, PublicKeyToken=ba83ff368b7563c6", typeof( System.Drawing.Design.UITypeEditor ) )]
    [TypeConverter( "Xceed.SmartUI.Design.OtherImageIndexConverter, Xceed.SmartUI.Design, Version=3.3.5471.0, Culture=neutral, PublicKeyToken=ba83ff368b7563c6" )]
    public int OverImageIndex
    {
      get
      {
        return m_overImageIndex;
      }
      set
      {
        if( value < -1 )
        {
          throw new ArgumentOutOfRangeException( "OverImageIndex", value, "The over image index must be greater than or equal to -1." );
        }

        if( m_overImageIndex != value )
        {
          m_overImageIndex = value;

          // Repaints only while the item is disabled or hovered.
          if( ( this.IsEnabled == false ) || ( this.HasMouseOver == true ) )
            this.Invalidate();

          this.OnOverImageIndexChanged( EventArgs.Empty );
        }
      }
    }

    /// <summary>
    /// True when a direct Image is set, or an ImageList is reachable and at least one of the
    /// normal, down or over indices is set. Derived painting uses this to decide whether to reserve
    /// image space.
    /// </summary>
    protected bool HasImage
    {
      get
      {
        return ( ( this.Image != null ) ||
          ( ( this.ImageList != null ) &&
          ( m_imageIndex != -1 || m_downImageIndex != -1 || m_overImageIndex != -1 ) ) );
      }
    }

    [Browsable( true )]
    [Category( "Appearance" )]
    [System.ComponentModel.Description( "The image associated with the SmartItem." )]
    [DefaultValue( null )]
    [Localizable( true )]
    [MergableProperty( true )]
    public Image Image
    {
      get
      {
        return m_image;
      }
      set
      {
        // A new Image always re-measures, since ImageSize prefers it over the ImageList size, and
        // then repaints.
        if( m_image != value )
        {
          m_image = value;
          this.CalculateIdealSize();
          this.Invalidate();
          this.OnImageChanged( EventArgs.Empty );
          this.PropertyChanged( "Image" );
        }
      }
    }

    [Browsable( true )]
    [Category( "Appearance" )]
    [System.ComponentModel.Description( "The index of the image retrieved from the ImageList." )]
    [DefaultValue( -1 )]
    [Localizable( true )]
    [MergableProperty( true )]
    [Editor( "Xceed.SmartUI.Design.ImageIndexDesigner, Xceed.SmartUI.Design, Version=3.3.5471.0, Culture=neutral, PublicKeyToken=ba83ff368b7563c6", typeof( System.Drawing.Design.UITypeEditor ) )]
    [TypeConverter( typeof( ImageIndexConverter ) )]
    public int ImageIndex
    {
      get
      {
        return m_imageIndex;
      }
      set
      {
        // -1 means "no image from the list". Values below -1 throw before any state changes.
        if( value < -1 )
        {
          throw new ArgumentOutOfRangeException( "ImageIndex", value, "The image index must be greater than or equal to -1." );
        }

        if( m_imageIndex != value )
        {
          // Re-measuring is needed only when the item gains or loses an image. Going from 2 to 5
          // keeps the same list image size and skips it; going from -1 to 3 or from 3 to -1
          // re-measures.
          bool imagePresenceMayChange = ( m_imageIndex < 0 || value < 0 );
          m_imageIndex = value;

          if( imagePresenceMayChange )
            this.CalculateIdealSize();

          this.Invalidate();

          this.OnImageIndexChanged( EventArgs.Empty );
          this.PropertyChanged( "ImageIndex" );
        }
      }
    }

    [Browsable( true )]
    [Category( "Appearance" )]
    [System.ComponentModel.Description( "The zero-based index of the SmartItem within its ContainingCollection." )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [Localizable( false )]
    [MergableProperty( false )]
    public int Index
    {
      // Reflects the position set by the owning collection through SetIndex, not the value last
      // assigned here.
      get
      {
        return m_index;
      }
      set
      {
        // A detached item ignores the assignment entirely; only a containing collection can move
        // it.
        if( m_containingCollection != null )
        {
          // In a sorted collection the order comes from the sort, so manual moves are refused.
          if( m_containingCollection.Sorted )
          {
            throw new System.InvalidOperationException( "An attempt was made to set the Index property of a SmartItem which is part of a sorted SmartItemCollection." );
          }

          if( value < 0 )
          {
            throw new System.ArgumentOutOfRangeException( "Index", value, "Index must be greater or equal to zero." );
          }

          // Large values are clamped to the last slot. With Count 5, assigning 9 becomes 4.
          if( value > m_containingCollection.Count )
          {
            value = m_containingCollection.Count - 1;
          }
          if( this.DesignMode == true )
          {
            // In design mode the last slot is excluded as well, so with Count 5 the highest
            // reachable index becomes 3. With Count 1 this yields -1, and the move is skipped by
            // the check below.
            if( value > m_containingCollection.Count - 2 )
            {
              value = m_containingCollection.Count - 2;
            }
          }

          if( ( m_index != value ) && ( value >= 0 ) )
          {
            // The collection performs the move and reports new positions back through SetIndex,
            // which raises IndexChanged.
            m_containingCollection.ChangeItemIndex( m_index, value );
          }
        }
      }
    }

    [Browsable( true )]
    [Category( "Property Changed" )]
    [System.ComponentModel.Description( "Raised when the value of the Index property is changed." )]
    public event EventHandler IndexChanged;

    protected virtual void OnIndexChanged( EventArgs e )
    {
      if( this.IndexChanged != null )
      {
        this.IndexChanged( this, e );
      }
    }

    /// <summary>
    /// Index is derived from collection order, so it is never written by the designer.
    /// </summary>
    private bool ShouldSerializeIndex()
    {
      return false;
    }

    [Browsable( true )]
    [Category( "Property Changed" )]
    [System.ComponentModel.Description( "Raised when the value of the ItemsImageList property is changed." )]
    public event EventHandler ItemsImageListChanged;

    static private readonly object ItemsImageListPropertyKey = new object();

    [Browsable( true )]
    [Category( "Appearance" )]
    [System.ComponentModel.Description( "The list of images that will be used by the child items of the SmartItem." )]
    [DefaultValue( null )]
    [Localizable( true )]
    [MergableProperty( false )]
    public ImageList ItemsImageList
    {
      get
      {
        // Stored in the property bag; null (the default) is never actually stored.
        return (ImageList)this.GetPropertyValue( SmartItem.ItemsImageListPropertyKey,
          null );
      }
      set
      {
        if( value != this.ItemsImageList )
        {
          // Storing null removes the entry from the bag, so clearing the list costs nothing.
          this.SetPropertyValue( SmartItem.ItemsImageListPropertyKey, value );

          this.OnItemsImageListChanged( EventArgs.Empty );

          // Children resolve their ImageList through this property, so they are refreshed to pick
          // up the new list.
          this.Items.Refresh( true );
        }
      }
    }

    private void OnItemsImageListChanged( EventArgs e )
    {
      if( this.ItemsImageListChanged != null )
        this.ItemsImageListChanged( this, e );
    }


    [Browsable( true )]
    [Category( "Data" )]
    [System.ComponentModel.Description( "A unique string which identifies the SmartItem in its ContainingCollection." )]
    [DefaultValue( "" )]
    [Localizable( false )]
    [MergableProperty( false )]
    public string Key
    {
      get
      {
        return m_key;
      }
      // Keys index the item in its containing collection; an empty string means "no key".
      set
      {
        // Null is rejected, unlike Text, so the field is never null and m_key.Length below is
        // always valid.
        if( value == null )
        {
          throw new ArgumentNullException( "Key" );
        }

        if( m_key != value )
        {
          if( m_containingCollection != null )
          {
            // When the item already has a key, the conflict check runs before the old key is
            // unregistered, so a throw leaves the previous registration in place.
            if( m_key.Length > 0 )
            {
              if( m_containingCollection.Contains( value ) )
              {
                throw new ArgumentException( "A SmartItem with Key '" + value + "' already exists in the collection.", "Key" );
              }

              m_containingCollection.RemoveKey( m_key );
            }

            // An empty new key is never registered, which lets several items share the "no key"
            // state.
            if( value.Length > 0 )
            {
              m_containingCollection.AddKey( value, this );
            }
          }
          // The field is updated only after the collection's key table has been changed, so the
          // table is current when KeyChanged handlers run.
          m_key = value;
          this.OnKeyChanged( EventArgs.Empty );
        }
      }
    }

    [Browsable( true )]
    [Category( "Property Changed" )]
    [System.ComponentModel.Description( "Raised when the value of the Key property is changed." )]
    public event EventHandler KeyChanged;

    protected virtual void OnKeyChanged( EventArgs e )
    {
      if( this.KeyChanged != null )
      {
        this.KeyChanged( this, e );
      }
    }

    [Browsable( true )]
    [Category( "Property Changed" )]
    [System.ComponentModel.Description( "Raised when the value of the ToolTipText property is changed." )]
    public event EventHandler ToolTipTextChanged;

    protected virtual void OnToolTipTextChanged( EventArgs e )
    {
      if( this.ToolTipTextChanged != null )
        this.ToolTipTextChanged( this, e );
    }

    [Browsable( true )]
    [Category( "Appearance" )]
    [System.ComponentModel.Description( "The ToolTip text associated with the SmartItem." )]
    [DefaultValue( "" )]
    [Localizable( true )]
    [MergableProperty( true )]
    public string ToolTipText
    {
      get
      {
        return m_toolTipText;
      }
      set
      {
        if( m_toolTipText != value )
        {
          // Tooltip text does not affect layout, so no re-measure or invalidate happens here.
          m_toolTipText = value;

          this.OnToolTipTextChanged( EventArgs.Empty );

          this.PropertyChanged( "ToolTipText" );
        }
      }
    }

    protected virtual void OnVisibleChanged( EventArgs e )
    {
      if( this.VisibleChanged != null )
      {
        VisibleChanged( this, e );
      }
    }

    [Browsable( true )]
    [Category( "Property Changed" )]
    [System.ComponentModel.Description( "Raised when the value of the Visible property is changed." )]
    public event EventHandler VisibleChanged;

    /// <summary>
    /// Same as setting Visible to true. Like the setter, it has no effect in design mode.
    /// </summary>
    public void Show()
    {
      this.Visible = true;
    }

    public void Hide()
    {
      this.Visible = false;
    }

    /// <summary>
    /// Applies a visibility change: update the field, let the virtual control re-evaluate, have the
    /// layout show or hide the item, then raise events. The layout step is skipped for detached
    /// items.
    /// </summary>
    private void SetVisibleCore( bool value )
    {
      m_visible = value;

      this.CheckVirtualControlNeed();

      if( m_containingCollection != null )
      {
        if( m_containingCollection.Layout != null )
        {
          if( m_visible == true )
          {
            // The layout is asked to reposition around the item rather than the item invalidating
            // itself, because neighbours may move.
            m_containingCollection.Layout.ShowSmartItem( this );
          }
          else
          {
            m_containingCollection.Layout.HideSmartItem( this );
          }
        }
      }
      this.OnVisibleChanged( EventArgs.Empty );
      this.PropertyChanged( "Visible" );

      if( this.DesignMode == true )
      {
        // Since the Visible property is not part of the painting, the item will not
        // redisplay automatically.
        this.Invalidate();
      }
    }

    [Browsable( true )]
    [Category( "Behavior" )]
    [System.ComponentModel.Description( "Indicates if the SmartItem is visible" )]
    [DefaultValue( true )]
    [Localizable( false )]
    [MergableProperty( true )]
    public bool Visible
    {
      get
      {
        // Returns only the local flag. IsVisible combines it with parent, drop-down and expansion
        // state.
        return m_visible;
      }
      set
      {
        // Assignments are ignored in design mode, so hidden items stay listed in the designer,
        // where InvokeDrawAdornments draws them faded.
        if( ( m_visible != value ) && ( this.DesignMode == false ) )
        {
          this.SetVisibleCore( value );
        }
      }
    }

    [Browsable( true )]
    [Category( "Property Changed" )]
    [System.ComponentModel.Description( "Raised when the value of the ForeColor property is changed." )]
    public event EventHandler ForeColorChanged;

    protected virtual void OnForeColorChanged( EventArgs e )
    {
      if( this.ForeColorChanged != null )
      {
        this.ForeColorChanged( this, e );
      }
    }

    [Browsable( true )]
    [Category( "Appearance" )]
    [System.ComponentModel.Description( "The foreground color of the SmartItem." )]
    [Localizable( false )]
    [MergableProperty( true )]
    [TypeConverter( "Xceed.SmartUI.Design.ForeColorConverter, Xceed.SmartUI.Design, Version=3.3.5471.0, Culture=neutral, PublicKeyToken=ba83ff368b7563c6" )]
    public Color ForeColor
    {
      get
      {
        // Color.Empty in the field means "inherit": the parent control's ForeColor is returned
        // instead.
        if( m_foreColor.IsEmpty )
          return this.DefaultForeColor;
        else
          return m_foreColor;
      }
      set
      {
        // Compared with the raw field, so explicitly setting the inherited color still marks it as
        // defined for serialization.
        if( value != m_foreColor )
        {
          m_foreColor = value;
          this.Invalidate();
          this.OnForeColorChanged( EventArgs.Empty );
        }
      }
    }

    public void ResetForeColor()
    {
      // Storing Color.Empty returns the item to inheriting the parent control's color.
      this.ForeColor = Color.Empty;
    }

    internal bool IsForeColorDefined()
    {
      return m_foreColor != Color.Empty;
    }

    protected virtual Color DefaultForeColor
    {
      get
      {
        // A detached item has no color to inherit and reports Color.Empty.
        SmartControl parent = this.ParentSmartControl;

        if( parent == null )
          return Color.Empty;
        else
          return parent.ForeColor;
      }
    }

    protected internal bool ShouldSerializeForeColor()
    {
      return ( m_foreColor != Color.Empty );
    }

    [Browsable( true )]
    [Category( "Property Changed" )]
    [System.ComponentModel.Description( "Raised when the value of the OverForeColor property is changed." )]
    public event EventHandler OverForeColorChanged;

    protected virtual void OnOverForeColorChanged( EventArgs e )
    {
      if( this.OverForeColorChanged != null )
      {
        this.OverForeColorChanged( this, e );
      }
    }

    [Browsable( true )]
    [Category( "Appearance" )]
    [System.ComponentModel.Description( "The foreground color of the SmartItem when the mouse passes over it." )]
    [DefaultValue( typeof( Color ), "" )]
    [Localizable( false )]
    [MergableProperty( true )]
    [TypeConverter( "Xceed.SmartUI.Design.OtherColorConverter, Xceed.SmartUI.Design, Version=3.3.5471.0, Culture=neutral, PublicKeyToken=ba83ff368b7563c6" )]
    public Color OverForeColor
    {
      get
      {
        return m_overForeColor;
      }
      set
      {
        // OverForeColor is not inherited; Color.Empty simply means "no hover color".
        if( value != m_overForeColor )
        {
          m_overForeColor = value;

          // Repaints only while hovered, since that is the only time this color is drawn.
          if( this.HasMouseOver )
            this.Invalidate();

          this.OnOverForeColorChanged( EventArgs.Empty );
        }
      }
    }

    internal bool IsOverForeColorDefined
    {
      get
      {
        return m_overForeColor != Color.Empty;
      }
    }

    protected virtual void OnEnabledChanged( EventArgs e )
    {
      if( this.EnabledChanged != null )
      {
        EnabledChanged( this, e );
      }
    }

    [Browsable( true )]
    [Category( "Property Changed" )]
    [System.ComponentModel.Description( "Raised when the value of the Enabled property is changed." )]
    public event EventHandler EnabledChanged;

    [Browsable( true )]
    [Category( "Behavior" )]
    [System.ComponentModel.Description( "Indicates whether the SmartItem can respond to user interaction." )]
    [DefaultValue( true )]
    [Localizable( false )]
    [MergableProperty( true )]
    public bool Enabled
    {
      get
      {
        return m_enabled;
      }
      set
      {
        // Child items compute IsEnabled from this flag, so they are refreshed as well as this item
        // being repainted.
        if( m_enabled != value )
        {
          m_enabled = value;
          // The virtual control is told first, so it can react to the new state before the
          // repaint.
          this.CheckVirtualControlNeed();

          this.Invalidate();
          this.Items.Refresh();

          this.OnEnabledChanged( EventArgs.Empty );

          this.PropertyChanged( "Enabled" );
        }
      }
    }

    [Browsable( true )]
    [Category( "Property Changed" )]
    [System.ComponentModel.Description( "Raised when the value of the UseMnemonic property is changed." )]
    public event EventHandler UseMnemonicChanged;

    protected virtual void OnUseMnemonicChanged( EventArgs e )
    {
      if( this.UseMnemonicChanged != null )
      {
        this.UseMnemonicChanged( this, e );
      }
    }

    /// <summary>
    /// Keyboard access-key handling: select the item when allowed, then send a click through the
    /// parent control tagged as a mnemonic click, so handlers can tell it apart from mouse clicks.
    /// </summary>
    protected virtual void ProcessMnemonic()
    {
      // Check if we can be selected.
      if( this.CanBeSelected )
        this.Select();

      SmartControl parent = this.ParentSmartControl;

      if( parent != null )
        parent.InvokeItemClick( this, ClickSource.Mnemonic );
    }

    [Browsable( true )]
    [Category( "Behavior" )]
    [System.ComponentModel.Description( "Indicates if the SmartItem interprets an ampersand character (&) in its Text property to be an access key prefix character." )]
    [DefaultValue( true )]
    [Localizable( false )]
    [MergableProperty( true )]
    public bool UseMnemonic
    {
      get
      {
        return m_useMnemonic;
      }
      set
      {
        if( m_useMnemonic != value )
        {
          m_useMnemonic = value;
          // Switching mnemonic mode changes how '&' is measured (HotkeyPrefix.Show vs None in
          // CalcNewSize), so the ideal size may change.
          this.CalculateIdealSize();

          this.Invalidate();

          this.OnUseMnemonicChanged( EventArgs.Empty );
        }
      }
    }

    [Browsable( true )]
    [Category( "Property Changed" )]
    [System.ComponentModel.Description( "Raised when the value of the Font property is changed." )]
    public event EventHandler FontChanged;

    [Browsable( true )]
    [Category( "Property Changed" )]
    [System.ComponentModel.Description( "Raised when the value of the OverFont property is changed." )]
    public event EventHandler OverFontChanged;

    protected virtual void OnFontChanged( System.EventArgs e )
    {
      if( this.FontChanged != null )
      {
        this.FontChanged( this, e );
      }
    }

    protected virtual void OnOverFontChanged( System.EventArgs e )
    {
      if( this.OverFontChanged != null )
      {
        this.OverFontChanged( this, e );
      }
    }

    /// <summary>
    /// Serializes only an explicitly assigned font; the inherited font is never written.
    /// </summary>
    private bool ShouldSerializeFont()
    {
      return m_font != null;
    }

    public void ResetFont()
    {
      // Null means "inherit", so resetting assigns null rather than a concrete font.
      this.Font = null;
    }

    [Browsable( true )]
    [Category( "Appearance" )]
    [System.ComponentModel.Description( "The font of the SmartItem." )]
    [Localizable( true )]
    [MergableProperty( true )]
    public Font Font
    {
      get
      {
        // Fallback chain: own font, then the parent SmartControl's font, then Control.DefaultFont.
        // The getter therefore never returns null.
        if( m_font != null )
          return m_font;

        SmartControl smartControl = this.ParentSmartControl;

        if( smartControl != null )
          return smartControl.Font;

        return Control.DefaultFont;
      }
      set
      {
        if( m_font != value )
        {
          m_font = value;
          // Font drives measurement, so the ideal size is recomputed before the repaint.
          this.CalculateIdealSize();

          this.Invalidate();

          this.OnFontChanged( EventArgs.Empty );
        }
      }
    }

    private bool ShouldSerializeOverFont()
    {
      return m_overFont != null;
    }

    public void ResetOverFont()
    {
      this.OverFont = null;
    }

    [Browsable( true )]
    [Category( "Appearance" )]
    [System.ComponentModel.Description( "The font of the SmartItem when the mouse passes over it." )]
    [Localizable( true )]
    [MergableProperty( true )]
    public Font OverFont
    {
      get
      {
        // With no hover font set, the hover font is the regular font, including its inherited
        // value.
        if( m_overFont != null )
          return m_overFont;

        return this.Font;
      }
      set
      {
        if( m_overFont != value )
        {
          m_overFont = value;

          // CalcNewSize uses OverFont only while hovered, so re-measuring is needed only then;
          // otherwise the new font is applied at the next mouse enter.
          if( this.HasMouseOver )
          {
            this.CalculateIdealSize();
            this.Invalidate();
          }

          this.OnOverFontChanged( EventArgs.Empty );
        }
      }
    }

    /// <summary>
    /// Called when the parent control's font changes. Only items that inherit their font react; an
    /// item with its own font is unaffected.
    /// </summary>
    internal void OnParentFontChanged()
    {
      if( m_font == null )
      {
        // Refresh display.
        this.Invalidate();

        this.OnFontChanged( EventArgs.Empty );
      }
    }

    [Browsable( false )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [DefaultValue( false )]
    public bool Selected
    {
      // Selection is owned by the root SmartControl: an item is selected exactly when the root's
      // SelectedItem is this item. A detached item reports false.
      get
      {
        SmartControl rootSmartControl = this.RootSmartControl;

        if( rootSmartControl != null )
        {
          return ( rootSmartControl.SelectedItem == this );
        }

        return false;
      }

      set
      {
        SmartControl rootSmartControl = this.RootSmartControl;

        if( rootSmartControl != null )
        {
          // Setting true replaces whatever item the root had selected. Setting false clears the
          // selection only if this item holds it, so deselecting another item changes nothing.
          if( value == true )
          {
            rootSmartControl.SelectedItem = this;
            this.CheckVirtualControlNeed();
          }
          else
          {
            if( rootSmartControl.SelectedItem == this )
            {
              rootSmartControl.SelectedItem = null;
            }
          }
        }
      }
    }

    [Browsable( true )]
    [Category( "Property Changed" )]
    [System.ComponentModel.Description( "Raised when the value of the Selected property is changed." )]
    public event EventHandler SelectedChanged;

    protected virtual void OnSelectedChanged( EventArgs e )
    {
      if( this.SelectedChanged != null )
      {
        this.SelectedChanged( this, e );
      }
    }

    /// <summary>
    /// Called after the root control's selection changes, to raise this item's event and repaint
    /// the designer.
    /// </summary>
    internal void InvokeSelectedChanged()
    {
      this.OnSelectedChanged( EventArgs.Empty );
      this.PropertyChanged( "SelectedSmartItem" );
    }

    /// <summary>
    /// Items without a drop-down form type do nothing here.
    /// </summary>
    internal void ShowItems()
    {
      if( this.DropDownFormType != null )
        this.OpenDropDown();
    }

    private object m_tag = null;

    [Browsable( false )]
    public object Tag
    {
      get
      {
        return m_tag;
      }
      set
      {
        // Reference comparison: assigning an equal but distinct object still counts as a change.
        if( m_tag != value )
        {
          m_tag = value;
          this.OnTagChanged( EventArgs.Empty );

          this.PropertyChanged( "Tag" );
        }
      }
    }

    [Browsable( true )]
    [Category( "Property Changed" )]
    [System.ComponentModel.Description( "Raised when the value of the Tag property is changed." )]
    public event EventHandler TagChanged;

    protected virtual void OnTagChanged( EventArgs e )
    {
      if( this.TagChanged != null )
      {
        this.TagChanged( this, e );
      }
    }

    [Browsable( true )]
    [Category( "Property Changed" )]
    [System.ComponentModel.Description( "Raised when the value of the Text property is changed." )]
    public event EventHandler TextChanged;

    [Browsable( true )]
    [Category( "Appearance" )]
    [System.ComponentModel.Description( "Gets or sets the text associated with this SmartItem." )]
    [Localizable( true )]
    [MergableProperty( false )]
    public string Text
    {
      get
      {
        // Lazily normalizes a null text (possible after the text constructors) so callers always
        // get a string.
        if( m_text == null )
        {
          m_text = string.Empty;
        }
        return m_text;
      }
      set
      {
        if( m_text != value )
        {
          m_text = value;
          // Null assignments are stored as the empty string, keeping the Text getter and mnemonic
          // scanning free of nulls.
          if( m_text == null )
          {
            m_text = string.Empty;
          }

          this.CalculateIdealSize();

          this.Invalidate();

          this.OnTextChanged( EventArgs.Empty );
          this.PropertyChanged( "Text" );

          // A sorted collection is re-sorted after each text change, so the item's Index may
          // change as a side effect.
          if( ( this.m_containingCollection != null ) && ( this.m_containingCollection.Sorted == true ) )
          {
            m_containingCollection.Sort();
          }
        }
      }
    }

    public void ResetText()
    {
      // Goes through the Text setter, so re-measuring, events and re-sorting all happen on reset.
      if( this.DefaultText == null )
        this.Text = string.Empty;
      else
        this.Text = this.DefaultText;
    }

    protected virtual string DefaultText
    {
      get
      {
        return null;
      }
    }

    protected virtual void OnTextChanged(EventArgs e)
    {
      if( this.TextChanged != null )
      {
        this.TextChanged( this, e );
      }
    }

    private bool ShouldSerializeText()
    {
      // Without a default, any non-empty text is serialized. With a default, only text that
      // differs from it is serialized.
      if( this.DefaultText == null )
        return ( m_text != null ) && ( m_text.Length > 0 );
      else
        return m_text != this.DefaultText;
    }

    static private readonly object AccessibleDefaultActionDescriptionPropertyKey = new object();

    [Category( "Accessibility" )]
    [System.ComponentModel.Description( "The default action description of the element for use by accessibility client applications." )]
    [Localizable( true )]
    public string AccessibleDefaultActionDescription
    {
      get
      {
        // A stored string wins; otherwise the overridable default is reported.
        object value = this.GetPropertyValue( SmartItem.AccessibleDefaultActionDescriptionPropertyKey,
          null );
        if( value != null )
          return (string)value;

        return this.DefaultAccessibleDefaultActionDescription;
      }

      set
      {
        // Null clears the stored value, so the getter returns to the default.
        if( value == null )
        {
          this.ResetAccessibleDefaultActionDescription();
          return;
        }

        // Compared only with the stored value, not the default. Assigning the default text
        // explicitly therefore stores it, and it is then serialized.
        if( value.Equals( this.GetPropertyValue( SmartItem.AccessibleDefaultActionDescriptionPropertyKey,
          null ) ) )
        {
          return;
        }

        this.SetPropertyValue( SmartItem.AccessibleDefaultActionDescriptionPropertyKey, value );
      }
    }

    protected virtual string DefaultAccessibleDefaultActionDescription
    {
      get
      {
        // Base default reported to accessibility clients when nothing is stored.
        return "Click";
      }
    }

    public void ResetAccessibleDefaultActionDescription()
    {
      // The bag may be null on an item that never stored a value; both cases are handled as
      // "nothing to remove".
      if( ( this.Properties != null ) && ( this.Properties.Contains( SmartItem.AccessibleDefaultActionDescriptionPropertyKey ) ) )
      {
        this.Properties.Remove( SmartItem.AccessibleDefaultActionDescriptionPropertyKey );
      }
    }

    /// <summary>
    /// True only for an explicitly stored description, not the default.
    /// </summary>
    internal bool ShouldSerializeAccessibleDefaultActionDescription()
    {
      return ( this.GetPropertyValue( SmartItem.AccessibleDefaultActionDescriptionPropertyKey,
        null ) != null );
    }

    static private readonly object AccessibleDescriptionPropertyKey = new object();

    [Category( "Accessibility" )]
    [System.ComponentModel.Description( "The description of the element used by accessibility client applications." )]
    [Localizable( true )]
    public string AccessibleDescription
    {
      get
      {
        object value = this.GetPropertyValue( SmartItem.AccessibleDescriptionPropertyKey,
          null );
        if( value != null )
          return (string)value;

        return this.DefaultAccessibleDescription;
      }

      set
      {
        if( value == null )
        {
          this.ResetAccessibleDescription();
          return;
        }

        // Same equality check as AccessibleDefaultActionDescription: only the stored value is
        // compared, so equal input exits without touching the bag.
        if( value.Equals( this.GetPropertyValue( SmartItem.AccessibleDescriptionPropertyKey,
          null ) ) )
        {
          return;
        }

        this.SetPropertyValue( SmartItem.AccessibleDescriptionPropertyKey, value );
      }
    }

    protected virtual string DefaultAccessibleDescription
    {
      get
      {
        return string.Empty;
      }
    }

    public void ResetAccessibleDescription()
    {
      if( ( this.Properties != null ) && ( this.Properties.Contains( SmartItem.AccessibleDescriptionPropertyKey ) ) )
      {
        this.Properties.Remove( SmartItem.AccessibleDescriptionPropertyKey );
      }
    }

    /// <summary>
    /// Written by the designer only when an explicit value is stored.
    /// </summary>
    internal bool ShouldSerializeAccessibleDescription()
    {
      return ( this.GetPropertyValue( SmartItem.AccessibleDescriptionPropertyKey,
        null ) != null );
    }

    static private readonly object AccessibleNamePropertyKey = new object();

    [Category( "Accessibility" )]
    [System.ComponentModel.Description( "The name of the element used by accessibility client applications." )]
    [Localizable( true )]
    public string AccessibleName
    {
      get
      {
        object value = this.GetPropertyValue( SmartItem.AccessibleNamePropertyKey,
          null );
        if( value != null )
          return (string)value;

        return this.DefaultAccessibleName;
      }

      set
      {
        if( value == null )
        {
          this.ResetAccessibleName();
          return;
        }

        // Equal strings are ignored; any other non-null value replaces the stored one.
        if( value.Equals( this.GetPropertyValue( SmartItem.AccessibleNamePropertyKey,
          null ) ) )
        {
          return;
        }

        this.SetPropertyValue( SmartItem.AccessibleNamePropertyKey, value );
      }
    }

    protected virtual string DefaultAccessibleName
    {
      get
      {
        // With no explicit name, accessibility clients see the item's Text, including any '&'
        // characters.
        return this.Text;
      }
    }

    public void ResetAccessibleName()
    {
      if( ( this.Properties != null ) && ( this.Properties.Contains( SmartItem.AccessibleNamePropertyKey ) ) )
      {
        this.Properties.Remove( SmartItem.AccessibleNamePropertyKey );
      }
    }

    /// <summary>
    /// The Text-derived default is never serialized.
    /// </summary>
    internal bool ShouldSerializeAccessibleName()
    {
      return ( this.GetPropertyValue( SmartItem.AccessibleNamePropertyKey,
        null ) != null );
    }

    /// <summary>
    /// Key for the Component.Events handler list, which keeps subscriptions for this rarely used
    /// event out of a dedicated field.
    /// </summary>
    static private readonly object QueryAccessibilityHelpEventKey = new object();

    [Category( "Behavior" )]
    [System.ComponentModel.Description( "Raised when an Accessibility client invokes help for that element" )]
    public event QueryAccessibilityHelpEventHandler QueryAccessibilityHelp
    {
      add
      {
        this.Events.AddHandler( SmartItem.QueryAccessibilityHelpEventKey, value );
      }
      remove
      {
        this.Events.RemoveHandler( SmartItem.QueryAccessibilityHelpEventKey, value );
      }
    }

    protected internal virtual void OnQueryAccessibilityHelp( QueryAccessibilityHelpEventArgs e )
    {
      // Dispatched through RaiseEvent, which finds the delegate in Events by key.
      this.RaiseEvent( SmartItem.QueryAccessibilityHelpEventKey, e );
    }

    [EditorBrowsable( EditorBrowsableState.Advanced )]
    protected virtual SmartItemAccessibleObject CreateAccessibilityInstance()
    {
      // Factory for the accessible object; derived items override it to expose more specific
      // accessibility behaviour.
      return new SmartItemAccessibleObject( this );
    }

    static private readonly object AccessibilityObjectPropertyKey = new object();

    [EditorBrowsable( EditorBrowsableState.Advanced )]
    [Browsable( false )]
    public SmartItemAccessibleObject AccessibilityObject
    {
      get
      {
        // Created on first access and cached in the property bag, so each later call returns the
        // same instance.
        SmartItemAccessibleObject accObject = this.GetPropertyValue(
          SmartItem.AccessibilityObjectPropertyKey, null ) as SmartItemAccessibleObject;

        if( accObject == null )
        {
          accObject = this.CreateAccessibilityInstance();
          this.SetPropertyValue( SmartItem.AccessibilityObjectPropertyKey, accObject );
        }

        return accObject;
      }
    }

    /// <summary>
    /// Process-wide cache mapping each concrete item type to its DropDownAttribute form type, or to
    /// null when the type has none. It is shared by all instances and filled by DoInitialize.
    /// </summary>
    private static Hashtable DropDownTypes = new Hashtable();
    ////////////////////////////////////////////////////////////////////////////////////////////////
    #region Abstract methods used for SmartItem painting

    protected abstract Size CalculateSize( System.Drawing.Graphics graphics, System.Drawing.Font font, StringFormat format );
    /// <summary>
    /// Derived classes draw their content here. DoPaint calls it before any virtual control drawing
    /// and before Paint handlers.
    /// </summary>
    protected abstract void PaintForeground( SmartItemPaintEventArgs e );

    #endregion
    ////////////////////////////////////////////////////////////////////////////////////////////////

    protected internal VirtualControl VirtualControl
    {
      // May be null: CreateVirtualControl returns null in the base class.
      get
      {
        return m_virtualControl;
      }
    }

    /// <summary>
    /// Ignored when the item has no virtual control.
    /// </summary>
    protected void SetVirtualControlBounds( Rectangle bounds )
    {
      if( m_virtualControl != null )
      {
        m_virtualControl.SetBounds( bounds );
      }
    }

    [Browsable( false )]
    public bool HasDropDown
    {
      get
      {
        // True exactly when the type's DropDownAttribute named a form type.
        return ( this.DropDownFormType != null );
      }
    }

    [Browsable( false )]
    public Size IdealSize
    {
      // Design-time sample and selected items get a minimum of 15 by 10 pixels. A measured 8 by 6
      // becomes 15 by 10; 40 by 20 is unchanged.
      get
      {
        // When showing Sample item.
        if( ( m_clickHereItem == true ) || ( m_isDesignTimeSelected == true ) )
        {
          // Ensure there is room for the 'Here' in the sample item.
          // Ensure there is room for the Droparrow graphic, if ther is one.
          return new Size( Math.Max( m_idealSize.Width, 15 ), Math.Max( m_idealSize.Height, 10 ) );
        }
        else
          return m_idealSize;
      }
    }

    [Browsable( false )]
    public bool HasMouseOver
    {
      get
      {
        // Hover is tracked by the root control. It requires the item to be enabled and attached,
        // and in the designer only types marked ActiveInDesigner can be hovered.
        SmartControl rootSmartControl = this.RootSmartControl;

        return ( ( this.IsEnabled == true ) &&
          ( rootSmartControl != null ) &&
          ( m_containingCollection != null ) &&
          ( rootSmartControl.GetMouseOverSmartItem() == this ) &&
          ( ( rootSmartControl.DesignModeInternal == false )
          || ( this.ActiveInDesigner == true ) ) );
      }
    }

    [Browsable( false )]
    public SmartControl ParentSmartControl
    {
      get
      {
        // The control that directly hosts the containing collection. For nested items this can
        // differ from RootSmartControl.
        if( m_containingCollection != null )
          return m_containingCollection.SmartControl;

        return null;
      }
    }

    [Browsable( false )]
    public SmartControl RootSmartControl
    {
      get
      {
        // Climbs ParentItem links to the topmost item and returns the control hosting that item's
        // collection.
        SmartItem parentItem = this.ParentItem;
        SmartItem rootItem = this;

        while( parentItem != null )
        {
          rootItem = parentItem;
          parentItem = parentItem.ParentItem;
        }

        return rootItem.ParentSmartControl;
      }
    }

    [Browsable( false )]
    [Category( "Data" )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
    [System.ComponentModel.Description( "Gets the collection of child SmartItems." )]
    public SmartItemCollection Items
    {
      get
      {
        // Always non-null after construction, because DoInitialize creates it.
        return m_smartItems;
      }
    }

    [Browsable( false )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [System.ComponentModel.Description( "Gets a list of the visible child SmartItems." )]
    public SmartItemList VisibleItems
    {
      get
      {
        // A fresh list object is built on every call, so it reflects the collection's current
        // visibility.
        if( m_smartItems != null )
          return new SmartItemList( m_smartItems, SmartItemList.EnumeratorType.VisibleSmartItems );
        else
          return new SmartItemList();
      }
    }

    [Browsable( false )]
    public ArrayList InternalItems
    {
      get
      {
        // Hands out the collection's internal list itself; the empty-list fallback is a new
        // throwaway instance.
        if( m_smartItems != null )
          return m_smartItems.InternalSmartItems;
        else
          return new ArrayList();
      }
    }


    [Browsable( false )]
    public Rectangle DisplayRectangle
    {
      get
      {
        // Invisible items report an empty rectangle, which also stops Invalidate from repainting
        // them.
        if( this.IsVisible == true )
        {
          Rectangle rectangle = this.Bounds;
          // Bounds are relative to the collection, so the collection's absolute offset moves them
          // into the control's client coordinates.
          rectangle.Offset( m_containingCollection.AbsoluteOffset );
          return rectangle;
        }

        return Rectangle.Empty;
      }
    }

    [Browsable( false )]
    public SmartItem ParentItem
    {
      get
      {
        if( m_containingCollection == null )
        {
          return null;
        }
        else
        {
          // Null for first-level items, whose collection belongs directly to a SmartControl.
          return m_containingCollection.ParentItem;
        }
      }
    }

    [Browsable( false )]
    public virtual ImageList ImageList
    {
      get
      {
        // A parent item's ItemsImageList wins; otherwise the parent control's list is used.
        // First-level items always use the control's list.
        SmartItem parent = this.ParentItem;
        if( ( parent != null ) && ( parent.ItemsImageList != null ) )
          return parent.ItemsImageList;
        else
        {
          SmartControl parentControl = this.ParentSmartControl;

          if( parentControl != null )
            return parentControl.ItemsImageList;
        }

        return null;
      }
    }

    [Browsable( false )]
    public Size ImageSize
    {
      get
      {
        // A direct Image takes priority, so its own size is used even when an ImageList is
        // available.
        if( m_image != null )
          return m_image.Size;

        ImageList imageList = this.ImageList;

        if( imageList != null )
          return imageList.ImageSize;

        return Size.Empty;
      }
    }

    [Browsable( false )]
    public SmartItemCollection ContainingCollection
    {
      get
      {
        return m_containingCollection;
      }
    }

    [Browsable( false )]
    public bool IsEnabled
    {
      get
      {
        // A disabled root control disables every item, whatever its own flag says.
        SmartControl rootSmartControl = this.RootSmartControl;

        if( ( rootSmartControl != null ) && ( rootSmartControl.Enabled == false ) )
          return false;

        SmartItem parentItem = this.ParentItem;

        // Otherwise the own flag must be true along the whole ParentItem chain. Disabling a parent
        // therefore disables all its descendants.
        if( parentItem == null )
          return m_enabled;
        else
          return m_enabled && parentItem.IsEnabled;
      }
    }

    [Browsable( false )]
    public bool IsSelected
    {
      get
      {
        // True when this item or any descendant is the root's selected item; the search is
        // depth-first through Items.
        if( this.Selected == true )
          return true;

        foreach( SmartItem child in this.Items )
        {
          if( child.IsSelected == true )
            return true;
        }

        return false;
      }
    }

    [Browsable( false )]
    public virtual bool IsVisible
    {
      get
      {
        // In the designer, visibility ignores the Visible flag and depends only on whether an
        // expandable parent item is expanded.
        if( this.SmartDesignMode == true )
        {
          IExpandable parent = ( this.ParentItem as IExpandable );
          return ( ( parent == null ) || ( parent.Expanded == true ) );
        }

        if( m_containingCollection == null )
        {
          return false;
        }
        SmartItem parentItem = this.ParentItem;

        // Test if visible locally first.
        if( m_visible == false )
        {
          return false;
        }

        // From here m_visible is known to be true; the parent checks below can only turn it to
        // false.
        bool shouldBeVisible = m_visible;

        if( ( shouldBeVisible == true ) && ( parentItem != null ) )
        {
          // If we are using a dropdown in our parent, the child must not be visible if not dropped down.
          if( parentItem.HasDropDown )
          {
            // Children of a drop-down item are visible only while its drop-down is open.
            shouldBeVisible = parentItem.IsDropDownOpen;
          }

          // If item belongs directly to a first level collection (ie: there is no parent item),
          // the item does not depend on its parents.
          if( m_containingCollection.IsFirstLevelCollection == true )
          {
            return shouldBeVisible;
          }

          // If the parent is not visible, the item must not be visible.
          shouldBeVisible = parentItem.IsVisible;

          if( shouldBeVisible == false )
          {
            return false;
          }
          else
          {
            IExpandable expand = parentItem as IExpandable;

            if( expand != null )
            {
              shouldBeVisible = expand.Expanded;
            }
          }
        }
        return shouldBeVisible;
      }
    }

    [Browsable( false )]
    public virtual bool CanBeSelected
    {
      get
      {
        // Runtime selection needs a visible and enabled item; in the designer every attached item
        // can be selected.
        return ( this.IsVisible && this.IsEnabled ) ||
          this.SmartDesignMode == true;
      }
    }

    [Browsable( false )]
    public bool Focused
    {
      get
      {
        // Focus requires the item to be selected and at least one of the parent or root controls,
        // or one of their sub-controls, to hold focus. No control may currently be leaving.
        if( this.Selected == true )
        {
          SmartControl root = this.RootSmartControl;
          SmartControl parent = this.ParentSmartControl;

          // Flags for a missing control stay false, so an item with only a root control is judged
          // by the root alone.
          if( ( parent != null ) || ( root != null ) )
          {
            bool parentWhileLeaving = false;
            bool parentFocused = false;
            bool parentSubHasFocus = false;
            bool rootWhileLeaving = false;
            bool rootFocused = false;
            bool rootSubHasFocus = false;

            if( parent != null )
            {
              parentWhileLeaving = parent.WhileLeaving;
              parentFocused = parent.Focused;
              parentSubHasFocus = parent.SubControlHasFocus;
            }

            if( root != null )
            {
              rootWhileLeaving = root.WhileLeaving;
              rootFocused = root.Focused;
              rootSubHasFocus = root.SubControlHasFocus;
            }

            if( ( parentWhileLeaving == false )
             && ( rootWhileLeaving == false )
             && ( ( parentFocused == true )
             || ( parentSubHasFocus == true )
             || ( rootFocused == true )
             || ( rootSubHasFocus == true ) ) )
            {
              return true;
            }
          }
        }

        return false;
      }
    }

    [Browsable( true )]
    [Category( "Action" )]
    [System.ComponentModel.Description( "Raised when a new child SmartItem is added to the SmartItem's Items collection." )]
    public event EventHandler AddedToCollection;

    protected virtual void OnAddedToCollection( EventArgs e )
    {
      if( this.AddedToCollection != null )
      {
        this.AddedToCollection( this, e );
      }
    }

    /// <summary>
    /// Called by the collection after insertion: the virtual control re-evaluates, then handlers
    /// run.
    /// </summary>
    internal void InvokeAddedToCollection()
    {
      this.CheckVirtualControlNeed();

      this.OnAddedToCollection( EventArgs.Empty );
    }

    [Browsable( true )]
    [Category( "Action" )]
    [System.ComponentModel.Description( "Raised when the SmartItem is clicked." )]
    public event SmartItemClickEventHandler Click;

    protected virtual void OnClick( SmartItemClickEventArgs e )
    {
      if( this.Click != null )
      {
        this.Click( this, e );
      }
    }

    /// <summary>
    /// Disabled items swallow clicks at runtime; in the designer clicks still reach handlers.
    /// </summary>
    internal void InvokeOnClick( SmartItemClickEventArgs e )
    {
      if( this.IsEnabled == true || this.SmartDesignMode == true )
      {
        this.OnClick( e );
      }
    }

    [Browsable( true )]
    [Category( "Action" )]
    [System.ComponentModel.Description( "Raised when the SmartItem is double-clicked." )]
    public event EventHandler DoubleClick;

    protected virtual void OnDoubleClick( EventArgs e )
    {
      if( this.DoubleClick != null )
      {
        this.DoubleClick( this, e );
      }
    }

    internal void InvokeOnDoubleClick()
    {
      this.OnDoubleClick( EventArgs.Empty );
    }

    [Browsable( true )]
    [Category( "Action" )]
    [System.ComponentModel.Description( "Raised when a SmartItem's dropdown is closed." )]
    public event EventHandler DropDownClosed;

    protected virtual void OnDropDownClosed( EventArgs e )
    {
      if( this.DropDownClosed != null )
      {
        this.DropDownClosed( this, e );
      }
    }

    internal void InvokeDropDownClosed()
    {
      this.OnDropDownClosed( EventArgs.Empty );
    }

    [Browsable( true )]
    [Category( "Key" )]
    [System.ComponentModel.Description( "Raised when a key is pressed while the SmartItem has focus." )]
    public event KeyEventHandler KeyDown;

    protected virtual void OnKeyDown( KeyEventArgs e )
    {
      if( this.KeyDown != null )
      {
        this.KeyDown( this, e );
      }
    }

    internal void InvokeKeyDown( KeyEventArgs e )
    {
      // Keyboard delivery requires the item to be selectable, which also includes visibility,
      // unlike KeyPress and KeyUp, which check only IsEnabled.
      if( ( this.CanBeSelected == true ) || ( this.SmartDesignMode == true ) )
      {
        this.OnKeyDown( e );
      }
    }

    [Browsable( true )]
    [Category( "Key" )]
    [System.ComponentModel.Description( "Raised when a key is pressed while the SmartItem has focus." )]
    public event KeyPressEventHandler KeyPress;

    protected virtual void OnKeyPress( KeyPressEventArgs e )
    {
      if( this.KeyPress != null )
      {
        this.KeyPress( this, e );
      }
    }

    internal void InvokeKeyPress( KeyPressEventArgs e )
    {
      if( this.IsEnabled == true || this.SmartDesignMode == true )
      {
        this.OnKeyPress( e );
      }
    }

    [Browsable( true )]
    [Category( "Key" )]
    [System.ComponentModel.Description( "Raised when a key is released while the SmartItem has focus." )]
    public event KeyEventHandler KeyUp;

    protected virtual void OnKeyUp( KeyEventArgs e )
    {
      if( this.KeyUp != null )
      {
        this.KeyUp( this, e );
      }
    }

    internal void InvokeKeyUp( KeyEventArgs e )
    {
      if( this.IsEnabled == true || this.SmartDesignMode == true )
      {
        this.OnKeyUp( e );
      }
    }

    [Browsable( true )]
    [Category( "Mouse" )]
    [System.ComponentModel.Description( "Raised when the mouse pointer is over the SmartItem and a mouse button is pressed." )]
    public event MouseEventHandler MouseDown;

    protected virtual void OnMouseDown( MouseEventArgs e )
    {
      if( this.MouseDown != null )
      {
        this.MouseDown( this, e );
      }
    }

    internal void InvokeOnMouseDown( MouseEventArgs e )
    {
      // Mouse-button events are forwarded without an enabled check, unlike enter, leave, move and
      // hover.
      this.OnMouseDown( e );
    }

    [Browsable( true )]
    [Category( "Mouse" )]
    [System.ComponentModel.Description( "Raised when the mouse pointer enters the SmartItem." )]
    public event EventHandler MouseEnter;

    protected virtual void OnMouseEnter( EventArgs e )
    {
      if( this.MouseEnter != null )
      {
        this.MouseEnter( this, e );
      }
    }

    internal void InvokeMouseEnter()
    {
      if( this.IsEnabled == true || this.SmartDesignMode == true )
      {
        // The virtual control re-evaluates on hover changes.
        this.CheckVirtualControlNeed();

        // With its own hover font, the item must be re-measured because CalcNewSize now measures
        // with OverFont.
        if( this.ShouldSerializeOverFont() == true )
        {
          this.CalculateIdealSize();
          this.Invalidate();
        }

        this.OnMouseEnter( EventArgs.Empty );
      }
    }

    [Browsable( true )]
    [Category( "Mouse" )]
    [System.ComponentModel.Description( "Raised when the mouse pointer hovers over the SmartItem." )]
    public event EventHandler MouseHover;

    protected virtual void OnMouseHover( EventArgs e )
    {
      if( this.MouseHover != null )
      {
        this.MouseHover( this, e );
      }
    }

    internal void InvokeMouseHover()
    {
      if( ( this.IsEnabled == true ) || ( this.SmartDesignMode == true ) )
      {
        this.OnMouseHover( EventArgs.Empty );
      }
    }

    [Browsable( true )]
    [Category( "Mouse" )]
    [System.ComponentModel.Description( "Raised when the mouse pointer leaves the SmartItem." )]
    public event EventHandler MouseLeave;

    protected virtual void OnMouseLeave( EventArgs e )
    {
      if( this.MouseLeave != null )
      {
        this.MouseLeave( this, e );
      }
    }

    internal void InvokeMouseLeave()
    {
      if( this.IsEnabled == true || this.SmartDesignMode == true )
      {
        this.CheckVirtualControlNeed();

        // Leaving restores measurement with the regular font, so the size is recomputed when a
        // hover font is set.
        if( this.ShouldSerializeOverFont() == true )
        {
          this.CalculateIdealSize();
          this.Invalidate();
        }

        this.OnMouseLeave( EventArgs.Empty );
      }
    }

    [Browsable( true )]
    [Category( "Mouse" )]
    [System.ComponentModel.Description( "Raised when the mouse pointer is moved over the SmartItem." )]
    public event MouseEventHandler MouseMove;

    protected virtual void OnMouseMove( MouseEventArgs e )
    {
      if( this.MouseMove != null )
      {
        this.MouseMove( this, e );
      }
    }

    internal void InvokeMouseMove( MouseEventArgs e )
    {
      if( ( this.IsEnabled == true ) || ( this.SmartDesignMode == true ) )
      {
        this.OnMouseMove( e );
      }
    }

    [Browsable( true )]
    [Category( "Mouse" )]
    [System.ComponentModel.Description( "Raised when the mouse pointer is over the SmartItem and a mouse button is released." )]
    public event MouseEventHandler MouseUp;

    protected virtual void OnMouseUp( MouseEventArgs e )
    {
      if( this.MouseUp != null )
      {
        this.MouseUp( this, e );
      }
    }

    internal void InvokeOnMouseUp( MouseEventArgs e )
    {
      this.OnMouseUp( e );
    }

    [Browsable( true )]
    [Category( "Action" )]
    [System.ComponentModel.Description( "Raised when a SmartItem's dropdown is opened." )]
    public event EventHandler OpeningDropDown;

    protected virtual void OnOpeningDropDown( EventArgs e )
    {
      if( this.OpeningDropDown != null )
      {
        this.OpeningDropDown( this, e );
      }
    }

    internal void InvokeOpeningDropDown()
    {
      this.OnOpeningDropDown( EventArgs.Empty );
    }

    [Browsable( true )]
    [Category( "Appearance" )]
    [System.ComponentModel.Description( "Raised when the SmartItem is painted." )]
    public event SmartItemPaintEventHandler Paint;

    public SmartItemSection HitTest()
    {
      SmartControl parentControl = this.ParentSmartControl;

      if( parentControl == null )
        throw new InvalidOperationException( "An attempt was made to perform a hit test on a SmartItem that does not have a parent SmartControl." );

      // The current screen cursor position is converted to the parent control's client coordinates
      // before testing.
      Point point = parentControl.PointToClient( Cursor.Position );

      return this.HitTest( point );
    }

    public virtual SmartItemSection HitTest( Point point )
    {
      // The base version ignores the point: an item with a drop-down reports DropDown everywhere,
      // other items report Inside. Derived items refine this.
      if( this.DropDownFormType != null )
        return SmartItemSection.DropDown;
      else
        return SmartItemSection.Inside;
    }

    public void CalculateIdealSize()
    {
      // A 1x1 bitmap provides a Graphics for text measurement without needing a window handle.
      // Both objects are disposed after measuring.
      using( Bitmap graphicsContext = new Bitmap( 1, 1 ) )
      {
        using( Graphics graphics = Graphics.FromImage( graphicsContext ) )
        {
          this.CalcNewSize( graphics );
        }
      }
    }

    public void OpenDropDown()
    {
      SmartControl parentControl = this.ParentSmartControl;

      if( parentControl != null )
      {
        // Drop-down state lives in the parent control's root collection; assigning this item there
        // opens its drop-down.
        parentControl.Items.DroppedDownItem = this;
      }
    }

    public void CloseDropDown( bool allLevels )
    {
      SmartControl rootSmartControl = this.RootSmartControl;

      if( rootSmartControl != null && m_containingCollection != null )
      {
        // With allLevels, any open drop-down on the root control is closed, whichever item owns
        // it.
        if( allLevels == true )
        {
          if( rootSmartControl.Items.DroppedDownItem != null )
          {
            rootSmartControl.Items.DroppedDownItem = null;
          }
        }
        else
        {
          SmartControl parentSmartControl = this.ParentSmartControl;

          // Otherwise only the parent control's drop-down is closed, and only if this item owns
          // it.
          if( parentSmartControl != null && parentSmartControl.Items.DroppedDownItem == this )
          {
            parentSmartControl.Items.DroppedDownItem = null;
          }
        }
      }
    }

    public void CloseDropDown()
    {
      this.CloseDropDown( false );
    }

    public void DoClick()
    {
      this.DoClick( ClickSource.Code );
    }

    /// <summary>
    /// Ensures the item is visible in its containing SmartControl, by scrolling if necessary.
    /// </summary>
    public virtual void EnsureVisible()
    {
      // Scrolls the nearest scrolling collection so the item's rectangle fits in view. Parent
      // items are made visible first so the item has real bounds.
      SmartControl scParent = this.ParentSmartControl;

      if( ( m_containingCollection == null ) ||
        ( scParent == null ) )
      {
        throw new InvalidOperationException( "An attempt was made to bring into view a SmartItem that does not have a parent." );
      }

      // Make sure all parent items are visible
      SmartItem parent = this.ParentItem;

      // MakeVisible is virtual, so expandable parents can open instead of only setting Visible.
      while( parent != null )
      {
        parent.MakeVisible();
        parent = parent.ParentItem;
      }

      this.Visible = true;

      // Updates are suspended around the scroll change, and ResumeUpdate sits in finally so the
      // suspend count stays balanced even if a step throws.
      scParent.SuspendUpdate();

      try
      {
        // Calculate the rectangle that will define the *absolute position* of the item
        Rectangle displayRectangle = this.DisplayRectangle;

        // Save margins
        Xceed.SmartUI.UIStyle.Margins margins = scParent.Items.Margins;

        // Calculate the rectangle covering the visible area of the containing collection.
        Size visibleArea = scParent.Items.SizeAvailableForDrawingItems;

        // Take into account an eventual scroll offset.
        displayRectangle.Offset( scParent.Items.OffsetScrollBars );

        // Start testing with the containing collection of the item, and climb to the
        // parent until either scroll bars are shown or we have reach the root collection.
        SmartItemCollection collection = this.ContainingCollection;

        bool finished = false;

        while( !finished )
        {
          // Starting at the item's own collection, the loop climbs to the first collection showing
          // a scroll bar. If none shows one, it ends at the root collection, which is the one
          // scrolled.
          if( !collection.HorizontalScrollBarShown && !collection.VerticalScrollBarShown )
          {
            if( collection.ParentItem != null )
            {
              collection = collection.ParentItem.ContainingCollection;
            }
            else
            {
              collection = scParent.Items;
              finished = true;
            }
          }
          else
          {
            finished = true;
          }
        }

        // The viewport of the root collection: its scroll offset plus margins, sized to the area
        // available for drawing items.
        Rectangle collectionRectangle = new Rectangle( scParent.Items.OffsetScrollBars.X + margins.Left,
          scParent.Items.OffsetScrollBars.Y + margins.Top,
          visibleArea.Width,
          visibleArea.Height );

        // For a nested scrolling collection, its own bounds and drawing area replace the root
        // viewport.
        if( collection.ParentItem != null )
        {
          collectionRectangle = new Rectangle( scParent.Items.OffsetScrollBars.X + margins.Left + collection.Bounds.Left,
            scParent.Items.OffsetScrollBars.Y + margins.Top + collection.Bounds.Top,
            collection.SizeAvailableForDrawingItems.Width,
            collection.SizeAvailableForDrawingItems.Height );
        }
        // Compare the rectangles to find if the item is completely visible.
        Point location = Point.Empty;

        // The item extends below the viewport. If it fits, it scrolls just enough to show its
        // bottom; if it is taller, its top is aligned instead. With a viewport of 0 to 100 and an
        // item from 80 to 130, the offset is 30.
        if( ( displayRectangle.Bottom > collectionRectangle.Bottom ) && ( displayRectangle.Top > collectionRectangle.Top ) )
        {
          if( displayRectangle.Height < collectionRectangle.Height )
          {

            location.Offset( 0, displayRectangle.Bottom - collectionRectangle.Bottom );
          }
          else
          {
            location.Offset( 0, displayRectangle.Top - collectionRectangle.Top );
          }
        }
        else if( ( displayRectangle.Top < collectionRectangle.Top ) && ( displayRectangle.Bottom < collectionRectangle.Bottom ) )
        {
          if( displayRectangle.Height < collectionRectangle.Height )
          {
            location.Offset( 0, displayRectangle.Top - collectionRectangle.Top );
          }
          else
          {
            location.Offset( 0, displayRectangle.Bottom - collectionRectangle.Bottom );
          }
        }
        // Same rule horizontally: the right edge is shown for a fitting item, the left edge for a
        // wider one.
        if( ( displayRectangle.Right > collectionRectangle.Right ) && ( displayRectangle.Left > collectionRectangle.Left ) )
        {
          if( displayRectangle.Width < collectionRectangle.Width )
          {
            location.Offset( displayRectangle.Right - collectionRectangle.Right, 0 );
          }
          else
          {
            location.Offset( displayRectangle.Left - collectionRectangle.Left, 0 );
          }
        }
        else if( ( displayRectangle.Left < collectionRectangle.Left ) && ( displayRectangle.Right < collectionRectangle.Right ) )
        {
          if( displayRectangle.Width < collectionRectangle.Width )
          {
            location.Offset( displayRectangle.Left - collectionRectangle.Left, 0 );
          }
          else
          {
            location.Offset( displayRectangle.Right - collectionRectangle.Right, 0 );
          }
        }
        // Adjust the collection's offset scroll bars property.
        if( !location.IsEmpty )
        {
          // The computed delta is relative, so it is added to the collection's current scroll
          // offset before being applied.
          location.Offset( collection.OffsetScrollBars.X, collection.OffsetScrollBars.Y );
          collection.OffsetScrollBars = location;
        }
      }
      finally
      {
        scParent.ResumeUpdate();
      }
    }

    public void Refresh()
    {
      SmartControl parentSmartControl = this.ParentSmartControl;

      if( parentSmartControl != null )
      {
        // Invalidates the item and its children.
        this.Invalidate( true );

        if( this.DesignMode )
        {
          // In the designer the size is re-measured and invalidated again, because the new size
          // may have changed the bounds.
          this.CalculateIdealSize();

          this.Invalidate( true );
        }

        // Has the parent control process the accumulated invalid region.
        parentSmartControl.UpdateInvalidatedRegion();
      }
    }

    public void Invalidate()
    {
      this.Invalidate( false );
    }

    public void Invalidate( bool invalidateChildren )
    {
      SmartControl parent = this.ParentSmartControl;

      if( parent != null )
      {
        Rectangle itemRect = this.DisplayRectangle;

        // Nothing is invalidated for hidden or zero-sized items, since DisplayRectangle is empty
        // for them.
        if( itemRect.Width > 0 && itemRect.Height > 0 )
        {
          parent.Invalidate( itemRect );

          if( invalidateChildren == true )
          {
            SmartItemCollection collection = this.Items;

            if( collection.Count > 0 )
            {
              // The children area comes from the child collection's bounds, shifted by this item's
              // containing collection offset into control coordinates.
              Rectangle collectionRect = collection.Bounds;

              if( collectionRect.Width > 0 && collectionRect.Height > 0 )
              {
                Point offsetPoint = Point.Empty;

                if( m_containingCollection != null )
                  offsetPoint = m_containingCollection.AbsoluteOffset;

                parent.InvalidateRectangle( collectionRect, offsetPoint );
              }
            }
          }
        }
      }
    }

    public bool IsMnemonic( Keys key )
    {
      // The key's numeric value is read as a character and tested against the raw text, which
      // still contains its '&' markers.
      return Control.IsMnemonic( Convert.ToChar( key, System.Globalization.CultureInfo.InvariantCulture ),
        m_text );
    }

    /// <summary>
    /// Collects each character that follows a single '&amp;' in the text. "&amp;&amp;" escapes a
    /// literal ampersand and is skipped. For "&amp;Fi&amp;&amp;le" the result is "F"; for
    /// "&amp;a&amp;b" it is "ab"; a trailing '&amp;' yields nothing.
    /// </summary>
    internal string GetMnemonics()
    {

      if( m_text == null )
      {
        return string.Empty;
      }

      StringBuilder mnemonics = new StringBuilder( 2 );

      int max = m_text.Length - 1;
      int index;

      char currentChar = '&';

      index = m_text.IndexOf( '&' );

      // The scan stops when the '&' is the last character, since there is no following character
      // to read.
      while( index >= 0 && index < max )
      {

        index++;
        currentChar = m_text[index];

        if( currentChar != '&' )
        {
          mnemonics.Append( currentChar );
        }

        // Searching resumes after the character just read, so the second '&' of "&&" is never
        // treated as a prefix.
        index = m_text.IndexOf( '&', index + 1 );
      }

      return mnemonics.ToString();
    }

    /// <summary>
    /// Selects the item.  The SmartItem will get focus if it's SmartControl parent has a
    /// CanSelect and CanFocus properties that are true.
    /// </summary>
    public void Select()
    {
      // Items that cannot be selected are ignored silently.
      if( this.CanBeSelected )
      {
        SmartControl parentSmartControl = this.ParentSmartControl;

        if( parentSmartControl != null )
        {
          // restore the focus  ( In order to do so, we need to give the focus to the SmartControl)
          if( parentSmartControl.CanSelect && parentSmartControl.CanFocus && !parentSmartControl.SmartDesignMode
                && !parentSmartControl.Focused && !parentSmartControl.SubControlHasFocus )
          {
            parentSmartControl.Focus();
          }
        }

        // Selection itself is recorded on the root control.
        this.Selected = true;
      }
    }

    protected internal bool IsDropDownOpen
    {
      get
      {
        bool dropDownOpen = false;

        if( m_containingCollection != null )
        {
          // Checks the containing collection first, then the hosting control's root collection,
          // where OpenDropDown records the item.
          dropDownOpen = ( m_containingCollection.DroppedDownItem == this );

          if( dropDownOpen == false && m_containingCollection.SmartControl != null )
          {
            dropDownOpen = ( m_containingCollection.SmartControl.Items.DroppedDownItem == this );
          }
        }

        return dropDownOpen;
      }
    }

    protected internal bool HasMouseDown
    {
      get
      {
        SmartControl rootSmartControl = this.RootSmartControl;
        SmartControl parentSmartControl = this.ParentSmartControl;

        // Mirrors HasMouseOver, but uses the parent control's pressed item and additionally
        // requires a parent control.
        return ( ( this.IsEnabled == true ) &&
          ( rootSmartControl != null ) && ( m_containingCollection != null ) &&
          ( parentSmartControl != null ) && ( parentSmartControl.DownSmartItemInternal == this ) &&
          ( ( rootSmartControl.DesignModeInternal == false ) ||
          ( this.ActiveInDesigner == true ) ) );
      }
    }

    /// <summary>
    /// Item types the designer offers for children; DefaultSmartItemType picks the first. Null
    /// means no preference.
    /// </summary>
    protected internal virtual Type[] PreferredSmartItemTypes
    {
      get
      {
        return null;
      }
    }

    protected virtual Type[] ExcludedSmartItemTypes
    {
      get
      {
        return null;
      }
    }

    protected Size ContainerSize
    {
      get
      {
        // Drawing area available to items in the containing collection, or Size.Empty when
        // detached.
        if( ( this.ParentSmartControl != null ) && ( m_containingCollection != null ) )
        {
          Size collectionSize = m_containingCollection.SizeAvailableForDrawingItems;

          // If the items is at design time, shrink the width to make room for the
          // DropDown arrow and the 'Here' string.
          if( ( m_clickHereItem == true ) || ( m_isDesignTimeSelected == true ) )
          {
            // Design-time sample and selected items lose 13 pixels of width, matching the 13
            // pixels CalcNewSize adds. The result never drops below zero.
            collectionSize.Width = Math.Max( 0, collectionSize.Width - 13 );
          }
          return collectionSize;
        }

        return Size.Empty;
      }
    }

    protected internal bool SmartDesignMode
    {
      get
      {
        SmartControl parentControl = this.ParentSmartControl;

        // False for detached items, which have no control to take the mode from.
        return ( parentControl != null ) && ( parentControl.SmartDesignMode );
      }
    }

    protected virtual void PaintItemsBackground( SmartPaintEventArgs e )
    {
      this.Items.PaintItemsBackground( e );
    }

    protected object GetPropertyValue( object key, object defaultValue )
    {
      // A key mapped to null is treated like a missing key, so callers always get the default in
      // that case.
      if( ( m_properties != null ) && m_properties.ContainsKey( key ) && ( m_properties[ key ] != null ) )
      {
        return m_properties[ key ];
      }

      return defaultValue;
    }

    protected void SetPropertyValue( object key, object value )
    {
      // The bag is created on first write, so items that never use optional properties carry no
      // hashtable.
      if( m_properties == null )
      {
        m_properties = new Hashtable();
      }

      // Writing null removes the key rather than storing null, so the bag only ever holds non-null
      // values.
      if( m_properties.ContainsKey( key ) )
      {
        if( value != null )
        {
          m_properties[ key ] = value;
        }
        else
        {
          m_properties.Remove( key );
        }
      }
      else if( value != null )
      {
        m_properties.Add( key, value );
      }
    }

    protected void DoClick( ClickSource action )
    {
      SmartControl parentControl = this.ParentSmartControl;

      if( parentControl != null )
      {
        // Clicks are routed through the parent control rather than raised directly, so the control
        // can apply its own click handling. Detached items do nothing.
        parentControl.InvokeItemClick( this, action );
      }
    }

    protected virtual void MakeVisible()
    {
      // Used by EnsureVisible on each ancestor; derived items can override it to also expand or
      // open.
      this.Visible = true;
    }

    protected virtual bool AllowTabStop( SmartItem selectedSmartItem, bool forward )
    {
      // Base items are never tab stops; AllowTabStopInternal also requires CanBeSelected.
      return false;
    }

    protected virtual SmartLayout CreateDefaultLayout()
    {
      return null;
    }

    protected virtual VirtualControl CreateVirtualControl()
    {
      return null;
    }

    protected void RaiseEvent( object eventKey, EventArgs e )
    {
      // Handlers are invoked through DynamicInvoke, which dispatches by reflection. The event args
      // type must therefore match the delegate stored under the key.
      Delegate handler = this.Events[ eventKey ];

      if( handler != null )
      {
        handler.DynamicInvoke( new object[] { this, e } );
      }
    }

    internal void InvokeDrawAdornments( SmartItemPaintEventArgs e )
    {
      // Hidden items are drawn faded.
      if( this.Visible == false )
      {
        // Hidden items, which are only painted in the designer, get a white wash at 0.7 of the
        // current opacity. The division afterwards restores the opacity for the drawing that
        // follows.
        e.SmartPaint.Opacity *= 0.7;
        e.SmartPaint.FillRectangle( Color.White, e.Bounds );
        e.SmartPaint.Opacity /= 0.7;
      }

      Color frameColor = Color.Empty;

      // Frame color: red for the design-selected item, yellow for the sample item, none otherwise.
      // Selection takes priority when both apply.
      if( m_isDesignTimeSelected == true )
        frameColor = Color.Red;
      else if( m_clickHereItem == true )
        frameColor = Color.Yellow;

      if( frameColor != Color.Empty )
      {
        // Two-pixel bars along the top, bottom, left and right edges, plus one at Width-15 that
        // sets off the strip where the arrow is drawn.
        e.SmartPaint.FillShadeRectangle( new Rectangle( 0, 0, e.Bounds.Width, 2 ), Color.Black, frameColor );
        e.SmartPaint.FillShadeRectangle( new Rectangle( e.Bounds.Height % 2, e.Bounds.Height - 2, e.Bounds.Width - e.Bounds.Height % 2, 2 ), Color.Black, frameColor );
        e.SmartPaint.FillShadeRectangle( new Rectangle( 0, 2, 2, e.Bounds.Height - 2 ), Color.Black, frameColor );
        e.SmartPaint.FillShadeRectangle( new Rectangle( e.Bounds.Width - 2, e.Bounds.Width % 2, 2, e.Bounds.Height - e.Bounds.Width % 2 ), Color.Black, frameColor );
        e.SmartPaint.FillShadeRectangle( new Rectangle( e.Bounds.Width - 15, e.Bounds.Width % 2 + 1, 2, e.Bounds.Height - e.Bounds.Width % 2 - 1 ), Color.Black, frameColor );

        // The arrow icon is loaded from a resource next to SmartControl on each paint and disposed
        // right after drawing.
        using( Bitmap dropDownArrow = new Bitmap( typeof( SmartControl ), "DropDownArrow.ico" ) )
        {
          e.SmartPaint.DrawBitmap( dropDownArrow, e.Bounds.Width - 10, e.Bounds.Height / 2 - 1 );
        }
      }

      if( m_clickHereItem == true )
      {
        // The sample item gets an extra white wash at 0.35 opacity, restored afterwards.
        e.SmartPaint.Opacity *= 0.35;
        e.SmartPaint.FillRectangle( Color.White, e.Bounds );
        e.SmartPaint.Opacity /= 0.35;
      }
    }


    /// <summary>
    /// Marks the design-time sample entry. It widens measurement, changes painting and survives the
    /// designer cleanup in CreateSubSmartControl.
    /// </summary>
    private bool m_clickHereItem = false;

    internal bool ActiveInDesigner
    {
      get
      {
        // Read from the concrete type's attribute on each access. No attribute means false.
        ActiveInDesignerAttribute activeInDesignerAttribute = (ActiveInDesignerAttribute)
          Attribute.GetCustomAttribute( this.GetType(), typeof( ActiveInDesignerAttribute ) );

        if( activeInDesignerAttribute == null )
          return false;
        else
          return activeInDesignerAttribute.ActiveInDesigner;
      }
    }


    internal bool IsInternal
    {
      get
      {
        // Read by reflection on each access; false when the type carries no
        // InternalSmartItemAttribute.
        InternalSmartItemAttribute isInternalAttribute = (InternalSmartItemAttribute)
                                Attribute.GetCustomAttribute( this.GetType(), typeof( InternalSmartItemAttribute ) );

        if( isInternalAttribute == null )
          return false;
        else
          return isInternalAttribute.IsInternal;
      }
    }


    internal Type DefaultSmartItemType
    {
      get
      {
        // The virtual PreferredSmartItemTypes is read twice here, so an override should return a
        // stable array.
        if( ( this.PreferredSmartItemTypes != null ) && ( this.PreferredSmartItemTypes.Length > 0 ) )
          return this.PreferredSmartItemTypes[ 0 ];
        else
          return null;
      }
    }


    internal Type DropDownFormType
    {
      get
      {
        return m_dropDownType;
      }
    }


    internal bool CloseDropDownOnMouseDown
    {
      get
      {
        // With no DropDownAttribute, a mouse-down on the parent closes the drop-down (true is the
        // default).
        DropDownAttribute dropDownAttribute = (DropDownAttribute)
                      Attribute.GetCustomAttribute( this.GetType(), typeof( DropDownAttribute ) );

        if( dropDownAttribute == null )
          return true;
        else
          return dropDownAttribute.CloseDropDownOnParentMouseDown;
      }
    }

    internal bool LockDropDown
    {
      get
      {
        DropDownAttribute dropDownAttribute = (DropDownAttribute)
          Attribute.GetCustomAttribute( this.GetType(), typeof( DropDownAttribute ) );

        // Defaults to false when the type carries no DropDownAttribute.
        if( dropDownAttribute == null )
          return false;
        else
          return dropDownAttribute.LockDropDown;
      }
    }

    internal bool IsDesignTimeSelected
    {
      get
      {
        // True when this item or any descendant is design-selected; the search stops at the first
        // hit.
        bool selected = m_isDesignTimeSelected;

        if( selected == false )
        {
          foreach( SmartItem item in this.Items )
          {
            selected = item.IsDesignTimeSelected;
            if( selected == true )
              break;
          }
        }

        return selected;
      }
    }


    internal bool DesignTimeSelected
    {
      get
      {
        return m_isDesignTimeSelected;
      }
      set
      {
        if( m_isDesignTimeSelected != value )
        {
          m_isDesignTimeSelected = value;

          // Selecting an item in the designer scrolls it into view first.
          if( m_isDesignTimeSelected == true )
            this.EnsureVisible();

          if( m_isDesignTimeSelected == true )
          {
            // The child collection stays in design mode while this item or any direct child is
            // design-selected.
            this.Items.SmartDesignMode = true;
          }
          else
          {
            bool designMode = false;

            foreach( SmartItem item in this.Items )
            {
              if( item.DesignTimeSelected == true )
              {
                designMode = true;
                break;
              }
            }

            this.Items.SmartDesignMode = designMode;
          }

          // The containing collection is updated the same way, but only for nested items;
          // first-level collections are left alone.
          if( this.ParentItem != null )
          {
            if( this.ParentItem.DesignTimeSelected == true )
            {
              this.ContainingCollection.SmartDesignMode = true;
            }
            else
            {
              bool designMode = false;

              foreach( SmartItem item in this.ContainingCollection )
              {
                if( item.DesignTimeSelected == true )
                {
                  designMode = true;
                  break;
                }
              }

              this.ContainingCollection.SmartDesignMode = designMode;
            }
          }
          this.Invalidate();
        }
      }
    }

    internal Hashtable Properties
    {
      get
      {
        return m_properties;
      }
    }

    /// <summary>
    /// Builds the control that shows this item's children in a drop-down. It requires the child
    /// collection and keeps the result in m_subSmartControl until ClearSubSmartControl.
    /// </summary>
    internal SmartControl CreateSubSmartControl()
    {
      if( m_smartItems == null )
      {
        throw new SmartUIInternalException( "Cannot create a sub SmartControl if Items is null." );
      }

      m_subSmartControl = new SubSmartControl( this );

      m_subSmartControl.SuspendUpdate();

      // The SmartControl must be it's root. (The item might not have a parent yet).
      m_subSmartControl.Items.SmartControl = m_subSmartControl;

      // Set image list.
      SmartControl parent = this.ParentSmartControl;

      m_subSmartControl.ItemsImageList = ( parent != null ) ? parent.ItemsImageList : null;

      SmartControl rootSmartControl = this.RootSmartControl;

      if( rootSmartControl != null )
      {
        // Keyboard cues, opacity and font are copied from the root once, at creation; later
        // changes on the root are not propagated here.
        m_subSmartControl.InternalShowKeyboardCues = rootSmartControl.InternalShowKeyboardCues;
        m_subSmartControl.Opacity = rootSmartControl.Opacity;
        m_subSmartControl.Font = rootSmartControl.Font;

        if( ( rootSmartControl.SmartDesignMode == true ) && ( m_clickHereItem == false ) )
        {
          m_subSmartControl.SetSmartDesignMode( true );

          // However remove anything which does not belong to the control.
          for( int i = m_subSmartControl.Items.Count - 1; i >= 0; i-- )
          {
            SmartItem item = m_subSmartControl.Items[ i ];

            // Leave Here and sites.
            if( ( item.ClickHereItem == false ) && ( item.Site == null ) )
            {
              m_subSmartControl.Items.RemoveAt( i );
            }
          }
        }
      }

      m_subSmartControl.ResumeUpdate();

      return m_subSmartControl;
    }

    internal void CalcNewSize( Graphics g )
    {
      Font font = null;

      // Measures with the hover font while hovered, so an item with a larger OverFont grows while
      // the mouse is over it.
      if( this.HasMouseOver )
        font = this.OverFont;
      else
        font = this.Font;

      // Detached items are not measured; their ideal size keeps its previous value.
      if( m_containingCollection != null && font != null )
      {
        Size size = Size.Empty;

        using( StringFormat format = new StringFormat() )
        {
          if( this.UseMnemonic == true )
          {
            // Show makes measurement ignore the '&' markers and reserve room for underlines; None
            // measures them as literal characters.
            format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
          }
          else
          {
            format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
          }

          size = this.CalculateSize( g, font, format );
        }

        // When showing the Sample item.
        if( ( m_clickHereItem == true ) || ( m_isDesignTimeSelected == true ) )
        {
          // Add room for the 'Here'
          size.Width += 13;
          // Design-time sample and selected items get 13 extra pixels of width and at least 10 of
          // height.
          size.Height = Math.Max( 10, size.Height );
        }

        // The layout runs again only when the measured size actually changed, so repeated
        // measuring of an unchanged item costs no relayout.
        if( m_idealSize != size )
        {
          this.m_idealSize = size;
          if( this.m_containingCollection.Layout != null )
            this.m_containingCollection.Layout.InvokeLayout();
        }
      }
    }

    SmartControl m_subSmartControl = null;

    internal SmartControl SubSmartControl
    {
      get
      {
        return m_subSmartControl;
      }
    }

    internal void ClearSubSmartControl()
    {
      m_subSmartControl = null;
    }

    internal bool ClickHereItem
    {
      get
      {
        return m_clickHereItem;
      }
      set
      {
        if( m_clickHereItem != value )
        {
          m_clickHereItem = value;
          // When an item becomes the sample in a root collection, it is scrolled into view.
          if( m_clickHereItem && this.m_containingCollection != null && this.m_containingCollection.IsRootCollection )
            this.EnsureVisible();

          SmartControl sc = this.ParentSmartControl;
          // The layout of the hosting control's root items is rerun.
          if( m_smartItems != null && sc != null )
            sc.Items.Layout.InvokeLayout();
        }
      }
    }

    internal void OpenDropDown( Control control, Point point )
    {
      this.OpenDropDown( control, new Rectangle( point, Size.Empty ) );
    }

    internal void OpenDropDown( Control control, Rectangle dropdownBounds )
    {
      // The bounds are in the given control's client coordinates and are converted to screen
      // coordinates. With a null control they are used as screen coordinates directly.
      Point point = dropdownBounds.Location;

      if( control != null )
      {
        point = control.PointToScreen( point );
      }

      SmartControl parent = this.ParentSmartControl;

      if( parent != null )
      {
        parent.DoDropDown( this, new Rectangle( point, dropdownBounds.Size ) );
      }
    }

    internal void CheckVirtualControlNeed()
    {
      if( m_virtualControl != null )
      {
        // The virtual control decides whether a real control is needed in the item's current
        // state; items without one skip this.
        m_virtualControl.CheckControlNeed();
      }
    }

    internal void InvokeRemovedFromCollection()
    {
      this.CheckVirtualControlNeed();
    }

    internal void InvokeMnemonic()
    {
      this.ProcessMnemonic();
    }


    Rectangle m_itemRectangle = Rectangle.Empty;

    internal Rectangle InternalRectangleForStorage
    {
      set
      {
        m_itemRectangle = value;
      }

      get
      {
        return m_itemRectangle;
      }
    }

    internal bool IsDesignMode
    {
      get
      {
        if( m_clickHereItem == true )
          return true;

        return this.DesignMode;
      }
    }

    internal void DoPaint( SmartItemPaintEventArgs e )
    {
      // Paint order: derived foreground, then the virtual control's drawing when it is virtual,
      // then Paint handlers, which therefore draw on top.
      this.PaintForeground( e );

      if( m_virtualControl != null && m_virtualControl.IsVirtual )
      {
        m_virtualControl.InvokeDrawVirtualControl( e );
      }

      if( this.Paint != null )
      {
        this.Paint( this, e );
      }
    }

    internal void InvokePaintItemsBackground( SmartPaintEventArgs e )
    {
      this.PaintItemsBackground( e );
    }

    internal void SetIndex( int newIndex )
    {
      // Called by the owning collection; IndexChanged fires only on actual moves.
      if( m_index != newIndex )
      {
        m_index = newIndex;
        this.OnIndexChanged( EventArgs.Empty );
      }
    }

    internal void SetItemsCollection( SmartItemCollection collection )
    {
      // The ScrollChange subscription follows the item from the old collection to the new one, but
      // only for items with a virtual control, whose position must track scrolling.
      if( m_virtualControl != null && m_containingCollection != null )
      {
        m_containingCollection.ScrollChange -= new EventHandler( ContainingCollection_ScrollChange );
      }

      m_containingCollection = collection;

      if( m_virtualControl != null && m_containingCollection != null )
      {
        m_containingCollection.ScrollChange += new EventHandler( ContainingCollection_ScrollChange );
      }
    }

    private void ContainingCollection_ScrollChange( object sender, EventArgs e )
    {
      // Only subscribed when a virtual control exists, so the assertion records that invariant.
      System.Diagnostics.Trace.Assert( m_virtualControl != null );

      m_virtualControl.UpdateControlLocation();
    }

    internal void PropertyChanged( string propertyName )
    {
      SmartControl parentSmartControl = this.ParentSmartControl;

      // Only repaints in the designer, and repaints the whole parent control instead of the item's
      // rectangle.
      if( ( this.DesignMode == true ) && ( parentSmartControl != null ) )
      {
        parentSmartControl.Invalidate();
      }
    }

    private bool ShouldSerializeItems()
    {
      // Always true after construction, since DoInitialize always creates the collection.
      return ( m_smartItems != null );
    }

    internal bool AllowTabStopInternal( SmartItem selectedSmartItem, bool forward )
    {
      // CanBeSelected is checked first, so the virtual AllowTabStop is only consulted for
      // selectable items.
      return this.CanBeSelected && this.AllowTabStop( selectedSmartItem, forward );
    }

    internal void InvokeEnter()
    {
      // Entering or leaving focus can change the virtual control's need and the item's look, so
      // both are refreshed.
      this.CheckVirtualControlNeed();

      this.Invalidate();
    }

    internal void InvokeLeave()
    {
      this.CheckVirtualControlNeed();

      this.Invalidate();
    }

    private void DoInitialize()
    {
      // Runs the license check for every item created, before any other initialization.
      Licenser.CheckLicense( this, typeof( SmartItem ) );

      //add the dropdown type to the hashtable
      Type t = this.GetType();

      // A cache miss yields null here. ContainsKey then tells a type without a drop-down (cached
      // null) apart from a type not yet inspected.
      m_dropDownType = (Type)DropDownTypes[ t ];

      if( !DropDownTypes.ContainsKey( t ) )
      {
        DropDownAttribute dropAttribute = (DropDownAttribute)Attribute.GetCustomAttribute( t, typeof( DropDownAttribute ) );
        if( dropAttribute != null )
        {
          m_dropDownType = dropAttribute.Type;
        }

        DropDownTypes[ t ] = m_dropDownType;
      }

      // The child collection is created before the virtual control and layout, which may expect it
      // to exist.
      m_smartItems = new SmartItemCollection( this );
      m_virtualControl = this.CreateVirtualControl();
      if( m_virtualControl != null )
      {
        m_virtualControl.SetSmartItem( this );
      }
      SmartLayout layout = this.CreateDefaultLayout();
      if( layout != null )
      {
        // Only a non-null layout from the virtual CreateDefaultLayout replaces the collection's
        // own.
        m_smartItems.SetLayout( layout );
      }

      // Applies the overridable defaults directly to the fields, bypassing the setters and their
      // layout refresh and events.
      m_fitHeightToLayout = DefaultFitHeightToLayout;
      m_fitWidthToLayout = DefaultFitWidthToLayout;
    }

    private int m_overImageIndex = -1;
    private int m_downImageIndex = -1;
    private int m_disabledImageIndex = -1;
    /// <summary>
    /// All image indices use -1 for "no image", matching the setters' lower bound.
    /// </summary>
    private int m_imageIndex = -1;
    /// <summary>
    /// Position in the containing collection, maintained through SetIndex.
    /// </summary>
    private int m_index = 0;
    private string m_key = string.Empty;
    private string m_toolTipText = string.Empty;
    private bool m_visible = true;
    private Color m_foreColor = Color.Empty;
    private Color m_overForeColor = Color.Empty;
    private bool m_enabled = true;
    private bool m_useMnemonic = true;
    private Font m_font = null;
    private Font m_overFont = null;

    private VirtualControl m_virtualControl = null;
    private Hashtable m_properties = null;
    private SmartItemCollection m_smartItems = null;

    /// <summary>
    /// Cached result of the last measurement in CalcNewSize; IdealSize adds the design-time minimum
    /// on read.
    /// </summary>
    private Size m_idealSize = Size.Empty;
    private SmartItemCollection m_containingCollection = null;
    private bool m_isDesignTimeSelected = false;
    private Image m_image = null;
    private string m_text = string.Empty;
    /// <summary>
    /// Drop-down form type taken from the type cache in DoInitialize; null means the item has no
    /// drop-down.
    /// </summary>
    private Type m_dropDownType = null;
  }
}
