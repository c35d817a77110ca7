/*
 * Base Windows Forms control that hosts a tree of SmartItems and routes painting, mouse, keyboard,
 * focus, selection and dropdowns to them. A nested sub-control passes its selection, style, theme
 * and mouse-over state up to the control that owns its parent item, so a whole hierarchy behaves
 * as one control. Display work is batched by a counter: SuspendUpdate and ResumeUpdate must be
 * paired, and while suspended, refresh and update requests only set flags that the final
 * ResumeUpdate flushes. Dropdowns are separate forms created by reflection from an item's dropdown
 * form type. A mouse hook lives between DropDownBegun and DropDownEnded, and one static keyboard
 * hook is shared by all instances and disposed once Unregister reports zero.
 */
namespace Xceed.SmartUI
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Collections;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Reflection;
    using System.Globalization;
    using System.Windows.Forms;
    using System.Drawing.Imaging;
    using Xceed.SmartUI.Forms;
    using Xceed.SmartUI.Win32;
    using Xceed.SmartUI.UIStyle;
    using Xceed.SmartUI.UIStyle.SmartSkins;
    using Xceed.Utils.Licensing;

    [Designer( "Xceed.SmartUI.Design.SmartControlDesigner, Xceed.SmartUI.Design, Version=3.3.5471.0, Culture=neutral, PublicKeyToken=ba83ff368b7563c6" )]
    [ToolboxItem(false), DesignerCategory(""), DefaultProperty("UIStyle"), DefaultEvent("Click")]
    [Description(@"Represents any SmartControl and exposes properties and methods that allow their manipulation.")]
    public abstract partial class SmartControl : System.Windows.Forms.Control, ISupportInitialize
    {
        #region SmartControl() [constructor]

        /// <summary>
        /// Chains to the parameterless constructor first, then adds the control to the given
        /// container so the container disposes it later; a null container skips the add.
        /// </summary>
        protected SmartControl( System.ComponentModel.IContainer components ) : this()
        {
            if( components != null && this != null )
                components.Add( this );
        }

        #endregion SmartControl() [constructor]

        #region ISupportInitialize.BeginInit

        /// <summary>
        /// Designer-generated code sets many properties between BeginInit and EndInit; holding the
        /// update counter here lets those assignments only mark flags instead of repainting one by
        /// one.
        /// </summary>
        void System.ComponentModel.ISupportInitialize.BeginInit()
        {
            this.SuspendUpdate();
        }

        #endregion ISupportInitialize.BeginInit

        #region ISupportInitialize.EndInit

        /// <summary>
        /// Releases the hold taken in BeginInit, which flushes any deferred margin, bounds and
        /// repaint work, then refreshes every item and its children once now that all properties
        /// are in place.
        /// </summary>
        void System.ComponentModel.ISupportInitialize.EndInit()
        {
            this.ResumeUpdate();
            this.Items.Refresh( true );
        }

        #endregion ISupportInitialize.EndInit

        #region Font

        /// <summary>
        /// Reports the subclass's DefaultFont while the font is flagged as default and that default
        /// is not null; otherwise falls back to the font stored in the base control.
        /// </summary>
        public override System.Drawing.Font Font
        {
            get
            {
                if( m_fontIsSetToDefault )
                {
                    System.Drawing.Font defaultFont = this.DefaultFont;

                    if( defaultFont != null )
                        return defaultFont;
                }

                return base.Font;
            }
            set
            {
                // The flag is computed before the base assignment, so assigning a value equal to
                // DefaultFont marks the font as default and keeps it out of designer
                // serialization.
                m_fontIsSetToDefault = ( value == this.DefaultFont );
                base.Font = value;
            }
        }

        /// <summary>
        /// Returns null here, which makes the Font getter always use the base control's font unless
        /// a subclass supplies its own default.
        /// </summary>
        protected virtual System.Drawing.Font DefaultFont
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Found by the designer through its naming pattern; the font is written to designer code
        /// only when it was set to something other than the default.
        /// </summary>
        private bool ShouldSerializeFont()
        {
            return ( m_fontIsSetToDefault == false );
        }

        /// <summary>
        /// Goes through the Font setter, so the default flag is set again along with the base font.
        /// </summary>
        private void ResetFont()
        {
            this.Font = this.DefaultFont;
        }

        #endregion Font

        #region BackColor

        /// <summary>
        /// While the default flag is set and a subclass supplies a non-empty DefaultBackColor, that
        /// color wins over whatever the base control holds.
        /// </summary>
        public override System.Drawing.Color BackColor
        {
            get
            {
                if( m_backColorIsSetToDefault && ( this.DefaultBackColor != Color.Empty ) )
                    return this.DefaultBackColor;

                return base.BackColor;
            }
            set
            {
                bool repaintControl = false;

                if( value.IsEmpty )
                {
                    // We will trigger a Repaint of the SmartControl if the ShouldSerializeBackColor
                    // is true. This verification has to be done before the assignation of the BackColor
                    // value to respect the request. That is because if you set the BackColor to a default
                    // value, the ShouldSerializeBackColor will always return false thereafter, preventing
                    // the resetting of the BackColor and changing the default value.
                    repaintControl = this.ShouldSerializeBackColor();

                    // The base control is given the default value as well, so base.BackColor stays
                    // meaningful if a subclass's default later becomes empty.
                    base.BackColor = this.DefaultBackColor;
                    m_backColorIsSetToDefault = true;
                }
                else
                {
                    // If the new value is different from the actual one or if the BackColor
                    // was set to the default, then the Repaint of the SmartControl
                    // will be needed. Note: The condition with m_backColorIsSetToDefault is necessary
                    // otherwise base.BackColor will always return the default value.
                    repaintControl = m_backColorIsSetToDefault || ( base.BackColor != value );
                    // Cleared before the base assignment so the getter returns the explicit color
                    // from this point on.
                    m_backColorIsSetToDefault = false;
                    base.BackColor = value;
                }

                // Repaint the control only if the color actually changed. This avoids an extra
                // Paint message when the property grid reassigns the default value on reset.
                if( repaintControl == true )
                    this.Invalidate();
            }
        }

        /// <summary>
        /// The designer writes BackColor into generated code only after an explicit, non-empty
        /// color has been assigned.
        /// </summary>
        protected bool ShouldSerializeBackColor()
        {
            return ( m_backColorIsSetToDefault == false );
        }

        /// <summary>
        /// Color.Empty is the reset request: the setter's empty branch stores the default and sets
        /// the default flag.
        /// </summary>
        public override void ResetBackColor()
        {
            this.BackColor = Color.Empty;
        }

        /// <summary>
        /// Color.Empty here means no subclass default exists, so the getter always returns
        /// base.BackColor.
        /// </summary>
        protected virtual System.Drawing.Color DefaultBackColor
        {
            get
            {
                return System.Drawing.Color.Empty;
            }
        }

        #endregion BackColor

        #region Cursor

        /// <summary>
        /// The getter reports whatever cursor is showing, which may be the temporary one set by
        /// SetTempCursor rather than the one last assigned.
        /// </summary>
        public override System.Windows.Forms.Cursor Cursor
        {
            get
            {
                return base.Cursor;
            }
            set
            {
                // The requested cursor is always remembered; while a temporary cursor is active
                // the visible cursor is left alone, and SetTempCursor(null) restores the
                // remembered one.
                m_controlCursor = value;
                if( tempCursorActive == false )
                    base.Cursor = value;
            }
        }

        /// <summary>
        /// Swaps the visible cursor for an item-specific one, or restores the control's own cursor
        /// when passed null; calls in smart design mode change nothing.
        /// </summary>
        private void SetTempCursor( System.Windows.Forms.Cursor tempCursor )
        {
            if( m_smartDesignMode == false )
            {
                if( tempCursor == null )
                {
                    tempCursorActive = false;
                    base.Cursor = m_controlCursor;
                }
                else
                {
                    tempCursorActive = true;
                    base.Cursor = tempCursor;
                }
            }
        }

        #endregion Cursor

        #region InternalShowKeyboardCues [internal property]

        /// <summary>
        /// The getter ORs the system setting with the forced flag, so assigning false only drops
        /// the forced part and cues still show when the base control asks for them.
        /// </summary>
        internal bool InternalShowKeyboardCues
        {
            get
            {
                return base.ShowKeyboardCues || m_forcedKeyboardCues;
            }
            set
            {
                m_forcedKeyboardCues = value;
            }
        }

        #endregion InternalShowKeyboardCues [internal property]

        #region GainFocusOnMouseDown [property]

        [Description(@"Raised when the value of the GainFocusOnMouseDown property is changed.")]
        [Category("Property Changed")]
        [Browsable(true)]
        public event System.EventHandler GainFocusOnMouseDownChanged;

        [Category("Behavior")]
        [Description("Indicates if the SmartControl gains focus when the mouse button is pressed.")]
        [Localizable(false)]
        [Browsable(true)]
        [MergableProperty(true)]
        public bool GainFocusOnMouseDown
        {
            get
            {
                return m_gainFocusOnMouseDown;
            }
            set
            {
                // Assigning the current value raises no event.
                if( value != m_gainFocusOnMouseDown )
                {
                    m_gainFocusOnMouseDown = value;

                    this.OnGainFocusOnMouseDownChanged( EventArgs.Empty );
                }
            }
        }

        public void ResetGainFocusOnMouseDown()
        {
            this.GainFocusOnMouseDown = this.DefaultGainFocusOnMouseDown;
        }

        /// <summary>
        /// Defaults to true; subclasses may override, and both the reset and the serialization
        /// check follow the override.
        /// </summary>
        protected virtual bool DefaultGainFocusOnMouseDown
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Only a value that differs from DefaultGainFocusOnMouseDown is written to designer code.
        /// </summary>
        private bool ShouldSerializeGainFocusOnMouseDown()
        {
            return ( this.GainFocusOnMouseDown != this.DefaultGainFocusOnMouseDown );
        }

        protected virtual void OnGainFocusOnMouseDownChanged( System.EventArgs e )
        {
            if( GainFocusOnMouseDownChanged != null )
                this.GainFocusOnMouseDownChanged( this, e );
        }

        #endregion GainFocusOnMouseDown [property]

        #region ItemsImageList [property]

        [Description(@"Raised when the value of the ItemsImageList property is changed.")]
        [Category("Property Changed")]
        [Browsable(true)]
        public event System.EventHandler ItemsImageListChanged;

        [Category("Appearance")]
        [Description("The list of images that will be used by the child items of the SmartControl.")]
        [Localizable(true)]
        [Browsable(true)]
        [DefaultValue(null)]
        [MergableProperty(false)]
        public System.Windows.Forms.ImageList ItemsImageList
        {
            get
            {
                return m_imageList;
            }
            set
            {
                if( value != m_imageList )
                {
                    m_imageList = value;

                    // Only direct items are visited; deeper levels are reached through each
                    // sub-control's own setter running the same loop.
                    foreach( SmartItem smartItem in m_smartItems )
                    {
                        if( ( smartItem != null ) &&
                            ( smartItem.SubSmartControl != null ) &&
                            ( smartItem.SubSmartControl.ItemsImageList != null ) )
                        {
                            smartItem.SubSmartControl.ItemsImageList = value;
                        }
                    }

                    // The change event is raised before the repaint, and Invalidate(true) also
                    // marks child controls so item images redraw.
                    this.OnItemsImageListChanged( System.EventArgs.Empty );
                    this.Invalidate( true );
                }
            }
        }

        protected virtual void OnItemsImageListChanged( System.EventArgs e )
        {
            if( ItemsImageListChanged != null )
                this.ItemsImageListChanged( this, e );
        }

        #endregion ItemsImageList [property]

        #region Opacity [property]
        [Category("Appearance")]
        [TypeConverter(typeof(OpacityConverter))]
        [Description("The opacity level of the SmartControl.")]
        [Localizable(false)]
        [Browsable(true)]
        [MergableProperty(true)]
        internal double Opacity
        {
            get
            {
                return m_opacity;
            }
            set
            {
                if( ( value < 0.0 ) || ( value > 1.0 ) )
                {
                    throw new ArgumentOutOfRangeException( "Opacity",
                        value, "The opacity of the SmartControl must be greater than or equal to zero or less than or equal to one." );
                }

                if( m_opacity != value )
                {
                    m_opacity = value;

                    foreach( SmartItem smartItem in m_smartItems )
                    {
                        if( ( smartItem != null ) &&
                            ( smartItem.SubSmartControl != null ) )
                        {
                            smartItem.SubSmartControl.Opacity = m_opacity;
                        }
                    }

                    this.Invalidate();
                }
            }
        }

        #endregion Opacity [property]

        #region SelectedItem [property]

        [Category("Action")]
        [Description("Raised when the value of the SelectedItem property is changed.")]
        public event System.EventHandler SelectedItemChanged;

        [DefaultValue(null)]
        [Browsable(false)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public SmartItem SelectedItem
        {
            get
            {
                if( m_parentSmartItem != null )
                {
                    SmartControl root = m_parentSmartItem.RootSmartControl;

                    if( root != null )
                        return root.SelectedItem;
                }

                return m_selectedSmartItem;
            }
            set
            {
                // An item whose root is another control is rejected, so a selection never points
                // into a foreign hierarchy.
                if( ( value != null ) && ( value.RootSmartControl != this ) )
                    throw new ArgumentException( "An attempt was made to select a SmartItem that is not a child of the SmartControl", "SelectedItem" );

                // None of the subsequent code should be executed unless the specified
                // value is different than the current one.
                if( m_selectedSmartItem == value )
                    return;

                // Only if the specified item is not null do we verify if the specified SmartItem can
                // be set as selected. Setting a SmartItem to null is always allowed.
                if( ( value != null ) && ( value.CanBeSelected == false ) )
                    throw new ArgumentException( "An attempt was made to select a SmartItem which cannot be selected.", "SelectedItem" );

                // Store the previously selected item, if any, then set the newly selected SmartItem.
                // The selected SmartItem must be set before the calls to EnsureVisible and Invalidate,
                // which cause a Paint message for the SmartControl, to allow the control to be painted
                // correctly.
                SmartItem previousSelectedItem = m_selectedSmartItem;
                // The field is written before any notification so that handlers and paints
                // triggered below already see the new selection.
                m_selectedSmartItem = value;

                // Now that the selected SmartItem has been changed, inform the SmartItems of the change.
                if( previousSelectedItem != null )
                {
                    previousSelectedItem.Invalidate();
                    previousSelectedItem.InvokeSelectedChanged();
                }

                if( m_selectedSmartItem != null )
                {
                    // EnsureVisible can scroll and repaint; the field is read again after it and
                    // after each following call in case something reached through them changed the
                    // selection meanwhile.
                    m_selectedSmartItem.EnsureVisible();

                    if( m_selectedSmartItem != null )
                    {
                        m_selectedSmartItem.Invalidate();
                        m_selectedSmartItem.InvokeSelectedChanged();
                    }

                    if( m_selectedSmartItem != null )
                        m_selectedSmartItem.InvokeEnter();
                }

                // Leave on the old item fires after Enter on the new one, and the control-level
                // SelectedItemChanged comes last, once both items are updated.
                if( previousSelectedItem != null )
                    previousSelectedItem.InvokeLeave();

                // Raise the SelectedItemChanged event
                this.OnSelectedItemChanged( EventArgs.Empty );
            }
        }

        protected virtual void OnSelectedItemChanged( System.EventArgs e )
        {
            if( SelectedItemChanged != null )
                this.SelectedItemChanged( this, e );
        }

        #endregion SelectedItem [property]

        #region UIStyle [property]

        [Description("Raised when the value of the UIStyle property is changed.")]
        [Category("Property Changed")]
        [Browsable(true)]
        public event System.EventHandler UIStyleChanged;

        [Browsable(true)]
        [Description("The appearance of the SmartControl and its SmartItems.")]
        [TypeConverter("Xceed.SmartUI.Design.UIStyleConverter, Xceed.SmartUI.Design, Version=3.3.5471.0, Culture=neutral, PublicKeyToken=ba83ff368b7563c6")]
        [Category("Appearance")]
        public Xceed.SmartUI.UIStyle.UIStyle UIStyle
        {
            get
            {
                if( m_parentSmartItem != null )
                {
                    SmartControl parentSmartControl = m_parentSmartItem.ParentSmartControl;

                    if( parentSmartControl != null )
                        return parentSmartControl.UIStyle;
                }

                return m_UIStyle;
            }
            set
            {
                // Only a control with no rooted parent item may set a style; a sub-control inside
                // a hierarchy throws.
                if( ( m_parentSmartItem != null ) && ( m_parentSmartItem.RootSmartControl != null ) )
                    throw new SmartUIException( "You cannot set the UIStyle for this SmartControl as it inherits this property from its parent." );

                // The subclass decides which styles it can draw; an unsupported one throws before
                // anything changes.
                if( this.IsUIStyleSupported( value ) == false )
                    throw new System.NotSupportedException( "This SmartControl (" + this.GetType().ToString() + ") does not support this UIStyle (" + value.ToString() + ")." );

                if( m_UIStyle != value )
                {
                    m_UIStyle = value;

                    // The theme rebuild, item refresh and repaint run under one update hold, so
                    // the final ResumeUpdate does a single flush before UIStyleChanged is raised.
                    this.SuspendUpdate();
                    this.RefreshTheme();
                    this.Items.Refresh( true );
                    this.Invalidate( true );
                    this.ResumeUpdate();
                    this.OnUIStyleChanged( EventArgs.Empty );
                }
            }
        }

        /// <summary>
        /// The style a new control starts with in DoInitialize and the value that ResetUIStyle
        /// restores.
        /// </summary>
        protected virtual Xceed.SmartUI.UIStyle.UIStyle DefaultUIStyle
        {
            get
            {
                return Xceed.SmartUI.UIStyle.UIStyle.Office2003;
            }
        }

        /// <summary>
        /// Checked by the UIStyle setter before storing; returning false makes the setter throw
        /// NotSupportedException.
        /// </summary>
        protected abstract bool IsUIStyleSupported( Xceed.SmartUI.UIStyle.UIStyle style );

        protected virtual void OnUIStyleChanged( System.EventArgs e )
        {
            if( UIStyleChanged != null )
                this.UIStyleChanged( this, e );
        }

        /// <summary>
        /// Serialization compares the stored field, not the getter, so a sub-control's inherited
        /// style does not count here.
        /// </summary>
        private bool ShouldSerializeUIStyle()
        {
            return ( m_UIStyle != this.DefaultUIStyle );
        }

        /// <summary>
        /// Goes through the setter, so on a sub-control with a rooted parent item this throws just
        /// as a direct assignment would.
        /// </summary>
        private void ResetUIStyle()
        {
            this.UIStyle = this.DefaultUIStyle;
        }

        #endregion UIStyle [property]

        #region UIStyleResourceAssembly [property]

        [Description("Raised when the value of the UIStyleResourceAssembly property is changed.")]
        [Category("Property Changed")]
        [Browsable(true)]
        public event System.EventHandler UIStyleResourceAssemblyChanged;

        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [DefaultValue(null)]
        public System.Reflection.Assembly UIStyleResourceAssembly
        {
            get
            {
                return m_UIStyleResourceAssembly;
            }
            set
            {
                if( value != m_UIStyleResourceAssembly )
                {
                    if( ( value != null ) && ( Theme.ValidateResourceAssembly( value ) == false ) )
                        throw new ArgumentException( "An attempt was made to use an invalid UIStyle resource assembly.", "UIStyleResourceAssembly" );

                    m_UIStyleResourceAssembly = value;

                    // The change event is raised before the theme is rebuilt, so handlers still
                    // see the theme built from the previous assembly.
                    this.OnUIStyleResourceAssemblyChanged( EventArgs.Empty );

                    // The theme is rebuilt under an update hold so the repaint of this control and
                    // its children is flushed once by ResumeUpdate.
                    this.SuspendUpdate();
                    this.RefreshTheme();
                    this.Invalidate( true );
                    this.ResumeUpdate();
                }
            }
        }

        protected virtual void OnUIStyleResourceAssemblyChanged( System.EventArgs e )
        {
            if( UIStyleResourceAssemblyChanged != null )
                this.UIStyleResourceAssemblyChanged( this, e );
        }

        #endregion UIStyleResourceAssembly [property]

        #region ScrollPoint [property]

        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public System.Drawing.Point ScrollPoint
        {
            get
            {
                return this.Items.OffsetScrollBars;
            }
            set
            {
                this.Items.OffsetScrollBars = value;
            }
        }

        #endregion ScrollPoint [property]

        #region HasOpenDropDown [read-only property]

        [Browsable(false)]
        public bool HasOpenDropDown
        {
            get
            {
                return m_hasOpenDropDown;
            }
        }

        #endregion HasOpenDropDown [read-only property]

        #region ParentItem [read-only property]

        [Browsable(false)]
        public SmartItem ParentItem
        {
            get
            {
                return m_parentSmartItem;
            }
        }

        #endregion ParentItem [read-only property]

        #region VisibleItems [read-only property]

        [Browsable(false)]
        public SmartItemList VisibleItems
        {
            get
            {
                return new SmartItemList( m_smartItems, SmartItemList.EnumeratorType.VisibleSmartItems );
            }
        }

        #endregion VisibleItems [read-only property]

        #region Items [read-only property]

        [Browsable(false)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public SmartItemCollection Items
        {
            get
            {
                return m_smartItems;
            }
        }

        #endregion Items [read-only property]

        #region InternalItems [read-only property]

        [Browsable(false)]
        public System.Collections.ArrayList InternalItems
        {
            get
            {
                return m_smartItems.InternalSmartItems;
            }
        }

        #endregion InternalItems [read-only property]

        #region DropDownEnded [event]

        [Description("Raised when the dropdown section of a SmartControl has dropped down.")]
        [Category("Action")]
        [Browsable(true)]
        public event System.EventHandler DropDownEnded;

        #endregion DropDownEnded [event]

        #region DropDownBegun [event]

        [Description("Raised when a SmartControl's dropdown operation begins.")]
        [Category("Action")]
        [Browsable(true)]
        public event System.EventHandler DropDownBegun;

        #endregion DropDownBegun [event]

        #region ItemAdded [event]

        [Description("Raised when a SmartItem is added to the SmartItems collection.")]
        [Category("Action")]
        [Browsable(true)]
        public event SmartItemEventHandler ItemAdded;

        #endregion ItemAdded [event]

        #region ItemClick [event]

        [Description("Raised when a SmartItem is clicked.")]
        [Category("Action")]
        [Browsable(true)]
        public event SmartItemClickEventHandler ItemClick;

        #endregion ItemClick [event]

        #region ItemDoubleClick [event]

        [Description("Raised when a SmartItem is double-clicked.")]
        [Category("Action")]
        [Browsable(true)]
        public event SmartItemEventHandler ItemDoubleClick;

        #endregion ItemDoubleClick [event]

        #region ItemMouseDown [event]

        [Description("Raised when the mouse pointer is over a SmartItem and a mouse button is pressed.")]
        [Category("Mouse")]
        [Browsable(true)]
        public event SmartItemMouseEventHandler ItemMouseDown;

        #endregion ItemMouseDown [event]

        #region ItemMouseHover [event]

        [Description("Raised when the mouse pointer hovers over a SmartItem")]
        [Category("Mouse")]
        [Browsable(true)]
        public event SmartItemEventHandler ItemMouseHover;

        #endregion ItemMouseHover [event]

        #region ItemMouseUp [event]

        [Description("Raised when the mouse pointer is over a SmartItem and a mouse button is released.")]
        [Category("Mouse")]
        [Browsable(true)]
        public event SmartItemMouseEventHandler ItemMouseUp;

        #endregion ItemMouseUp [event]

        #region ItemRemoved [event]

        [Description("Raised when a SmartItem is removed from the SmartItems collection.")]
        [Category("Action")]
        [Browsable(true)]
        public event System.EventHandler ItemRemoved;

        #endregion ItemRemoved [event]

        #region Refresh

        /// <summary>
        /// While updates are suspended the request only sets m_needRefresh, and ResumeUpdate later
        /// turns it into an Invalidate.
        /// </summary>
        public override void Refresh()
        {
            // If the control is not directly repainted now, it will be set as needing it, so
            // that later, we will be able to know if we need it or not.
            if( this.IsUpdateSuspended )
            {
                m_needRefresh = true;
                return;
            }

            this.Invalidate();
            this.Update();
        }

        /// <summary>
        /// With refreshChildren, the item refresh and the invalidation happen inside one update
        /// hold, so the matching ResumeUpdate performs a single repaint.
        /// </summary>
        public void Refresh( bool refreshChildren )
        {
            if( refreshChildren )
            {
                this.SuspendUpdate();
                if( m_smartItems != null )
                    m_smartItems.Refresh( true );
                this.Invalidate();
                this.ResumeUpdate();
            }
            else
            {
                this.Refresh();
            }
        }

        #endregion Refresh

        #region GetItemAtPoint

        /// <summary>
        /// The collection's hit test may find internal items; those are hidden here and reported as
        /// null, just like an empty spot.
        /// </summary>
        public SmartItem GetItemAtPoint( System.Drawing.Point point )
        {
            SmartItem found = this.Items.GetSmartItemAtPoint( point );

            if( found != null && found.IsInternal == false )
                return found;

            return null;
        }

        #endregion GetItemAtPoint

        #region GetItemsFromType

        public SmartItemList GetItemsFromType( System.Type type )
        {
            return this.GetItemsFromType( type, false );
        }

        /// <summary>
        /// Returns a lazily filtered list over the live collection; the recursive form picks the
        /// enumerator kind that also includes child items.
        /// </summary>
        public SmartItemList GetItemsFromType( System.Type type, bool recursive )
        {
            SmartItemList list;

            if( recursive )
                list = new SmartItemList( m_smartItems, SmartItemList.EnumeratorType.SmartItemsFromTypeWithChildItems );
            else
                list = new SmartItemList( m_smartItems, SmartItemList.EnumeratorType.SmartItemsFromType );

            list.Inherit = true;
            list.Type = type;

            return list;
        }

        #endregion GetItemsFromType

        #region GetPreviousItem

        /// <summary>
        /// Walks the tree in reverse pre-order. With items A (children A1, A2) and B: previous of B
        /// is A2, the deepest last child of A; previous of A1 is A; previous of A is null; previous
        /// of null is B, the deepest last item overall.
        /// </summary>
        public SmartItem GetPreviousItem( SmartItem item )
        {
            if( item == null )
                return this.GetLastChild( null );

            if( item.Index > 0 )
                return this.GetLastChild( item.ContainingCollection[ item.Index - 1 ] );

            return item.ParentItem;
        }

        #endregion GetPreviousItem

        #region SelectPreviousItem

        /// <summary>
        /// Keeps stepping backward past items that cannot be selected; returns false when the start
        /// of the tree is reached without finding one, and does not wrap around.
        /// </summary>
        public bool SelectPreviousItem()
        {
            SmartItem previousItem = this.GetPreviousItem( this.SelectedItem );

            while( previousItem != null && previousItem.CanBeSelected == false )
            {
                previousItem = this.GetPreviousItem( previousItem );
            }

            if( previousItem != null )
            {
                previousItem.Selected = true;

                return true;
            }

            return false;
        }

        #endregion SelectPreviousItem

        #region GetNextItem

        /// <summary>
        /// Walks the tree in pre-order. With items A (children A1, A2) and B: next of A is A1, next
        /// of A1 is A2, next of A2 is B found by climbing to A and taking its sibling, and next of
        /// B is null.
        /// </summary>
        public SmartItem GetNextItem( SmartItem item )
        {
            // If no item is specified return the first visible item.
            if( item == null )
            {
                if( m_smartItems.Count > 0 )
                    return m_smartItems[ 0 ];

                return null;
            }

            // Get the first child item of the specified item, if there are any.
            if( item.Items.Count > 0 )
                return item.Items[ 0 ];

            // Get the next item in the specified item's containing collection.
            SmartItemCollection containingCollection = item.ContainingCollection;

            if( ( containingCollection != null ) && ( item.Index < containingCollection.Count - 1 ) )
                return containingCollection[ item.Index + 1 ];

            // Move up in the hierarchy of items until an item has another sibling, returning
            // that item if it is found. If the end of the hierarchy is reached null is returned.
            for( SmartItem parentItem = item.ParentItem; parentItem != null; parentItem = parentItem.ParentItem )
            {
                // Each ancestor is checked for a following sibling; when a top-level ancestor has
                // none, its ParentItem is null and the loop ends.
                if( parentItem.Index < parentItem.ContainingCollection.Count - 1 )
                    return parentItem.ContainingCollection[ parentItem.Index + 1 ];
            }

            // No more item can be selected in this direction.
            return null;
        }

        #endregion GetNextItem

        #region SelectNextItem

        /// <summary>
        /// Same search as SelectPreviousItem in forward order; returns false at the end of the tree
        /// instead of wrapping to the first item.
        /// </summary>
        public bool SelectNextItem()
        {
            SmartItem nextItem = this.GetNextItem( this.SelectedItem );

            while( nextItem != null && nextItem.CanBeSelected == false )
            {
                nextItem = this.GetNextItem( nextItem );
            }

            if( nextItem != null )
            {
                nextItem.Selected = true;

                return true;
            }

            return false;
        }

        #endregion SelectNextItem

        #region SuspendUpdate

        /// <summary>
        /// A nesting counter: every call must be matched by ResumeUpdate, and only the outermost
        /// resume flushes deferred work.
        /// </summary>
        public void SuspendUpdate()
        {
            m_lockUpdateIndex++;
        }

        #endregion SuspendUpdate

        #region ResumeUpdate

        /// <summary>
        /// On the last resume, pending margin and bounds recalculations run first, the items are
        /// unlocked, then a pending refresh invalidates the control and drops any pending update,
        /// otherwise a pending update paints now unless a paint hold is active.
        /// </summary>
        public void ResumeUpdate()
        {
            m_lockUpdateIndex--;

            if( !this.IsUpdateSuspended )
            {
                if( m_mustCalcBorderMargins )
                {
                    m_mustCalcBorderMargins = false;
                    m_smartItems.VerifyMargins();
                }

                if( m_mustSetItemsAreaSize )
                {
                    m_mustSetItemsAreaSize = false;
                    m_smartItems.Bounds = this.ClientRectangle;
                }

                m_smartItems.UnlockUpdate();

                if( m_needRefresh )
                {
                    m_needRefresh = false;
                    m_needUpdate = false;
                    Invalidate();
                }
                else if( m_needUpdate && ( m_lockPaintUpdateCount == 0 ) )
                {
                    m_needUpdate = false;
                    Update();
                }
            }
        }

        #endregion ResumeUpdate

        #region ScrollHorizontal

        /// <summary>
        /// The offset is passed unchanged to the item collection, which performs the scroll.
        /// </summary>
        public void ScrollHorizontal( int offset )
        {
            this.Items.DoHorizontalScroll( offset );
        }

        #endregion ScrollHorizontal

        #region ScrollVertical

        public void ScrollVertical( int offset )
        {
            this.Items.DoVerticalScroll( offset );
        }

        #endregion ScrollVertical

        #region SmartDesignMode [internal property]

        /// <summary>
        /// Separate from the framework's DesignMode: it is changed only through SetSmartDesignMode
        /// and switches items into their in-place editing behavior.
        /// </summary>
        protected internal bool SmartDesignMode
        {
            get
            {
                return m_smartDesignMode;
            }
        }

        #endregion SmartDesignMode [internal property]

        #region ExcludedSmartItemTypes [virtual property]

        /// <summary>
        /// Null by default; a subclass returns the item types it does not accept.
        /// </summary>
        protected virtual System.Type[] ExcludedSmartItemTypes
        {
            get
            {
                return null;
            }
        }

        #endregion ExcludedSmartItemTypes [virtual property]

        #region ProcessMnemonic

        /// <summary>
        /// Handles Alt or Alt+Shift only. The control's own text is tried first, then every item in
        /// the hierarchy in tree order; the first enabled item that uses mnemonics, sits in an
        /// Alt-char collection and matches the character wins.
        /// </summary>
        protected override bool ProcessMnemonic( char charCode )
        {
            if( this.CanSelect )
            {
                if( ( Control.ModifierKeys == Keys.Alt ) || ( Control.ModifierKeys == ( Keys.Alt | Keys.Shift ) ) )
                {
                    if( Control.IsMnemonic( charCode, this.Text ) && this.CanSelect )
                    {
                        Select();
                        return true;
                    }

                    // If no valid SmartControl mnemonic was found, search all the SmartItems.
                    foreach( SmartItem item in this.GetItemsFromType( typeof( Xceed.SmartUI.SmartItem ), true ) )
                    {
                        if( item.IsEnabled == true &&
                            item.UseMnemonic == true &&
                            item.ContainingCollection.MnemonicUsage == MnemonicUsage.AltChar &&
                            Control.IsMnemonic( charCode, item.Text ) )
                        {
                            item.InvokeMnemonic();
                            return true;
                        }
                    }
                }
            }

            return base.ProcessMnemonic( charCode );
        }

        #endregion ProcessMnemonic

        #region Dispose [protected method]

        /// <summary>
        /// Only managed cleanup happens on the disposing path; the base control's disposal always
        /// runs last.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                // The shared keyboard hook is disposed only when this was its last registered
                // control.
                if( s_hook != null && s_hook.Unregister( this ) == 0 )
                {
                    s_hook.Dispose();
                    s_hook = null;
                }

                // The open dropdown is closed unless the collection is already in the middle of
                // changing its dropped-down item, which would reenter that change.
                if( m_smartItems != null && m_smartItems.InSetDroppedDownItem == false )
                    m_smartItems.DroppedDownItem = null;

                // A sub SmartControl shares its parent's theme: only the parent disposes it.
                if( m_theme != null && ( m_parentSmartItem == null || m_parentSmartItem.ParentSmartControl == null || m_theme != m_parentSmartItem.ParentSmartControl.Theme ) )
                {
                    m_theme.Dispose();
                    m_theme = null;
                }

                // Disposing the container also disposes what was created in or added to it: the
                // tooltip, the hover timer and any sub-controls registered through
                // SetParentSmartItem.
                if( m_components != null )
                    m_components.Dispose();

                if( m_license != null )
                {
                    m_license.Dispose();
                    m_license = null;
                }
            }

            base.Dispose( disposing );
        }

        #endregion Dispose [protected method]

        #region GetPropertyValue [protected method]

        /// <summary>
        /// A key that is missing, maps to null, or a table that was never created all yield
        /// defaultValue.
        /// </summary>
        protected object GetPropertyValue( object key, object defaultValue )
        {
            if( m_properties != null && m_properties.ContainsKey( key ) && m_properties[ key ] != null )
                return m_properties[ key ];

            return defaultValue;
        }

        #endregion GetPropertyValue [protected method]

        #region SetPropertyValue [protected method]

        /// <summary>
        /// Assigning null removes the key, so this method never stores a null value and
        /// GetPropertyValue falls back to its default for it.
        /// </summary>
        protected void SetPropertyValue( object key, object value )
        {
            // Lazy initialization for memory efficiency
            if( m_properties == null )
                m_properties = new System.Collections.Hashtable();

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
            else
            {
                if( value != null )
                    m_properties.Add( key, value );
            }
        }

        #endregion SetPropertyValue [protected method]

        #region CreateDesignTimeSmartItem [protected method]

        /// <summary>
        /// Returns null outside design mode, without a designer host or type, or when the created
        /// component is not a SmartItem. Creating through the host sites the item in the designer,
        /// and an empty text takes the site name.
        /// </summary>
        protected SmartItem CreateDesignTimeSmartItem( System.Type itemType )
        {
            if( this.DesignMode )
            {
                IDesignerHost designerHost = ( IDesignerHost )this.GetService( typeof( IDesignerHost ) );

                if( designerHost != null )
                {
                    if( itemType != null )
                    {
                        System.ComponentModel.IComponent newComponent = designerHost.CreateComponent( itemType );
                        SmartItem newSubItem = newComponent as SmartItem;

                        if( newSubItem != null )
                        {
                            if( newSubItem.Text.Length == 0 )
                                newSubItem.Text = newComponent.Site.Name;

                            return newSubItem;
                        }
                    }
                }
            }

            return null;
        }

        #endregion CreateDesignTimeSmartItem [protected method]

        /// <summary>
        /// Item types a subclass offers by preference; the first entry becomes
        /// DefaultSmartItemType.
        /// </summary>
        protected abstract System.Type[] PreferredSmartItemTypes
        {
            get;
        }

        #region DefaultSmartItemType [internal property]

        /// <summary>
        /// Null when the subclass reports no preferred types or an empty array.
        /// </summary>
        internal System.Type DefaultSmartItemType
        {
            get
            {
                if( ( PreferredSmartItemTypes != null ) && ( PreferredSmartItemTypes.Length > 0 ) )
                    return PreferredSmartItemTypes[0];

                return null;
            }
        }

        #endregion DefaultSmartItemType [internal property]

        #region Alpha [internal property]

        /// <summary>
        /// Truncates toward zero: opacity 1.0 gives 255, 0.5 gives 127 (from 127.5), 0.0 gives 0.
        /// </summary>
        internal int Alpha
        {
            get
            {
                return ( int )( 255.0 * m_opacity );
            }

        }

        #endregion Alpha [internal property]

        #region Components [internal property]

        /// <summary>
        /// The container created in DoInitialize; the tooltip, the hover timer and sub-controls are
        /// placed in it so disposing the control disposes them.
        /// </summary>
        internal System.ComponentModel.IContainer Components
        {
            get
            {
                return m_components;
            }
        }

        #endregion Components [internal property]

        #region Properties [internal property]

        internal System.Collections.Hashtable Properties
        {
            get
            {
                return m_properties;
            }
        }

        #endregion Properties [internal property]

        #region DownSmartItemInternal [internal property]

        /// <summary>
        /// The item pressed with the left button, kept from mouse down until mouse up so OnMouseUp
        /// can tell whether press and release hit the same item.
        /// </summary>
        internal SmartItem DownSmartItemInternal
        {
            get
            {
                return m_downSmartItemInternal;
            }
        }


        #endregion DownSmartItemInternal [internal property]

        #region PaintItemsBackground [protected method]

        /// <summary>
        /// Subclasses may override to draw their own item background; the base version lets the
        /// collection draw it.
        /// </summary>
        protected virtual void PaintItemsBackground( SmartPaintEventArgs e )
        {
            m_smartItems.PaintItemsBackground( e );
        }

        #endregion PaintItemsBackground [protected method]

        #region CreateDefaultLayout [protected method]

        /// <summary>
        /// Null keeps whatever layout the item collection already has; DoInitialize applies a
        /// non-null result once.
        /// </summary>
        protected virtual SmartLayout CreateDefaultLayout()
        {
            return null;
        }

        #endregion CreateDefaultLayout [protected method]

        #region OnDoubleClick [protected method]

        /// <summary>
        /// The base control raises its own DoubleClick first, then the item under the mouse
        /// receives the item double-click, which also suppresses the next item click.
        /// </summary>
        protected override void OnDoubleClick( System.EventArgs e )
        {
            base.OnDoubleClick( e );

            if( this.GetMouseOverSmartItem() != null )
                this.InvokeItemDoubleClick( this.GetMouseOverSmartItem() );
        }

        #endregion OnDoubleClick [protected method]

        #region SubControlHasFocus [internal property]

        /// <summary>
        /// Only direct child controls are checked, and only whether each has focus itself, not
        /// whether one of its own children does.
        /// </summary>
        internal bool SubControlHasFocus
        {
            get
            {
                foreach( System.Windows.Forms.Control child in this.Controls )
                {
                    if( child != null )
                        if( child.Focused == true )
                            return true;
                }

                return false;
            }
        }

        #endregion SubControlHasFocus [internal property]

        #region WhileLeaving [internal property]

        /// <summary>
        /// True only while OnLeave runs, covering the selected item's Leave and the base Leave
        /// event.
        /// </summary>
        internal bool WhileLeaving
        {
            get
            {
                return m_whileLeaving;
            }
        }

        #endregion WhileLeaving [internal property]

        #region DesignModeInternal [internal property]

        internal bool DesignModeInternal
        {
            get
            {
                return this.DesignMode;
            }
        }

        #endregion DesignModeInternal [internal property]

        #region Theme [internal property]

        /// <summary>
        /// A sub-control in a hierarchy reads the theme of its root control, so every level draws
        /// with one theme.
        /// </summary>
        internal Xceed.SmartUI.UIStyle.Theme Theme
        {
            get
            {
                if( m_parentSmartItem != null )
                {
                    SmartControl parent = m_parentSmartItem.RootSmartControl;

                    if( parent != null )
                        return parent.Theme;
                }

                return m_theme;
            }
        }

        #endregion Theme [internal property]

        #region ToolTipText [internal property]

        /// <summary>
        /// Write-only and ignored in smart design mode. An empty or null text disposes the tooltip;
        /// otherwise the tooltip is created once inside the component container and the text is
        /// applied only if the parent form, or the active MDI child, is the active form.
        /// </summary>
        internal string ToolTipText
        {
            set
            {
                if( m_smartDesignMode )
                    return;

                if( m_toolTipText != value )
                {
                    m_toolTipText = value;

                    if( m_toolTipText == null || m_toolTipText.Length == 0 )
                    {
                        if( m_toolTip != null )
                        {
                            m_toolTip.Dispose();
                            m_toolTip = null;
                        }
                    }
                    else
                    {
                        if( m_toolTip == null )
                        {
                            m_toolTip = new ToolTip( m_components );
                            m_toolTip.ShowAlways = true;
                        }

                        // When the form is not active the text is kept in m_toolTipText and
                        // applied later by ParentForm_Activated.
                        if( Form.ActiveForm != null )
                        {
                            if( ( Form.ActiveForm == m_parentForm ) ||
                                ( Form.ActiveForm.ActiveMdiChild == m_parentForm ) )
                            {
                                m_toolTip.SetToolTip( this, m_toolTipText );
                            }
                        }
                    }
                }
            }
        }

        #endregion ToolTipText [internal property]

        #region DropDownForm [internal property]

        internal Xceed.SmartUI.Forms.DropDownForm DropDownForm
        {
            get
            {
                return m_dropDownForm;
            }
        }

        #endregion DropDownForm [internal property]

        #region FirstTabSmartItem [internal property]

        /// <summary>
        /// Scans the whole hierarchy in tree order and returns the first item that allows a forward
        /// tab stop relative to the current selection, or null when none does.
        /// </summary>
        internal SmartItem FirstTabSmartItem
        {
            get
            {
                foreach( SmartItem smartItem in this.GetItemsFromType( typeof( Xceed.SmartUI.SmartItem ), true ) )
                {
                    if( smartItem.AllowTabStopInternal( this.SelectedItem, true ) )
                        return smartItem;
                }

                return null;
            }
        }

        #endregion FirstTabSmartItem [internal property]

        #region PreviousTabSmartItem [internal property]

        /// <summary>
        /// With no selection this starts from the last tab stop; otherwise it walks backward from
        /// the selection and returns null when the start of the tree is reached, which lets
        /// Shift+Tab leave the control.
        /// </summary>
        internal SmartItem PreviousTabSmartItem
        {
            get
            {
                if( this.SelectedItem == null )
                    return this.LastTabSmartItem;

                SmartItem item = this.GetPreviousItem( this.SelectedItem );

                while( item != null )
                {
                    if( item.AllowTabStopInternal( this.SelectedItem, false ) )
                        return item;

                    item = this.GetPreviousItem( item );
                }

                return null;
            }
        }

        #endregion PreviousTabSmartItem [internal property]

        #region NextTabSmartItem [internal property]

        /// <summary>
        /// Mirror of PreviousTabSmartItem in forward order; null means Tab should move focus on to
        /// the next control.
        /// </summary>
        internal SmartItem NextTabSmartItem
        {
            get
            {
                if( this.SelectedItem == null )
                    return this.FirstTabSmartItem;

                SmartItem item = this.GetNextItem( this.SelectedItem );

                while( item != null )
                {
                    if( item.AllowTabStopInternal( this.SelectedItem, true ) )
                        return item;

                    item = this.GetNextItem( item );
                }

                return null;
            }
        }

        #endregion NextTabSmartItem [internal property]

        #region LastTabSmartItem [internal property]

        /// <summary>
        /// Starts at the deepest last item and walks backward to the first item that allows a
        /// backward tab stop.
        /// </summary>
        internal SmartItem LastTabSmartItem
        {
            get
            {
                SmartItem item = this.GetPreviousItem( null );

                while( item != null )
                {
                    if( item.AllowTabStopInternal( this.SelectedItem, false ) )
                        return item;

                    item = this.GetPreviousItem( item );
                }

                return null;
            }
        }

        #endregion LastTabSmartItem [internal property]

        #region IsInputKey [protected method]

        /// <summary>
        /// Tab and Shift+Tab are claimed as input keys, so OnKeyDown receives them, only while
        /// another tab stop exists in that direction; otherwise the base class decides and the form
        /// moves focus as usual. Each check runs the full tab-stop search.
        /// </summary>
        protected override bool IsInputKey( System.Windows.Forms.Keys keyData )
        {
            if( this.SmartDesignMode == false )
            {
                switch( keyData )
                {
                    case ( Keys.Tab ):
                        if( this.NextTabSmartItem != null )
                            return true;
                        break;
                    case ( Keys.Tab | Keys.Shift ):
                        if( this.PreviousTabSmartItem != null )
                            return true;
                        break;
                }
            }

            return base.IsInputKey( keyData );
        }

        #endregion IsInputKey [protected method]

        #region FocusSetByCode [internal property]

        /// <summary>
        /// True only for the duration of SelectNextControl, letting other code tell focus moves
        /// started here from ones started by the user.
        /// </summary>
        internal bool FocusSetByCode
        {
            get
            {
                return m_focusSetByCode;
            }
        }

        #endregion FocusSetByCode [internal property]

        #region SelectNextControl [internal method]

        /// <summary>
        /// The finally block clears the flag even if the form's focus change throws. Focus moves
        /// among tab stops, into nested containers, with wrapping.
        /// </summary>
        internal void SelectNextControl( bool forward )
        {
            m_focusSetByCode = true;

            try
            {
                System.Windows.Forms.Form form = this.FindForm();

                if( form != null )
                    form.SelectNextControl( this, forward, true, true, true );
            }
            finally
            {
                m_focusSetByCode = false;
            }
        }

        #endregion SelectNextControl [internal method]

        #region Select [internal method]

        /// <summary>
        /// Forward or undirected activation selects the first tab stop and backward activation the
        /// last; if nothing ends up selected and no dropdown is open, the collection's first item
        /// is selected instead, and the base call then moves focus.
        /// </summary>
        protected override void Select( bool directed, bool forward )
        {
            if( this.SmartDesignMode == false )
            {
                if( !directed || forward )
                {
                    SmartItem item = this.FirstTabSmartItem;

                    if( item != null )
                        item.Selected = true;
                }
                else
                {
                    SmartItem item = this.LastTabSmartItem;

                    if( item != null )
                        item.Selected = true;
                }

                if( ( this.SelectedItem == null ) && ( this.Items.DroppedDownItem == null ) )
                    this.Items.SelectFirstItem();
            }

            base.Select( directed, forward );
        }

        #endregion Select [internal method]

        #region SuspendPaintUpdate

        /// <summary>
        /// A second counter, separate from SuspendUpdate, that only holds back immediate Update
        /// calls; invalidation still accumulates.
        /// </summary>
        internal void SuspendPaintUpdate()
        {
            m_lockPaintUpdateCount++;
        }

        #endregion SuspendPaintUpdate

        #region ResumePaintUpdate

        /// <summary>
        /// Extra resumes are ignored, so the counter never goes below zero; a pending update is
        /// flushed when it reaches zero, without checking the update hold.
        /// </summary>
        internal void ResumePaintUpdate()
        {
            if( m_lockPaintUpdateCount > 0 )
            {
                m_lockPaintUpdateCount--;

                if( ( m_lockPaintUpdateCount == 0 ) && ( m_needUpdate == true ) )
                {
                    this.Update();
                }
            }
        }

        #endregion ResumePaintUpdate

        #region RefreshTheme [internal method]

        /// <summary>
        /// The old theme's skins are cleared instead of disposing it, and a new theme is built from
        /// the current UIStyle getter, which on a sub-control returns the inherited style.
        /// </summary>
        internal void RefreshTheme()
        {
            if( m_theme != null )
            {
                m_theme.ClearSkins();
            }

            m_theme = new Xceed.SmartUI.UIStyle.Theme( this.UIStyle, this.UIStyleResourceAssembly );
        }

        #endregion RefreshTheme [internal method]

        #region GetLastChild [internal method]

        /// <summary>
        /// Descends through last children to the deepest one. With A (children A1, A2 with child
        /// A2a), GetLastChild(A) is A2a; with null it starts from the last top-level item and
        /// returns null for an empty collection.
        /// </summary>
        internal SmartItem GetLastChild( SmartItem item )
        {
            if( item == null )
            {
                if( m_smartItems.Count > 0 )
                    return this.GetLastChild( m_smartItems[ m_smartItems.Count - 1 ] );
            }
            else
            {
                if( item.Items.Count > 0 )
                    return this.GetLastChild( item.Items[ item.Items.Count - 1 ] );
            }

            return item;
        }

        #endregion GetLastChild [internal method]

        #region SetDesignTimeOverSmartItem [internal method]

        /// <summary>
        /// Lets the designer drive hover highlighting; only acts in DesignMode and when the item
        /// differs from the one already marked.
        /// </summary>
        internal void SetDesignTimeOverSmartItem( SmartItem smartItem )
        {
            if( this.DesignMode && ( smartItem != this.GetMouseOverSmartItem() ) )
            {
                this.SetMouseOverSmartItem( smartItem );
            }
        }

        #endregion SetDesignTimeOverSmartItem [internal method]

        #region OnParentChanged [protected method]

        /// <summary>
        /// Handlers on the previously tracked form are always detached and the reference dropped,
        /// whether the control is being parented or removed.
        /// </summary>
        protected override void OnParentChanged( System.EventArgs e )
        {
            if( m_parentForm != null )
            {
                m_parentForm.Activated -= new System.EventHandler( this.ParentForm_Activated );
                m_parentForm.Deactivate -= new System.EventHandler( this.ParentForm_Deactivate );
                m_parentForm.LocationChanged -= new System.EventHandler( this.ParentForm_LocationChanged );

                m_parentForm = null;
            }

            // Removing the control from its parent unregisters it from the shared keyboard hook
            // and disposes the hook when no control remains registered; gaining a parent registers
            // it, creating the hook on first use.
            if( this.Parent == null )
            {
                if( s_hook != null && s_hook.Unregister( this ) == 0 )
                {
                    s_hook.Dispose();
                    s_hook = null;
                }
            }
            else
            {
                if( s_hook == null )
                    s_hook = new SingletonKeyboardHook();

                s_hook.Register( this );
            }

            base.OnParentChanged( e );
        }

        #endregion OnParentChanged [protected method]
    
        #region InvalidateRectangle [internal method]

        /// <summary>
        /// The rectangle is a copy, so the offset only shifts the area to invalidate and never the
        /// caller's value; empty rectangles are skipped.
        /// </summary>
        internal void InvalidateRectangle( System.Drawing.Rectangle rectangle, System.Drawing.Point offset )
        {
            if( !rectangle.IsEmpty )
            {
                rectangle.Offset( offset );
                this.Invalidate( rectangle );
            }
        }


        #endregion InvalidateRectangle [internal method]

        #region DoDropDown [internal method]

        /// <summary>
        /// Both checks on the dropdown form type run before any state changes, so an invalid type
        /// leaves any current dropdown open.
        /// </summary>
        internal void DoDropDown( SmartItem item, Rectangle anchorRectangle )
        {
            System.Type dropDownFormType = item.DropDownFormType;

            if( dropDownFormType == null )
                throw new SmartUIException( "DropDownAttribute is not defined for this SmartItem." );

            if( !( dropDownFormType.IsSubclassOf( typeof( DropDownForm ) ) ) )
                throw new SmartUIException( "DropDownAttribute must be a sub class of DropDownForm." );

            // Any dropdown already open from the item's own children is closed first.
            if( item != null )
                item.Items.DroppedDownItem = null;

            if( m_dropDownForm != null )
            {
                // The field is cleared before Close so code reached from the closing form sees no
                // current dropdown.
                DropDownForm temp = m_dropDownForm;
                m_dropDownForm = null;

                temp.Close();
            }

            // Raising the ended notification disposes the previous mouse hook before the next one
            // is installed.
            this.InvokeDropDownEnded();

            m_hasOpenDropDown = true;
            m_parentForm = this.FindForm();
            // The form type must have a constructor taking the parent form and the item, in that
            // order; the anchor is set and bounds locked before the form is shown.
            m_dropDownForm = ( DropDownForm )Activator.CreateInstance( dropDownFormType, BindingFlags.Default, null, new object[] { this.m_parentForm, item }, CultureInfo.InvariantCulture );
            m_dropDownForm.AnchorRectangle = anchorRectangle;
            m_dropDownForm.LockBounds();

            // Order matters: the mouse hook and DropDownBegun come first, then the form prepares
            // its content and only then becomes visible.
            this.InvokeDropDownBegun();
            m_dropDownForm.DroppingDown();
            m_dropDownForm.Visible = true;
        }

        #endregion DoDropDown [internal method]

        #region OpenDropDown

        /// <summary>
        /// Unlike DoDropDown, this throws when a dropdown is already open, raises no DropDownBegun
        /// and installs no mouse hook; the anchor is computed from the item after the form has
        /// prepared its content.
        /// </summary>
        internal void OpenDropDown( SmartItem item )
        {
            if( item == null )
                throw new ArgumentNullException( "item" );

            if( m_hasOpenDropDown )
                throw new InvalidOperationException( "An attempt was made to open a dropdown while one is already open for this collection." );

            System.Type dropDownFormType = item.DropDownFormType;

            if( dropDownFormType == null )
                throw new SmartUIException( "DropDownAttribute is not defined for this SmartItem." );

            if( !( dropDownFormType.IsSubclassOf( typeof( DropDownForm ) ) ) )
                throw new SmartUIException( "DropDownAttribute must be a sub class of DropDownForm." );

            m_hasOpenDropDown = true;

            m_dropDownForm = ( DropDownForm )Activator.CreateInstance( dropDownFormType, BindingFlags.Default, null, new object[] { m_parentForm, item }, CultureInfo.InvariantCulture );
            m_dropDownForm.DroppingDown();
            this.SetDropDownAnchorRectangle( item );
            m_dropDownForm.Visible = true;
        }

        #endregion OpenDropDown

        #region CloseDropDown

        /// <summary>
        /// Clears the open flag even when no form exists, and raises no DropDownEnded, so the mouse
        /// hook is left to InvokeDropDownEnded.
        /// </summary>
        internal void CloseDropDown()
        {
            m_hasOpenDropDown = false;

            if( m_dropDownForm != null )
            {
                DropDownForm temp = m_dropDownForm;
                m_dropDownForm = null;
                temp.Close();
            }
        }

        #endregion CloseDropDown

        #region GetMouseOverSmartItem [internal method]

        /// <summary>
        /// Unless this is a first-level control, the question is passed up to the control owning
        /// the parent item, so hover state is held in one place for the hierarchy.
        /// </summary>
        internal SmartItem GetMouseOverSmartItem()
        {
            if( m_isFirstLevelSmartControl == false && m_parentSmartItem != null )
            {
                SmartControl parentSmartControl = m_parentSmartItem.ParentSmartControl;

                if( parentSmartControl != null )
                    return parentSmartControl.GetMouseOverSmartItem();
            }

            return m_mouseOverSmartItemInternal;
        }

        #endregion GetMouseOverSmartItem [internal method]

        #region SetDownItem [internal method]

        /// <summary>
        /// Assigning null clears the pressed item; OnMouseUp does so after every left-button
        /// release.
        /// </summary>
        internal void SetDownItem( SmartItem item )
        {
            if( m_downSmartItemInternal != item )
                m_downSmartItemInternal = item;
        }

        #endregion SetDownItem [internal method]

        #region InvokeDropDownBegun [internal method]

        /// <summary>
        /// A new hook is created on each call; disposing the previous one is left to
        /// InvokeDropDownEnded.
        /// </summary>
        internal void InvokeDropDownBegun()
        {
            m_mouseHook = new MouseHook( this );
            this.OnDropDownBegun( EventArgs.Empty );
        }

        #endregion InvokeDropDownBegun [internal method]

        #region InvokeDropDownEnded [internal method]

        internal void InvokeDropDownEnded()
        {
            if( m_mouseHook != null )
            {
                m_mouseHook.Dispose();
                m_mouseHook = null;
            }

            this.OnDropDownEnded( EventArgs.Empty );
        }

        #endregion InvokeDropDownEnded [internal method]

        #region InvokeItemAdded [internal method]

        internal void InvokeItemAdded( SmartItem smartItem )
        {
            this.OnItemAdded( new SmartItemEventArgs( smartItem ) );
        }

        #endregion InvokeItemAdded [internal method]

        #region InvokeItemMouseDown [internal method]

        /// <summary>
        /// Disabled items are ignored outside smart design mode. A sub-control forwards to the
        /// root, and the root raises ItemMouseDown for non-internal items before passing the press
        /// to the item itself.
        /// </summary>
        internal void InvokeItemMouseDown( SmartItemMouseEventArgs e )
        {
            if( e.Item.IsEnabled || this.SmartDesignMode )
            {
                SmartControl rootSmartControl = e.Item.RootSmartControl;

                if( ( rootSmartControl != null ) && ( this != rootSmartControl ) )
                {
                    rootSmartControl.InvokeItemMouseDown( e );
                }
                else
                {
                    if( !e.Item.IsInternal )
                        this.OnItemMouseDown( e );

                    // The item receives a plain MouseEventArgs built from the same button, clicks,
                    // coordinates and delta.
                    e.Item.InvokeOnMouseDown( new System.Windows.Forms.MouseEventArgs( e.Button, e.Clicks, e.X, e.Y, e.Delta ) );
                }
            }
        }

        #endregion InvokeItemMouseDown [internal method]

        #region InvokeItemMouseUp [internal method]

        /// <summary>
        /// Mirror of InvokeItemMouseDown for the button release, with the same enabled check and
        /// forwarding to the root.
        /// </summary>
        internal void InvokeItemMouseUp( SmartItemMouseEventArgs e )
        {
            if( e.Item.IsEnabled || this.SmartDesignMode )
            {

                SmartControl rootSmartControl = e.Item.RootSmartControl;

                if( ( rootSmartControl != null ) && ( this != rootSmartControl ) )
                {
                    rootSmartControl.InvokeItemMouseUp( e );
                }
                else
                {
                    if( !e.Item.IsInternal )
                        this.OnItemMouseUp( e );

                    e.Item.InvokeOnMouseUp( new System.Windows.Forms.MouseEventArgs( e.Button, e.Clicks, e.X, e.Y, e.Delta ) );
                }
            }
        }

        #endregion InvokeItemMouseUp [internal method]

        #region InvokeItemClick [internal method]

        /// <summary>
        /// Null items are ignored, and there is no enabled check here. Click-here placeholders are
        /// handled by the control they live in rather than forwarded to the root.
        /// </summary>
        internal void InvokeItemClick( SmartItem item, ClickSource clickSource )
        {
            if( item == null )
                return;

            SmartControl rootSmartControl = item.RootSmartControl;

            if( item.ClickHereItem == false &&
                rootSmartControl != null &&
                this != rootSmartControl )
            {
                rootSmartControl.InvokeItemClick( item, clickSource );
            }
            else
            {
                // When DoubleClick and ItemDoubleClick causes a click at about the same time we treat the Click as if it never occured.
                if( m_sentDoubleClickOnItem )
                {
                    m_sentDoubleClickOnItem = false;
                }
                else
                {
                    SmartItemClickEventArgs e = new SmartItemClickEventArgs( item, clickSource );

                    if( !e.Item.IsInternal )
                        this.OnItemClick( e );

                    e.Item.InvokeOnClick( e );
                }
            }
        }

        #endregion InvokeItemClick [internal method]

        #region InvokeItemDoubleClick

        /// <summary>
        /// Forwarded to the root like the other item events; the root raises ItemDoubleClick for
        /// non-internal items, notifies the item and arms the flag that swallows the accompanying
        /// click.
        /// </summary>
        internal void InvokeItemDoubleClick( SmartItem item )
        {
            if( item.IsEnabled || this.SmartDesignMode )
            {
                SmartControl rootSmartControl = item.RootSmartControl;

                if( ( rootSmartControl != null ) && ( this != rootSmartControl ) )
                {
                    rootSmartControl.InvokeItemDoubleClick( item );
                }
                else
                {
                    SmartItemEventArgs e = new SmartItemEventArgs( item );

                    if( !e.Item.IsInternal )
                        this.OnItemDoubleClick( e );

                    e.Item.InvokeOnDoubleClick();
                    m_sentDoubleClickOnItem = true;
                }
            }
        }

        #endregion InvokeItemDoubleClick

        #region InvokeItemMouseHover

        /// <summary>
        /// Forwarded to the root, which raises ItemMouseHover for non-internal items and then lets
        /// the collection react to the hover.
        /// </summary>
        internal void InvokeItemMouseHover( SmartItem item )
        {
            SmartControl rootSmartControl = item.RootSmartControl;

            if( ( rootSmartControl != null ) && ( this != rootSmartControl ) )
            {
                rootSmartControl.InvokeItemMouseHover( item );
            }
            else
            {
                SmartItemEventArgs e = new SmartItemEventArgs( item );

                if( !e.Item.IsInternal )
                    this.OnItemMouseHover( e );

                m_smartItems.OnItemMouseHover( e );
            }
        }

        #endregion InvokeItemMouseHover

        #region InvokeItemRemoved [internal method]

        internal void InvokeItemRemoved( EventArgs e )
        {
            this.OnItemRemoved( e );
        }

        #endregion InvokeItemRemoved [internal method]

        #region InvokeKeyDown

        internal void InvokeKeyDown( System.Windows.Forms.KeyEventArgs e )
        {
            if( e.Handled == false )
                this.OnKeyDown( e );
        }

        #endregion InvokeKeyDown

        #region InvokeKeyUp

        internal void InvokeKeyUp( System.Windows.Forms.KeyEventArgs e )
        {
            if( e.Handled == false )
                this.OnKeyUp( e );
        }

        #endregion InvokeKeyUp
        #region InvokeIsInputKey

        /// <summary>
        /// Exposes the protected IsInputKey so other classes can ask whether a key, such as Tab,
        /// would be claimed here.
        /// </summary>
        internal bool InvokeIsInputKey( System.Windows.Forms.Keys keyData )
        {
            return this.IsInputKey( keyData );
        }

        #endregion InvokeIsInputKey

        #region InvokeSmartItemMouseMove [internal method]

        /// <summary>
        /// Converts control coordinates to item-local ones. Example: e.X 120 with a collection
        /// offset of 10 and item Bounds.X of 100 gives 120 - 10 - 100 = 10. Null items are ignored.
        /// </summary>
        internal void InvokeSmartItemMouseMove( SmartItem item, MouseEventArgs e )
        {
            if( item != null )
            {
                item.InvokeMouseMove( new MouseEventArgs( e.Button, e.Clicks, e.X - m_smartItems.AbsoluteOffset.X - item.Bounds.X,
                    e.Y - m_smartItems.AbsoluteOffset.Y - item.Bounds.Y, e.Delta ) );
            }
        }

        #endregion InvokeSmartItemMouseMove [internal method]

        #region InvokePaintItemsBackground [internal method]

        internal void InvokePaintItemsBackground( SmartPaintEventArgs e )
        {
            this.PaintItemsBackground( e );
        }

        #endregion InvokePaintItemsBackground [internal method]

        #region InvokeMouseOverSmartItemChanged [internal method]

        /// <summary>
        /// Nothing happens when the item did not change; otherwise the old item gets MouseLeave
        /// before the new one gets MouseEnter.
        /// </summary>
        internal void InvokeMouseOverSmartItemChanged( SmartItem previousMouseOverSmartItem, SmartItem newMouseOverSmartItem )
        {
            if( previousMouseOverSmartItem != newMouseOverSmartItem )
            {
                if( previousMouseOverSmartItem != null )
                    previousMouseOverSmartItem.InvokeMouseLeave();

                if( newMouseOverSmartItem != null )
                    newMouseOverSmartItem.InvokeMouseEnter();

                // If there is currently a dropdown open for this SmartControl and the new
                // mouse over item can drop down and is not locked, move the dropdown to it
                // (not in design mode).
                if( !m_smartDesignMode && m_hasOpenDropDown &&
                    newMouseOverSmartItem != null &&
                    newMouseOverSmartItem.IsEnabled &&
                    newMouseOverSmartItem.IsDropDownOpen == false &&
                    m_smartItems.Contains( newMouseOverSmartItem ) &&
                    newMouseOverSmartItem.DropDownFormType != null &&
                    newMouseOverSmartItem.LockDropDown == false &&
                    Items.DroppedDownItem != null &&
                    Items.DroppedDownItem.LockDropDown == false )
                {
                    Items.DroppedDownItem = newMouseOverSmartItem;
                }

                // The change is also reported to the root control of the parent item so the top of
                // the hierarchy hears about it.
                if( m_parentSmartItem != null )
                    m_parentSmartItem.RootSmartControl.InvokeMouseOverSmartItemChanged( newMouseOverSmartItem, newMouseOverSmartItem );
            }
        }

        #endregion InvokeMouseOverSmartItemChanged [internal method]

        #region SetSmartDesignMode [internal method]

        /// <summary>
        /// Acts only in DesignMode or on a sub-control. The hover and pressed items are cleared so
        /// no runtime state survives the switch, and children are repainted afterwards.
        /// </summary>
        internal void SetSmartDesignMode( bool smartDesignMode )
        {
            if( this.DesignMode || ( this is SubSmartControl ) )
            {
                SuspendUpdate();

                m_smartDesignMode = smartDesignMode;
                m_smartItems.SmartDesignMode = smartDesignMode;
                m_mouseOverSmartItemInternal = null;
                m_downSmartItemInternal = null;

                ResumeUpdate();

                Invalidate( true );
            }
        }

        #endregion SetSmartDesignMode [internal method]

        #region DoMouseMove [internal method]

        internal void DoMouseMove()
        {
            // Synthesizes a mouse move with no buttons so hover state can be recomputed from where
            // the cursor currently is.
            this.DoMouseMove( new System.Windows.Forms.MouseEventArgs( MouseButtons.None, 0, 0, 0, 0 ) );
        }


        /// <summary>
        /// Only the coordinates are replaced, by the cursor position in client coordinates; button,
        /// clicks and delta come from e.
        /// </summary>
        internal void DoMouseMove( System.Windows.Forms.MouseEventArgs e )
        {
            Point p = this.PointToClient( Control.MousePosition );
            this.OnMouseMove( new System.Windows.Forms.MouseEventArgs( e.Button, e.Clicks, p.X, p.Y, e.Delta ) );
        }

        #endregion DoMouseMove [internal method]

        #region CalcTextBoxHeight [internal static method]

        /// <summary>
        /// Measures the preferred height of a borderless TextBox using the given font; the
        /// temporary TextBox is disposed by the using block.
        /// </summary>
        internal static int CalcTextBoxHeight( System.Drawing.Font font )
        {
            int textBoxHeight = 0;

            using( TextBox box = new TextBox() )
            {
                if( box != null )
                {
                    box.BorderStyle = System.Windows.Forms.BorderStyle.None;
                    box.Font = font;
                    textBoxHeight = box.PreferredHeight;
                }
            }

            // Return the calculated TextBox height.
            return textBoxHeight;
        }

        #endregion CalcTextBoxHeight [internal static method]

        #region TextBoxHeight [internal method]

        /// <summary>
        /// Cached per instance by the font's string form, so a TextBox is created only for a font
        /// string not seen before; fonts with the same string share one entry.
        /// </summary>
        internal int TextBoxHeight( System.Drawing.Font font )
        {
            string fontString = font.ToString();

            // Lazy initialization for memory efficiency.
            if( m_textBoxHeights == null )
                m_textBoxHeights = new System.Collections.Hashtable();

            // If the Font is already in the Hashtable return the saved value.            
            if( m_textBoxHeights.ContainsKey( fontString ) )
            {
                return ( int )m_textBoxHeights[ fontString ];
            }
            else
            {
                // The Font is not in the Hashtable so calculated it and save it to the Hashtable.
                int textBoxHeight = SmartControl.CalcTextBoxHeight( font );
                m_textBoxHeights[ fontString ] = textBoxHeight;

                // Return the calculated TextBox height.
                return textBoxHeight;
            }
        }

        #endregion TextBoxHeight [internal method]

        #region AddDesignTimeSmartItem [internal method]

        /// <summary>
        /// Acts only in DesignMode or on a sub-control. The new item is created through the root
        /// control's designer host, since only that control is sited in the designer.
        /// </summary>
        internal void AddDesignTimeSmartItem( SmartItem clickHereItem, System.Type itemType )
        {
            if( this.DesignMode || this is SubSmartControl )
            {
                SmartControl rootSmartControl = clickHereItem.RootSmartControl;

                // The clickHereItem must be located in the item collection.
                SmartItem newItem = rootSmartControl.CreateDesignTimeSmartItem( itemType );
                SmartItemCollection collection = clickHereItem.ContainingCollection;

                if( ( newItem != null ) && ( collection.SmartControl != null ) )
                {
                    SmartControl containingControl = collection.SmartControl;
                    
                    containingControl.SuspendUpdate();

                    try
                    {
                        // The placeholder is removed, the new item added, and a fresh placeholder
                        // appended, so the click-here entry always ends up last in the collection.
                        collection.Remove( clickHereItem );
                        collection.Add( newItem );
                        collection.AddClickHereItem();

                        // Inside a sub-control the collection grew, so the open dropdown form is
                        // asked to recompute its location.
                        if( ( containingControl is SubSmartControl ) &&
                            ( rootSmartControl.DropDownForm != null ) )
                        {
                            rootSmartControl.DropDownForm.InvokeSetFormLocation();
                        }
                    }
                    finally
                    {
                        // The finally block releases the hold even if the collection changes
                        // throw, so the counter stays balanced.
                        containingControl.ResumeUpdate();
                    }

                    // Selecting the designer item.
                    ISelectionService selSvc = ( ISelectionService )newItem.RootSmartControl.GetService( typeof( ISelectionService ) );

                    if( selSvc != null )
                    {
                        System.Collections.ArrayList components = new System.Collections.ArrayList();
                        components.Add( newItem );
                        selSvc.SetSelectedComponents( components );
                    }
                }
            }
        }

        #endregion AddDesignTimeSmartItem [internal method]

        #region SetParentSmartItem

        /// <summary>
        /// Stores the parent item and registers this control in the parent control's component
        /// container, so disposing the parent also disposes this sub-control.
        /// </summary>
        internal void SetParentSmartItem( SmartItem value )
        {
            m_parentSmartItem = value;

            // Initialization of the Components for the Properties
            // cleanup, must be everytime a sub SmartControl is added.
            if( m_parentSmartItem != null )
            {
                SmartControl parentSmartControl = m_parentSmartItem.ParentSmartControl;

                if( ( parentSmartControl != null ) && ( parentSmartControl.Components != null ) )
                    parentSmartControl.Components.Add( this );
            }
        }

        #endregion SetParentSmartItem

        #region FindDropDownForm [internal method]

        /// <summary>
        /// Matches the handle against the open dropdown form and the control it hosts, then
        /// recurses into that control's own dropdown, so nested dropdowns are searched to any
        /// depth; null when nothing matches.
        /// </summary>
        internal DropDownForm FindDropDownForm( System.IntPtr handle )
        {
            if( m_dropDownForm == null || m_dropDownForm.IsDisposed )
                return null;

            if( handle == m_dropDownForm.Handle || handle == m_dropDownForm.SmartControl.Handle )
                return m_dropDownForm;

            if( m_dropDownForm.SmartControl != null )
                return m_dropDownForm.SmartControl.FindDropDownForm( handle );

            return null;
        }

        #endregion FindDropDownForm

        #region GetColorFromName [internal method]

        /// <summary>
        /// Three prefixes are understood; any other text returns Color.Empty. Example: "Color.Red"
        /// strips 6 characters and looks up "Red" by name; "SystemColors.Control" strips 13 and
        /// reads the static Control property by reflection.
        /// </summary>
        internal System.Drawing.Color GetColorFromName( string colorName )
        {
            if( colorName == null )
                throw new ArgumentNullException( "colorName" );

            Color color = Color.Empty;

            if( colorName.StartsWith( "Color." ) )
            {
                color = Color.FromName( colorName.Substring( 6 ) );
            }
            else if( colorName.StartsWith( "SystemColors." ) )
            {
                Type type = typeof( System.Drawing.SystemColors );
                object instanceObject = Activator.CreateInstance( type, BindingFlags.Instance | BindingFlags.NonPublic, null, null, System.Globalization.CultureInfo.InvariantCulture );

                if( instanceObject != null )
                    color = ( Color )type.InvokeMember( colorName.Substring( 13 ), BindingFlags.Public | BindingFlags.Static | BindingFlags.GetProperty, null, instanceObject, null, System.Globalization.CultureInfo.InvariantCulture );
            }
            else if( colorName.StartsWith( "ThemeColor." ) )
            {
                // "ThemeColor.X" parses X as a ThemeColor member and asks the theme; Enum.Parse
                // throws for unknown names, and without a theme SystemColors.Control is returned.
                if( m_theme != null )
                    color = m_theme.GetThemeColor( ( Xceed.SmartUI.UIStyle.ThemeColor )System.Enum.Parse( typeof( Xceed.SmartUI.UIStyle.ThemeColor ), colorName.Substring( 11 ) ) );
                else
                    color = SystemColors.Control;
            }

            return color;
        }

        #endregion GetColorFromName [internal method]

        #region SetMouseOverSmartItem [internal method]

        /// <summary>
        /// Only a first-level control holds hover state; any other control forwards the item to the
        /// control that owns its parent item and stops there.
        /// </summary>
        internal void SetMouseOverSmartItem( SmartItem item )
        {
            if( m_isFirstLevelSmartControl == false )
            {
                if( m_parentSmartItem != null )
                {
                    SmartControl parentSmartControl = m_parentSmartItem.ParentSmartControl;

                    if( parentSmartControl != null )
                        parentSmartControl.SetMouseOverSmartItem( item );
                }

                return;
            }

            bool mustUpdateRegion = false;
            SmartItem previousMouseOverSmartItem = this.GetMouseOverSmartItem();

            // Clearing the hover restores the normal cursor, raises leave notifications, removes
            // the tooltip text and paints the invalidated area at once.
            if( item == null )
            {
                if( previousMouseOverSmartItem != null )
                {
                    m_mouseOverSmartItemInternal = null;

                    this.SetTempCursor( null );
                    this.InvokeMouseOverSmartItemChanged( previousMouseOverSmartItem, null );
                    this.ToolTipText = "";
                    this.UpdateInvalidatedRegion();
                }
            }
            else
            {
                if( item != this.GetMouseOverSmartItem() )
                {
                    // On a change the temporary cursor is dropped first, the old item is
                    // invalidated and painted immediately, the tooltip follows the new item, and
                    // the change notification comes last.
                    this.SetTempCursor( null );

                    if( m_mouseOverSmartItemInternal != null )
                    {
                        this.GetMouseOverSmartItem().Invalidate();
                        mustUpdateRegion = true;
                    }

                    if( item != null )
                    {
                        m_mouseOverSmartItemInternal = item;
                        this.ToolTipText = item.ToolTipText;
                    }
                    else
                    {
                        m_mouseOverSmartItemInternal = null;
                        this.ToolTipText = "";
                    }

                    // Update the dirty area of the SmartControl
                    // immediately.
                    if( mustUpdateRegion )
                        this.UpdateInvalidatedRegion();

                    this.InvokeMouseOverSmartItemChanged( previousMouseOverSmartItem, item );
                }
            }
        }

        #endregion SetMouseOverSmartItem [internal method]

        #region UpdateInvalidatedRegion [internal method]

        /// <summary>
        /// When either the update hold or the paint hold is active the request is recorded in
        /// m_needUpdate and flushed by ResumeUpdate or ResumePaintUpdate instead.
        /// </summary>
        internal void UpdateInvalidatedRegion()
        {
            if( m_lockPaintUpdateCount > 0 || this.IsUpdateSuspended )
            {
                m_needUpdate = true;
                return;
            }

            this.Update();
            m_needUpdate = false;
        }

        #endregion UpdateInvalidatedRegion [internal method]

        #region SetDropDownAnchorRectangle [internal method]

        /// <summary>
        /// Converts the item's display rectangle from client to screen coordinates so the dropdown
        /// form can place itself next to the item; does nothing without an open form or an item.
        /// </summary>
        internal void SetDropDownAnchorRectangle( SmartItem item )
        {
            if( ( m_dropDownForm != null ) && ( item != null ) )
            {
                m_dropDownForm.AnchorRectangle = this.RectangleToScreen( item.DisplayRectangle );
            }
        }

        #endregion SetDropDownAnchorRectangle [internal method]

        #region DoInitialize [private method]

        /// <summary>
        /// Runs once per instance; m_initialized makes later calls return immediately.
        /// </summary>
        private void DoInitialize()
        {
            if( m_initialized )
                return;

            if( s_hook == null )
                s_hook = new SingletonKeyboardHook();

            s_hook.Register( this );

            // At design time with no license key set, a fallback key is assigned and license
            // failures are rethrown as LicenseException with a message for the designer; the
            // license check then runs in every mode.
            if( LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Designtime )
            {
                if( Licenser.LicenseKey.Length == 0 )
                {
                    try
                    {
                        Licenser.LicenseKey = XceedLicense.SampleApplicationKey;
                    }
                    catch( System.ComponentModel.LicenseException e )
                    {
                        throw new LicenseException( this.GetType(), this,
                            "This control is not licensed for design-time use. Please make sure that you provide a registered or non-expired trial license key via the Xceed Component Licenser application " +
                            "available in the Xceed Components program group in the Start menu.", e );
                    }
                    catch( System.ApplicationException exc )
                    {
                        throw new LicenseException( this.GetType(), this,
                            "The license found for design-time use of this control is invalid. Please make sure that you provide a valid registered or non-expired trial license key via the Xceed " +
                            "Component Licenser application " +
                            "available in the Xceed Components program group in the Start menu.", exc );
                    }
                }
            }

            Licenser.CheckLicense( this, typeof( Xceed.SmartUI.SmartControl ) );

            // Custom painting with double buffering, and a full repaint on every resize.
            SetStyle( ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.CacheText | ControlStyles.DoubleBuffer, true );

            m_components = new Container();

            // m_UIStyle
            m_UIStyle = this.DefaultUIStyle;

            // m_smartItems
            if( ( m_parentSmartItem != null ) && ( m_parentSmartItem.ParentSmartControl != null ) )
            {
                SmartControl parentSmartControl = m_parentSmartItem.ParentSmartControl;

                m_theme = parentSmartControl.Theme;
                m_smartItems = m_parentSmartItem.Items;
                m_smartItems.SmartControl = parentSmartControl;

                SmartControl rootSmartControl = m_parentSmartItem.RootSmartControl;

                if( rootSmartControl != null && rootSmartControl.Components != null )
                    rootSmartControl.Components.Add( this );
            }
            else
            {
                m_theme = new Xceed.SmartUI.UIStyle.Theme( this.UIStyle, this.UIStyleResourceAssembly );
                m_smartItems = new SmartItemCollection( this );
            }

            SmartLayout defaultLayout = this.CreateDefaultLayout();

            if( defaultLayout != null )
                m_smartItems.SetLayout( defaultLayout );

            // m_backColor
            this.ResetBackColor();

            // m_gainFocusOnMouseDown
            m_gainFocusOnMouseDown = this.DefaultGainFocusOnMouseDown;

            // Margins are verified before the bounds are set, and bounds are skipped for an empty
            // client size so items do not lay out into nothing.
            m_smartItems.VerifyMargins();
            if( !this.ClientSize.IsEmpty )
                m_smartItems.Bounds = this.ClientRectangle;

            m_initialized = true;
        }

        #endregion DoInitialize [private method]

        #region PaintBackground [private method]

        /// <summary>
        /// Fills the whole client area with BackColor, then tiles any background image over it at
        /// the control's opacity.
        /// </summary>
        private void PaintBackground( SmartPaintEventArgs e )
        {
            Rectangle bounds = new Rectangle( 0, 0, this.ClientSize.Width, this.ClientSize.Height );
            e.SmartPaint.FillRectangle( this.BackColor, bounds );

            if( this.BackgroundImage != null )
            {
                SmartSkin skin = new TileImageSkin( ( Bitmap )this.BackgroundImage, false );
                skin.DoDraw( e.Graphics, bounds, m_opacity );
            }
        }

        #endregion PaintBackground [private method]

        #region OnFontChanged [protected method]

        /// <summary>
        /// Under one update hold, each direct item whose collection has no font of its own pushes
        /// this font to its sub-control, and every item is told the parent font changed; the base
        /// FontChanged event is raised after the repaint is flushed.
        /// </summary>
        protected override void OnFontChanged( System.EventArgs e )
        {
            this.SuspendUpdate();

            foreach( SmartItem item in m_smartItems )
            {
                if( item != null )
                {
                    if( item.Items.Font == null )
                    {
                        if( item.SubSmartControl != null )
                            item.SubSmartControl.Font = this.Font;
                    }

                    item.OnParentFontChanged();
                }
            }

            this.Invalidate( true );

            this.ResumeUpdate();

            base.OnFontChanged( e );
        }

        #endregion OnFontChanged [protected method]

        #region OnLocationChanged [protected method]

        /// <summary>
        /// Keeps an open dropdown attached to its item when the control moves, by recomputing the
        /// anchor in screen coordinates.
        /// </summary>
        protected override void OnLocationChanged( System.EventArgs e )
        {
            if (m_smartItems != null)
            {
                if (m_smartItems.DroppedDownItem != null)
                    this.SetDropDownAnchorRectangle(m_smartItems.DroppedDownItem);
            }

            base.OnLocationChanged( e );
        }

        #endregion OnLocationChanged [protected method]

        #region OnEnter [protected method]

        /// <summary>
        /// The base Enter event is raised first, then the selected item, if any, receives its own
        /// Enter.
        /// </summary>
        protected override void OnEnter( System.EventArgs e )
        {
            base.OnEnter( e );

            if( this.SelectedItem != null )
                SelectedItem.InvokeEnter();
        }

        #endregion OnEnter [protected method]

        #region OnGotFocus [protected method]

        /// <summary>
        /// The selected item is repainted and rechecked for whether it needs a hosted control now
        /// that focus has arrived, before the base GotFocus event is raised.
        /// </summary>
        protected override void OnGotFocus( System.EventArgs e )
        {
            if( this.SelectedItem != null )
            {
                this.SelectedItem.Invalidate();
                this.SelectedItem.CheckVirtualControlNeed();
            }

            base.OnGotFocus( e );
        }

        #endregion OnGotFocus [protected method]

        #region OnLostFocus [protected method]

        /// <summary>
        /// Mirror of OnGotFocus, except that the base LostFocus event is raised before the selected
        /// item is repainted.
        /// </summary>
        protected override void OnLostFocus( System.EventArgs e )
        {
            base.OnLostFocus( e );

            if( this.SelectedItem != null )
            {
                this.SelectedItem.Invalidate();
                this.SelectedItem.CheckVirtualControlNeed();
            }
        }

        #endregion OnLostFocus [protected method]

        #region OnLeave [protected method]

        /// <summary>
        /// The flag is cleared only after the base Leave event has run, so handlers reached from it
        /// still see the control as leaving.
        /// </summary>
        protected override void OnLeave( System.EventArgs e )
        {
            // Flag the fact that this control is leaving, so that
            // the descendant SmartItems wont be able to get any focus back until
            // the mouse is over them again.
            m_whileLeaving = true;

            if( this.SelectedItem != null )
                this.SelectedItem.InvokeLeave();

            base.OnLeave( e );

            m_whileLeaving = false;
        }

        #endregion OnLeave [protected method]

        #region OnMouseDown [protected method]

        /// <summary>
        /// Hit-tests once and keeps the item that was dropped down before this press, for the
        /// toggle decision below.
        /// </summary>
        protected override void OnMouseDown( System.Windows.Forms.MouseEventArgs e )
        {
            bool mouseDownOnDropDown = false;
            SmartItem mouseDownOnItem = this.Items.GetSmartItemAtPoint( new Point( e.X, e.Y ) );
            SmartItem previousDropDownInstance = m_smartItems.DroppedDownItem;

            // Pressing on an empty area closes any open dropdown.
            if( ( mouseDownOnItem == null ) && ( previousDropDownInstance != null ) )
                m_smartItems.DroppedDownItem = null;

            // In smart design mode a right-click skips item handling entirely and goes only to the
            // base control.
            if( ( e.Button == MouseButtons.Right ) && ( m_smartDesignMode == true ) )
            {
                base.OnMouseDown( e );
                return;
            }

            if( mouseDownOnItem != null )
            {
                if( mouseDownOnItem.IsEnabled || m_smartDesignMode == true )
                {
                    if( mouseDownOnItem.ClickHereItem == false )
                    {
                        // The point is made item-relative for HitTest by subtracting the item's
                        // display origin. Example: a press at (130, 40) on an item whose display
                        // rectangle starts at (100, 30) tests (30, 10).
                        Point adjustedPoint = new Point( e.X, e.Y );
                        adjustedPoint.Offset(
                            -mouseDownOnItem.DisplayRectangle.Left,
                            -mouseDownOnItem.DisplayRectangle.Top );

                        if( e.Button == MouseButtons.Left )
                        {
                            if( mouseDownOnItem.HitTest( adjustedPoint ) == SmartItemSection.DropDown )
                                mouseDownOnDropDown = true;

                            // Set this SmartItem as the one that has been pressed down by the mouse.
                            this.SetDownItem( mouseDownOnItem );
                        }
                        else
                        {
                            // Presses with other buttons are remembered separately so OnMouseUp
                            // can still deliver the release to that item.
                            m_otherButtonMouseDown = mouseDownOnItem;
                        }

                        // Selection and focus happen only at runtime on a selectable item in an
                        // enabled control; sub-controls never take focus here.
                        if( this.Enabled && mouseDownOnItem.CanBeSelected && m_smartDesignMode == false )
                        {
                            if( this.CanSelect )
                                mouseDownOnItem.Selected = true;

                            // We cannot allow the Focus to be set if this is a sub SmartControl because
                            // this would cause the dropdown of the sub SmartControl's parent to close
                            // when this SmartItem's DropDownForm appears.
                            if( this.GainFocusOnMouseDown == true &&
                                this.CanFocus == true &&
                                ( this is SubSmartControl ) == false )
                                this.Focus();
                        }

                        // Pressing the dropdown section of the item already dropped down closes it
                        // only when the item asks for that; pressing another item's dropdown
                        // section opens that one.
                        if( mouseDownOnDropDown && m_smartDesignMode == false )
                        {
                            if( previousDropDownInstance == mouseDownOnItem )
                            {
                                if( mouseDownOnItem.CloseDropDownOnMouseDown )
                                    m_smartItems.DroppedDownItem = null;
                            }
                            else
                                m_smartItems.DroppedDownItem = mouseDownOnItem;
                        }
                    }
                }
            }

            // ItemMouseDown is raised after selection and dropdown changes, and only when the
            // press landed on an item.
            if( mouseDownOnItem != null )
                this.InvokeItemMouseDown( new SmartItemMouseEventArgs( mouseDownOnItem, e ) );

            base.OnMouseDown( e );
        }

        #endregion OnMouseDown [protected method]

        #region OnMouseHover [protected method]

        /// <summary>
        /// The first hover at runtime starts a 700 ms timer in the component container, so hover
        /// notifications keep coming for newly hovered items without waiting for another
        /// MouseHover.
        /// </summary>
        protected override void OnMouseHover( EventArgs e )
        {
            if( m_smartItems != null && m_smartDesignMode == false )
            {
                if( this.GetMouseOverSmartItem() != null )
                    this.InvokeItemMouseHover( this.GetMouseOverSmartItem() );

                // Start a timer to trigger OnMouseHover of the m_mouseOverSmartItemInternal 
                // even if the mouse doesn't move. Intended to behave similar to the way Winforms
                // implements ToolTips.
                if( m_hoverTimer == null )
                {
                    m_hoverTimer = new Timer( m_components );
                    m_hoverTimer.Interval = 700;
                    m_hoverTimer.Tick += new EventHandler( this.HoverTimer_Tick );
                    m_hoverTimer.Enabled = true;
                    m_previousHoveredSmartItem = this.GetMouseOverSmartItem();
                }
            }

            base.OnMouseHover( e );
        }

        #endregion OnMouseHover [protected method]
    
        #region OnMouseWheel [protected method]

        /// <summary>
        /// The wheel delta is passed to the item collection before the base MouseWheel event is
        /// raised.
        /// </summary>
        protected override void OnMouseWheel( System.Windows.Forms.MouseEventArgs e )
        {
            this.m_smartItems.DoMouseWheel( e.Delta );

            base.OnMouseWheel( e );
        }

        #endregion OnMouseWheel [protected method]

        #region OnMouseUp [protected method]

        /// <summary>
        /// The pressed item is copied first because the left-button branch clears
        /// m_downSmartItemInternal.
        /// </summary>
        protected override void OnMouseUp( System.Windows.Forms.MouseEventArgs e )
        {
            SmartItem downSmartItem = m_downSmartItemInternal;
            SmartItem upSmartItem = this.Items.GetSmartItemAtPoint( new Point( e.X, e.Y ) );

            if( e.Button == MouseButtons.Left )
            {
                //When a user clicks on a button which holds a pop-up 
                //and moves off of the button before releasing the mouse, 
                //then moves back onto the button before releasing the mouse, 
                //the MouseHover event does not occur.
                if( m_smartDesignMode )
                    this.SetMouseOverSmartItem( this.Items.GetSmartItemAtPoint( base.PointToClient( Cursor.Position ) ) );

                // Raise the Click event of the SmartItem only if the SmartItem on which the mouse
                // went down is the same one the mouse is over when it goes up.
                if( ( m_downSmartItemInternal == this.GetMouseOverSmartItem() ) &&
                     ( m_downSmartItemInternal != null ) )
                {
                    SmartItemSection CurrentHitSection = m_downSmartItemInternal.HitTest( new Point( e.X - m_downSmartItemInternal.DisplayRectangle.X, e.Y - m_downSmartItemInternal.DisplayRectangle.Y ) );

                    if( CurrentHitSection != SmartItemSection.DropDown )
                    {
                        this.InvokeItemClick( m_downSmartItemInternal, ClickSource.Mouse );
                    }
                    else
                    {
                        // If the item contains a valid drop-down then activate it in WYSIWYG mode.
                        if( this.SmartDesignMode == true )
                        {
                            InvokeItemClick( m_downSmartItemInternal, ClickSource.Mouse );
                        }
                    }
                }

                this.SetDownItem( null );
            }

            // The release is delivered to the pressed item even when the mouse is no longer over
            // it; the other-button item is used only when no left-button item was pressed.
            if( downSmartItem != null )
            {
                this.InvokeItemMouseUp( new SmartItemMouseEventArgs( downSmartItem, e ) );
            }
            else if( m_otherButtonMouseDown != null )
            {
                this.InvokeItemMouseUp( new SmartItemMouseEventArgs( m_otherButtonMouseDown, e ) );
                m_otherButtonMouseDown = null;
            }
            
            base.OnMouseUp( e );
        }

        #endregion OnMouseUp [protected method]

        #region OnSystemColorsChanged [protected method]

        /// <summary>
        /// Rebuilds the theme and repaints children before the base event runs.
        /// </summary>
        protected override void OnSystemColorsChanged( System.EventArgs e )
        {
            RefreshTheme();
            this.Invalidate( true );
            base.OnSystemColorsChanged( e );
        }

        #endregion OnSystemColorsChanged [protected method]

        #region OnResize [protected method]

        /// <summary>
        /// Items take the new client rectangle only when it is not empty, so a zero-size control
        /// keeps its previous item bounds.
        /// </summary>
        protected override void OnResize( System.EventArgs e )
        {
            base.OnResize( e );

            if( !this.ClientSize.IsEmpty )
                m_smartItems.Bounds = this.ClientRectangle;
        }

        #endregion OnResize

        #region OnTextChanged [protected method]

        /// <summary>
        /// Repaints after any text change, since the control draws its text itself.
        /// </summary>
        protected override void OnTextChanged( System.EventArgs e )
        {
            base.OnTextChanged(e);
            this.Invalidate();
        }

        #endregion OnTextChanged [protected method]

        #region OnKeyDown

        /// <summary>
        /// The selected item sees the key first, then the base KeyDown event, then Tab handling if
        /// still unhandled, and finally the parent item, so one key can be offered at three levels.
        /// </summary>
        protected override void OnKeyDown( System.Windows.Forms.KeyEventArgs e )
        {
            if( this.SelectedItem != null )
            {
                this.SelectedItem.InvokeKeyDown( e );
            }

            base.OnKeyDown( e );

            if( e.Handled == false )
            {
                switch( e.KeyData )
                {
                    // Tab moves to the next tab stop or, at the last one, to the next control on
                    // the form; either way the key is marked handled so the parent item does not
                    // see it.
                    case ( Keys.Tab ):
                        {
                            // The tab key moves to the next SmartItem or control and is not processed further.
                            SmartItem next = this.NextTabSmartItem;

                            if( next != null )
                                next.Select();
                            else
                                this.SelectNextControl( true );

                            e.Handled = true;
                            break;
                        }

                    case ( Keys.Tab | Keys.Shift ):
                        {
                            // The shift-tab key moves to the previous SmartItem or control and is not processed further.
                            SmartItem previous = this.PreviousTabSmartItem;

                            if( previous != null )
                                previous.Select();
                            else
                                this.SelectNextControl( false );

                            e.Handled = true;
                            break;
                        }
                }
            }

            // Did the parent SmartItem handle the key if this SmartItem didn't ?
            if( e.Handled == false && this.m_parentSmartItem != null )
            {
                this.m_parentSmartItem.InvokeKeyDown( e );
            }
        }

        #endregion OnKeyDown

        #region OnKeyPress

        /// <summary>
        /// Same three-level order as OnKeyDown, without any key of its own handled here.
        /// </summary>
        protected override void OnKeyPress( System.Windows.Forms.KeyPressEventArgs e )
        {
            if( this.SelectedItem != null )
            {
                this.SelectedItem.InvokeKeyPress( e );
            }

            base.OnKeyPress( e );

            // Did the parent SmartItem handle the key if this SmartItem didn't ?
            if( e.Handled == false && this.m_parentSmartItem != null )
            {
                this.m_parentSmartItem.InvokeKeyPress( e );
            }
        }

        #endregion OnKeyPress

        #region OnKeyUp

        /// <summary>
        /// Same three-level order as OnKeyDown for key release.
        /// </summary>
        protected override void OnKeyUp( System.Windows.Forms.KeyEventArgs e )
        {
            if( this.SelectedItem != null )
            {
                SelectedItem.InvokeKeyUp( e );
            }

            base.OnKeyUp( e );

            // Did the parent SmartItem handle the key if this SmartItem didn't ?
            if( e.Handled == false && this.m_parentSmartItem != null )
            {
                this.m_parentSmartItem.InvokeKeyUp( e );
            }
        }

        #endregion OnKeyUp

        #region OnItemAdded [protected method]

        protected virtual void OnItemAdded( SmartItemEventArgs e )
        {
            if( this.ItemAdded != null )
                this.ItemAdded( this, e );
        }

        #endregion OnItemAdded [protected method]

        #region OnItemClick [protected method]

        /// <summary>
        /// Click-here placeholders never raise ItemClick, even when a subclass calls this directly.
        /// </summary>
        protected virtual void OnItemClick( SmartItemClickEventArgs e )
        {
            if( e.Item.ClickHereItem == false )
            {
                if( ItemClick != null )
                    this.ItemClick( this, e );
            }
        }

        #endregion OnItemClick [protected method]

        #region OnItemMouseDown [protected method]

        protected virtual void OnItemMouseDown( SmartItemMouseEventArgs e )
        {
            if( this.ItemMouseDown != null )
                this.ItemMouseDown( this, e );
        }

        #endregion OnItemMouseDown [protected method]

        #region OnItemMouseUp [protected method]

        protected virtual void OnItemMouseUp( SmartItemMouseEventArgs e )
        {
            if( this.ItemMouseUp != null )
                this.ItemMouseUp( this, e );
        }

        #endregion OnItemMouseUp [protected method]

        #region OnItemDoubleClick [protected method]

        protected virtual void OnItemDoubleClick( SmartItemEventArgs e )
        {
            if( this.ItemDoubleClick != null )
                this.ItemDoubleClick( this, e );
        }

        #endregion OnItemDoubleClick [protected method]

        #region OnItemMouseHover [protected method]

        protected virtual void OnItemMouseHover( SmartItemEventArgs e )
        {
            if( this.ItemMouseHover != null )
                this.ItemMouseHover( this, e );
        }

        #endregion OnItemMouseHover

        #region OnItemRemoved [protected method]

        protected virtual void OnItemRemoved( System.EventArgs e )
        {
            if( this.ItemRemoved != null )
                this.ItemRemoved( this, EventArgs.Empty );
        }

        #endregion OnItemRemoved [protected method]

        #region OnDropDownBegun [protected method]

        protected virtual void OnDropDownBegun( System.EventArgs e )
        {
            if( this.DropDownBegun != null )
                this.DropDownBegun( this, e );
        }

        #endregion OnDropDownBegun [protected method]

        #region OnDropDownEnded [protected method]

        protected virtual void OnDropDownEnded( System.EventArgs e )
        {
            if( this.DropDownEnded != null )
                this.DropDownEnded( this, e );
        }

        #endregion OnDropDownEnded [protected method]

        #region IsUpdateSuspended [internal property]

        /// <summary>
        /// True while at least one SuspendUpdate is still waiting for its ResumeUpdate.
        /// </summary>
        internal bool IsUpdateSuspended
        {
            get
            {
                return m_lockUpdateIndex > 0;
            }
        }

        #endregion IsUpdateSuspended [internal property]

        #region HoverTimer_Tick

        /// <summary>
        /// Raises hover once each time the hovered item changes between ticks; staying on one item
        /// does not repeat the notification, and leaving to an empty area raises nothing.
        /// </summary>
        private void HoverTimer_Tick( object sender, EventArgs e )
        {
            if( m_previousHoveredSmartItem != this.GetMouseOverSmartItem() )
            {
                m_previousHoveredSmartItem = this.GetMouseOverSmartItem();

                if( m_previousHoveredSmartItem != null )
                    this.InvokeItemMouseHover( m_previousHoveredSmartItem );
            }
        }

        #endregion HoverTimer_Tick

        #region ParentForm_Activated

        /// <summary>
        /// Focus visuals depend on the form being active, hence the repaint when focus is inside;
        /// the tooltip text that ToolTipText could not apply while the form was inactive is applied
        /// now.
        /// </summary>
        private void ParentForm_Activated( object sender, System.EventArgs e )
        {
            if( this.ContainsFocus )
                this.Invalidate();

            if( m_toolTip != null && m_toolTipText.Length > 0 )
            {
                m_toolTip.SetToolTip( this, m_toolTipText );
            }
        }

        #endregion ParentForm_Activated

        #region ParentForm_Deactivate

        /// <summary>
        /// Repaints so focus visuals reflect the inactive form.
        /// </summary>
        private void ParentForm_Deactivate( object sender, System.EventArgs e )
        {
            if( this.ContainsFocus )
                this.Invalidate();
        }

        #endregion ParentForm_Deactivate

        #region ParentForm_LocationChanged

        /// <summary>
        /// Keeps an open dropdown positioned next to its item when the parent form moves.
        /// </summary>
        private void ParentForm_LocationChanged( object sender, System.EventArgs e )
        {
            if( m_smartItems != null )
            {
                if( m_smartItems.DroppedDownItem != null )
                    this.SetDropDownAnchorRectangle( m_smartItems.DroppedDownItem );
            }
        }

        #endregion ParentForm_LocationChanged

        /// <summary>
        /// True when the font was last set to DefaultFont; drives both the Font getter and its
        /// serialization.
        /// </summary>
        private bool m_fontIsSetToDefault;
        /// <summary>
        /// True after a reset or an empty color assignment; makes the getter prefer
        /// DefaultBackColor and stops serialization.
        /// </summary>
        private bool m_backColorIsSetToDefault;
        /// <summary>
        /// True while SetTempCursor shows an item cursor, so the Cursor setter only remembers the
        /// requested value.
        /// </summary>
        private bool tempCursorActive;
        /// <summary>
        /// On a sub-control this is the parent control's theme, which Dispose leaves for the parent
        /// to dispose.
        /// </summary>
        private Theme m_theme;
        private bool m_initialized;
        private System.Collections.Hashtable m_properties;
        private SmartItem m_selectedSmartItem;
        private System.Drawing.Point m_previousMouseMovePoint;
        private bool m_focusSetByCode;
        private bool m_isFirstLevelSmartControl;
        private bool m_whileLeaving;
        private System.Collections.Hashtable m_textBoxHeights;
        private double m_opacity;
        private System.ComponentModel.IContainer m_components;
        private Xceed.SmartUI.UIStyle.UIStyle m_UIStyle;
        private System.Reflection.Assembly m_UIStyleResourceAssembly;
        private bool m_mustSetItemsAreaSize;
        private bool m_mustCalcBorderMargins;
        private SmartItem m_parentSmartItem;
        private System.Windows.Forms.ImageList m_imageList;
        /// <summary>
        /// On a sub-control this is the parent item's own collection, so both share one item list.
        /// </summary>
        private SmartItemCollection m_smartItems;
        private Xceed.SmartUI.Win32.MouseHook m_mouseHook;
        private System.ComponentModel.License m_license;
        private SmartItem m_mouseOverSmartItemInternal;
        private SmartItem m_downSmartItemInternal;
        private SmartItem m_otherButtonMouseDown;
        /// <summary>
        /// Set by InvokeItemDoubleClick and consumed by the next InvokeItemClick, which swallows
        /// that click.
        /// </summary>
        private bool m_sentDoubleClickOnItem;
        private System.Windows.Forms.Timer m_hoverTimer;
        private SmartItem m_previousHoveredSmartItem;
        private System.Windows.Forms.ToolTip m_toolTip;
        private bool m_smartDesignMode;
        private bool m_gainFocusOnMouseDown;
        private SmartControl m_owner;
        private System.Drawing.Size m_imagesSize;
        private System.Windows.Forms.Cursor m_controlCursor;
        private string m_toolTipText;
        private Xceed.SmartUI.Forms.DropDownForm m_dropDownForm;
        /// <summary>
        /// Set while a dropdown form is open; used to refuse a second open and to move the dropdown
        /// as the mouse hovers.
        /// </summary>
        private bool m_hasOpenDropDown;
        /// <summary>
        /// A deferred immediate paint; flushed by ResumeUpdate or ResumePaintUpdate, and dropped
        /// when a deferred refresh runs instead.
        /// </summary>
        private bool m_needUpdate;
        /// <summary>
        /// A deferred full invalidation recorded by Refresh while updates are suspended.
        /// </summary>
        private bool m_needRefresh;
        /// <summary>
        /// Nesting depth of SuspendUpdate; zero means updates are live.
        /// </summary>
        private int m_lockUpdateIndex;
        /// <summary>
        /// Nesting depth of SuspendPaintUpdate; while above zero, immediate Update calls are
        /// deferred.
        /// </summary>
        private int m_lockPaintUpdateCount;
        private System.Windows.Forms.Form m_parentForm;
        private bool m_forcedKeyboardCues;
        /// <summary>
        /// Shared by all instances; created on first registration and disposed when Unregister
        /// reports that no control is left.
        /// </summary>
        static private SingletonKeyboardHook s_hook;
    }
}
