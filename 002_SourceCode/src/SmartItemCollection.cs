/*
 * Holds an ordered list of SmartItem objects for a SmartControl or for a parent SmartItem,
 * together with the margins, scroll offset, scroll bars, borders, sorting and drop-down state of
 * that list. Items enter through the private Insert, which places them (by binary search when
 * Sorted), renumbers the items after them, registers their Key in a lookup table, notifies the
 * attached SmartLayout and control, and propagates the HasShortcuts flag up the parent chain.
 * Internal items live in m_internalItems, a list kept index-aligned with m_items by null
 * placeholders. Geometry flows from Bounds through Margins to SmartItemsDrawingBounds and the
 * layout, and DrawSmartItems paints borders, scroll bars, background and items in that order. Code
 * that changes m_items waits while m_inDraw is set by a draw pass.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xceed.SmartUI.UIStyle;

namespace Xceed.SmartUI
{
	[ListBindable( false )]
	public sealed partial class SmartItemCollection : IList
	{
		#region Variables

		/// <summary>
		/// Backing delegate for the ScrollChange event; its add and remove accessors combine into
		/// it under a lock on this instance.
		/// </summary>
		EventHandler m_scrollChange;
		MnemonicUsage m_mnemonicUsage = MnemonicUsage.AltChar;
		ScrollBarStyle m_scrollBarStyle = ScrollBarStyle.Standard;
		Rectangle m_verticalScrollBarBounds = Rectangle.Empty;
		Rectangle m_horizontalScrollBarBounds = Rectangle.Empty;
		bool m_showVerticalScrollBar = false;
		bool m_showHorizontalScrollBar = false;
		ScrollBarVisibility m_horizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
		ScrollBarVisibility m_verticalScrollBarVisibility = ScrollBarVisibility.Hidden;
		/// <summary>
		/// Collections holding the scroll bar parts; GetSmartItemAtPoint, DrawSmartItems,
		/// DoMouseWheel and UnlockUpdate each skip them while they are null.
		/// </summary>
		SmartItemCollection m_verticalScrollBarSmartItems = null;
		SmartItemCollection m_horizontalScrollBarSmartItems = null;
		/// <summary>
		/// Internal items, kept at the same indexes as the regular items in m_items; regular
		/// positions hold null, so the two lists line up once this list is non-empty.
		/// </summary>
		ArrayList m_internalItems = new ArrayList();
		AccessibleObject m_verticalScrollBarAccessibilityObject = null;
		AccessibleObject m_horizontalScrollBarAccessibilityObject = null;

		SmartBorders m_smartBorders = null;
		Color m_outerColor = Color.Empty;
		Color m_backColor = Color.Empty;
		Font m_font = null;

		/// <summary>
		/// A collection built for a SmartControl stays root and first-level; the item constructors
		/// clear the root flag, and the three-argument constructor also marks the collection
		/// internal.
		/// </summary>
		bool m_isRootCollection = true;
		bool m_isFirstLevelCollection = true;
		bool m_isInternalCollection = false;

		/// <summary>
		/// Maps a non-empty item Key to its item; Insert adds entries and RemoveAt and Clear remove
		/// them, so a Key can appear at most once.
		/// </summary>
		Hashtable m_hashtable = new Hashtable();
		ArrayList m_items = new ArrayList();
		/// <summary>
		/// Set by AddClickHereItem just before Add so the next Insert appends the item unsorted and
		/// turns it into the design-time placeholder, then clears the flag.
		/// </summary>
		bool m_nextItemIsClickHere = false;
		IComparer m_comparer = null;
		SmartItem m_parentSmartItem = null;
		/// <summary>
		/// Deferred-layout request consumed by UnlockUpdate, which runs the layout once and resets
		/// the flag.
		/// </summary>
		bool m_mustLayout = false;
		/// <summary>
		/// Current scroll position in pixels; the OffsetScrollBars setter keeps both coordinates
		/// between zero and the overflow of the layout's needed size over the available size.
		/// </summary>
		Point m_offsetScrollBars = Point.Empty;

		Margins m_outerMargins = Margins.Empty;
		Margins m_borderMargins = Margins.Empty;
		Margins m_innerMargins = Margins.Empty;
		Margins m_scrollbarsMargins = Margins.Empty;
		/// <summary>
		/// Raised by the margin setters before VerifyMargins so the combined Margins value is
		/// rebuilt from the outer, border, inner and scroll bar parts.
		/// </summary>
		bool m_shouldRecalculateMargins = false;
		Margins m_cachedMargins = Margins.Empty;

		private Rectangle m_bounds = Rectangle.Empty;
		Rectangle m_smartItemsDrawingBounds = Rectangle.Empty;
		/// <summary>
		/// Reentrancy guard for the DroppedDownItem setter, set for the whole change and cleared in
		/// a finally block.
		/// </summary>
		bool m_insideDroppedDownItem = false;
		bool m_smartDesignMode = false;
		SmartLayout m_smartLayout = null;
		bool m_sorted = false;
		SmartControl m_smartControl = null;
		SmartItem m_droppedDownSmartItem = null;
		bool m_hasShortcuts = false;
		/// <summary>
		/// True while the private DrawSmartItems walks an item list; mutating code waits on it so
		/// the list is not changed during that walk.
		/// </summary>
		bool m_inDraw = false;

		#endregion

		#region Constructor(s)

		/// <summary>
		/// Creates a root, first-level collection owned directly by a control.
		/// </summary>
		internal SmartItemCollection( SmartControl owner )
		{
			m_smartControl = owner;
			DoInitialize();
		}

		internal SmartItemCollection( SmartItem parent )
		{
			// A child collection counts as first-level only when its parent item opens a drop-down
			// form, so its items are drawn in that form rather than inline inside the parent's
			// area.
			m_isFirstLevelCollection = ( parent.DropDownFormType != null );
			m_isRootCollection = false;
			m_parentSmartItem = parent;
			DoInitialize();
		}

		/// <summary>
		/// Creates an internal collection, which is neither root nor first-level; the Layout setter
		/// attaches the layout and runs it at once.
		/// </summary>
		internal SmartItemCollection( SmartItem parent, SmartControl owner, SmartLayout layout )
		{
			m_isRootCollection = false;
			m_isFirstLevelCollection = false;
			m_isInternalCollection = true;
			m_parentSmartItem = parent;
			m_smartControl = owner;
			Layout = layout;

			DoInitialize();
		}

		#endregion

		bool ICollection.IsSynchronized
		{
			get
			{
				return m_items.IsSynchronized;
			}
		}

		object ICollection.SyncRoot
		{
			get
			{
				return m_items.SyncRoot;
			}
		}

		/// <summary>
		/// Waits while a draw pass is in progress before copying the items into the array starting
		/// at startIndex.
		/// </summary>
		public void CopyTo( Array array, int startIndex )
		{
			while( m_inDraw )
			{
			}
			m_items.CopyTo( array, startIndex );
		}

		public int Count
		{
			get
			{
				return m_items.Count;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_items.GetEnumerator();
		}

		public bool IsFixedSize
		{
			get
			{
				return false;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		bool IList.Contains( object value )
		{
			return m_items.Contains( value );
		}

		public bool Contains( SmartItem item )
		{
			return m_items.Contains( item );
		}

		int IList.IndexOf( object value )
		{
			return m_items.IndexOf( value );
		}

		public int IndexOf( SmartItem item )
		{
			return m_items.IndexOf( item );
		}

		/// <summary>
		/// The non-generic indexer is read-only; replacing an item by index would skip the
		/// renumbering and key registration done by Insert, so the setter always throws.
		/// </summary>
		object IList.this[ int index ]
		{
			get
			{
				return this[ index ];
			}
			set
			{
				throw( new NotSupportedException( "An attempt was made to insert a SmartItem to the collection. Only the Insert or Add methods can be used to insert items into the collection." ) );
			}
		}

		/// <summary>
		/// Returns null when no item was registered with this key.
		/// </summary>
		public SmartItem this[ string key ]
		{
			get
			{
				return ( SmartItem )m_hashtable[ key ];
			}
		}

		public SmartItem this[ int index ]
		{
			get
			{
				return ( SmartItem )m_items[ index ];
			}
		}

		int IList.Add( object value )
		{
			if( value is SmartItem )
				return Add( ( SmartItem )value );
			throw( new ArgumentException( "Only SmartItem types can be added to a SmartItemCollection.", "value" ) );
		}

		/// <summary>
		/// Passes the current count as the target position; when Sorted is on, Insert replaces it
		/// with the sorted slot and the final index comes back through the ref argument.
		/// </summary>
		public int Add( SmartItem item )
		{
			int index = m_items.Count;
			Insert( ref index, item, m_sorted );
			return index;
		}

		/// <summary>
		/// Creates an item of the default type from CreateDefaultItem, which throws when neither
		/// the parent item nor the control supplies such a type.
		/// </summary>
		public int Add( string text )
		{
			SmartItem newSmartItem = CreateDefaultItem();
			newSmartItem.Text = text;

			return Add( newSmartItem );
		}

		public int Add( string text, int imageIndex )
		{
			SmartItem newSmartItem = CreateDefaultItem();
			newSmartItem.Text = text;
			newSmartItem.ImageIndex = imageIndex;

			return Add( newSmartItem );
		}

		/// <summary>
		/// Null entries are skipped and any other non-SmartItem becomes a default item whose text
		/// is the object's ToString result; updates are suspended on the control for the whole
		/// batch.
		/// </summary>
		public void AddRange( object[] items )
		{
			SmartControl currentSmartControl = this.SmartControl;
			if( currentSmartControl != null )
				currentSmartControl.SuspendUpdate();

			foreach( object item in items )
			{
				if( item != null )
				{
					if( item is SmartItem )
						Add( ( SmartItem )item );
					else
						Add( item.ToString() );
				}
			}

			if( currentSmartControl != null )
				currentSmartControl.ResumeUpdate();
		}

		/// <summary>
		/// Same batching as the object overload, but only SmartItem instances are accepted and
		/// nulls are skipped.
		/// </summary>
		public void AddRange( SmartItem[] items )
		{
			SmartControl currentSmartControl = this.SmartControl;
			if( currentSmartControl != null )
				currentSmartControl.SuspendUpdate();

			foreach( SmartItem item in items )
			{
				if( item != null )
					Add( item );
			}

			if( currentSmartControl != null )
				currentSmartControl.ResumeUpdate();
		}

		/// <summary>
		/// Does nothing on an empty collection; otherwise the list and key table are emptied, the
		/// shortcut flag is recomputed (now false, which may clear ancestors), and the layout is
		/// reset.
		/// </summary>
		public void Clear()
		{
			if( Count > 0 )
			{
				while( m_inDraw )
				{
				}
				m_items.Clear();
				m_hashtable.Clear();
				UpdateHasShortcuts();

				if( m_smartLayout != null )
					m_smartLayout.ClearAll();

				// Only a root collection or one that has been laid out with non-empty bounds
				// causes the root control to repaint.
				if( m_isRootCollection || !m_bounds.IsEmpty )
				{
					SmartControl rootSmartControl = this.RootSmartControl;
					if( rootSmartControl != null )
						rootSmartControl.Invalidate();
				}
			}
		}

		void IList.Insert( int index, object value )
		{
			if( value is SmartItem )
				Insert( ref index, ( SmartItem )value, m_sorted );
			else
				throw( new ArgumentException( "Only SmartItem types can be added to a SmartItemCollection.", "value" ) );
		}

		public void Insert( int index, SmartItem item )
		{
			Insert( ref index, item, m_sorted );
		}

		/// <summary>
		/// Works in a fixed order: the key and the layout are released first, an open drop-down of
		/// the item is closed, following items are renumbered to index minus one, and only then is
		/// the item taken out of m_items and detached.
		/// </summary>
		public void RemoveAt( int index )
		{
			SmartItem itemToRemove = this[ index ];

			// An empty Key means the item was never put into the lookup table, so there is nothing
			// to remove.
			if( itemToRemove.Key.Length > 0 )
				RemoveKey( itemToRemove.Key );

			if( m_smartLayout != null )
				m_smartLayout.SmartItemRemoving( itemToRemove );

			if( this.DroppedDownItem == itemToRemove )
				itemToRemove.CloseDropDown();

			while( m_inDraw )
			{
			}
			// Every later item moves down one slot, so its stored index is reduced by one; for
			// example removing index 2 of 5 renumbers items 3 and 4 to 2 and 3.
			for( int i = index + 1, smartItemsCount = m_items.Count ; i < smartItemsCount ; i++ )
				this[ i ].SetIndex( i - 1 );

			// The internal list is index-aligned with m_items, so the slot at the same index is
			// removed there too and internal items after it are renumbered.
			if( m_internalItems.Count > 0 )
			{
				for( int i = index + 1, smartItemsCount = m_internalItems.Count ; i < smartItemsCount ; i++ )
				{
					SmartItem internalSmartItem = m_internalItems[ i ] as SmartItem;
					if( internalSmartItem != null )
						internalSmartItem.SetIndex( i - 1 );
				}

				m_internalItems.RemoveAt( index );
			}

			// Repaints the area the item occupied before it leaves the collection.
			itemToRemove.Invalidate( true );

			if( itemToRemove != null )
				itemToRemove.InvokeRemovedFromCollection();

			while( m_inDraw )
			{
			}
			m_items.Remove( itemToRemove );
			itemToRemove.SetItemsCollection( null );

			if( m_smartLayout != null )
				m_smartLayout.SmartItemRemoved();

			SmartControl currentSmartControl = this.SmartControl;
			if( currentSmartControl != null )
				currentSmartControl.InvokeItemRemoved( EventArgs.Empty );

			// The flag is only recomputed when the removed item or its children contributed a
			// shortcut; otherwise it cannot have changed.
			if( itemToRemove.Items.HasShortcuts || ( ( itemToRemove is IShortcut ) && ( ( ( IShortcut )itemToRemove ).Shortcut != System.Windows.Forms.Shortcut.None ) ) )
				UpdateHasShortcuts();
		}

		void IList.Remove( object value )
		{
			int index = m_items.IndexOf( value );
			if( index != -1 )
				RemoveAt( index );
		}

		/// <summary>
		/// Regular items are removed through RemoveAt; an item found only in the internal list gets
		/// the same layout notifications and renumbering without touching m_items or the key table.
		/// </summary>
		public void Remove( SmartItem smartItem )
		{
			int index = m_items.IndexOf( smartItem );
			if( index != -1 )
			{
				RemoveAt( index );
			}
			else if( m_internalItems.Contains( smartItem ) )
			{
				if( m_smartLayout != null )
					m_smartLayout.SmartItemRemoving( smartItem );

				index = m_internalItems.IndexOf( smartItem );
				for( int i = index + 1, smartItemsCount = m_internalItems.Count ; i < smartItemsCount ; i++ )
					( ( SmartItem )m_internalItems[ i ] ).SetIndex( i - 1 );

				smartItem.Invalidate( true );

				if( smartItem != null )
					smartItem.InvokeRemovedFromCollection();

				m_internalItems.Remove( smartItem );
				smartItem.SetItemsCollection( null );

				if( m_smartLayout != null )
					m_smartLayout.SmartItemRemoved();
			}
		}

		public MnemonicUsage MnemonicUsage
		{
			get
			{
				return m_mnemonicUsage;
			}
			set
			{
				m_mnemonicUsage = value;
			}
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public Color BackColor
		{
			get
			{
				return m_backColor;
			}
			set
			{
				if( m_backColor != value )
				{
					m_backColor = value;
					this.Refresh();
				}
			}
		}

		/// <summary>
		/// Swaps the NeedRefresh subscription from the previous borders to the new one and takes
		/// the border margins from the new borders, or empty margins when set to null.
		/// </summary>
		public SmartBorders Borders
		{
			get
			{
				return m_smartBorders;
			}
			set
			{
				string text = String.Empty;
				if( m_isRootCollection )
					text = this.SmartControl.Text;

				if( m_smartBorders != null )
					m_smartBorders.NeedRefresh -= new EventHandler( this.Borders_NeedRefresh );

				m_smartBorders = value;

				if( m_smartBorders != null )
				{
					m_smartBorders.NeedRefresh += new EventHandler( this.Borders_NeedRefresh );
					this.BorderMargins = m_smartBorders.GetMargins();
				}
				else
				{
					this.BorderMargins = Margins.Empty;
				}
			}
		}

		/// <summary>
		/// Setting a comparer re-sorts immediately when Sorted is on; a null comparer makes
		/// CompareItems fall back to a culture-aware, case-sensitive comparison of Text.
		/// </summary>
		public IComparer Comparer
		{
			get
			{
				return m_comparer;
			}
			set
			{
				m_comparer = value;
				if( m_sorted == true )
					Sort();
			}
		}

		/// <summary>
		/// Opens or closes the drop-down of one item of this collection; at most one item is
		/// dropped down at a time, so a new value first closes the current one.
		/// </summary>
		public SmartItem DroppedDownItem
		{
			get
			{
				return m_droppedDownSmartItem;
			}
			set
			{
				// Rejects items without a drop-down form type, disabled items outside design mode,
				// and calls made while a previous change is still running.
				if( ( value != null ) && ( value.DropDownFormType == null ) )
					throw( new SmartUIException( "An attempt was made to dropdown a SmartItem which does not support being dropped down." ) );
				if( ( value != null ) && !value.IsEnabled && !value.SmartDesignMode )
					throw( new InvalidOperationException( "An attempt was made to dropdown a SmartItem which is not enabled." ) );
				if( m_insideDroppedDownItem == true )
					throw( new InvalidOperationException( "An attempt was made to dropdown a SmartItem while another SmartItem is in the process of being dropped." ) );

				// Setting the same item again, including null over null, is a no-op.
				if( m_droppedDownSmartItem == value )
					return;

				m_insideDroppedDownItem = true;

				try
				{
					SmartControl currentSmartControl = this.SmartControl;
					if( currentSmartControl == null )
						throw( new InvalidOperationException( "An attempt was made to dropdown a SmartItem while the collection is not associated with a SmartControl." ) );

					if( m_droppedDownSmartItem != value )
					{
						// hold a reference in case it's CloseDropDown() that call this object again
						SmartItem oldSmartItem = m_droppedDownSmartItem;

						currentSmartControl.SuspendUpdate();
						try
						{
							if( oldSmartItem != null )
							{
								// close old item
								SmartItemCollection currentCollection = oldSmartItem.Items;
								// Clearing the old item's own child DroppedDownItem first closes
								// any nested drop-down below it before its own is closed.
								currentCollection.DroppedDownItem = null;
								m_droppedDownSmartItem = null;

								oldSmartItem.ClearSubSmartControl();

								currentSmartControl.CloseDropDown();

								oldSmartItem.InvokeDropDownClosed();
							}

							if( value == null )
							{
								if( oldSmartItem != null )
									oldSmartItem.Invalidate();
								this.SmartControl.InvokeDropDownEnded();
							}
							else
							{
								m_droppedDownSmartItem = value;
								// The drop-down-begun notification is only sent when nothing was
								// open before and the control is not in design mode, so switching
								// directly between two items does not raise it twice.
								if( ( oldSmartItem == null ) && ( currentSmartControl.SmartDesignMode == false ) )
									currentSmartControl.InvokeDropDownBegun();

								value.InvokeOpeningDropDown();
								if( oldSmartItem != null )
									oldSmartItem.Invalidate();
								value.Invalidate();

								// A selectable item also becomes the selection of the root control
								// before its drop-down opens.
								if( value.CanBeSelected == true )
									this.RootSmartControl.SelectedItem = value;
								currentSmartControl.OpenDropDown( value );
							}
						}
						finally
						{
							currentSmartControl.ResumeUpdate();
						}

						// Refresh the control to fix a flickering display problem in design mode
						if( m_smartDesignMode == true )
							currentSmartControl.Invalidate( true );
					}
				}
				finally
				{
					m_insideDroppedDownItem = false;
				}
			}
		}

		/// <summary>
		/// Reads the topmost item for the current scroll offset from the layout; without a layout
		/// there is none.
		/// </summary>
		public SmartItem FirstVisibleItem
		{
			get
			{
				if( m_smartLayout != null )
					return m_smartLayout.TopSmartItem( this.OffsetScrollBars );

				return null;
			}
			set
			{
				// Scrolls vertically so the item's top edge sits at the top; the OffsetScrollBars
				// setter clamps that value, so an item near the end may stay lower than the top.
				if( value == null )
					throw( new ArgumentNullException( "FirstVisibleItem" ) );
				if( !Contains( value ) )
					throw( new ArgumentException( "The SmartItem is not part of the collection.", "FirstVisibleSmartItem" ) );

				if( ( m_smartLayout != null ) && ( value != null ) )
				{
					this.OffsetScrollBars = new Point( this.OffsetScrollBars.X, value.Bounds.Top );
				}
			}
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public Font Font
		{
			get
			{
				return m_font;
			}
		}

		public bool HasShortcuts
		{
			get
			{
				return m_hasShortcuts;
			}
		}

		/// <summary>
		/// Attaching a layout hands it this collection and lays out at once; SetLayout does the
		/// same without running the layout.
		/// </summary>
		public SmartLayout Layout
		{
			get
			{
				return m_smartLayout;
			}
			set
			{
				if( value == null )
					throw( new ArgumentNullException( "Layout" ) );

				m_smartLayout = value;
				m_smartLayout.SetSmartItems( this );
				m_smartLayout.InvokeLayout();
			}
		}

		/// <summary>
		/// Each margin setter changes only on a new value, then flags the combined margins for
		/// recalculation, recomputes scroll bars and drawing bounds through VerifyMargins, and
		/// repaints.
		/// </summary>
		public Margins InnerMargins
		{
			get
			{
				return m_innerMargins;
			}
			set
			{
				if( m_innerMargins != value )
				{
					m_innerMargins = value;
					m_shouldRecalculateMargins = true;
					VerifyMargins();
					Refresh();
				}
			}
		}

		public Margins OuterMargins
		{
			get
			{
				return m_outerMargins;
			}
			set
			{
				if( m_outerMargins != value )
				{
					m_outerMargins = value;
					m_shouldRecalculateMargins = true;
					VerifyMargins();
					Refresh();
				}
			}
		}

		/// <summary>
		/// The outer margins strips are painted in this color by PaintItemsBackground unless it is
		/// Empty or Transparent.
		/// </summary>
		[Description( "The color of the collection's OuterMargins." ),
		Category( "Appearance" ),
		DefaultValue( typeof( System.Drawing.Color ), "Control" )]
		public Color OuterMarginsColor
		{
			get
			{
				return m_outerColor;
			}
			set
			{
				if( m_outerColor != value )
				{
					m_outerColor = value;
					this.Refresh();
				}
			}
		}

		public SmartItem ParentItem
		{
			get
			{
				return m_parentSmartItem;
			}
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public ScrollBarStyle ScrollBarStyle
		{
			get
			{
				return m_scrollBarStyle;
			}
			set
			{
				if( this.m_scrollBarStyle != value )
				{
					this.m_scrollBarStyle = value;
					UpdateScrollBars();
				}
			}
		}

		/// <summary>
		/// Turning sorting on sorts the existing items once; in design mode the control is taken
		/// out of design mode for the sort and put back afterwards. Turning it off leaves the
		/// current order unchanged.
		/// </summary>
		public bool Sorted
		{
			get
			{
				return m_sorted;
			}
			set
			{
				if( m_sorted != value )
				{
					m_sorted = value;

					if( m_sorted )
					{
						SmartControl currentSmartControl = this.SmartControl;
						if( currentSmartControl != null && currentSmartControl.SmartDesignMode )
						{
							currentSmartControl.SetSmartDesignMode( false );
							Sort();
							currentSmartControl.SetSmartDesignMode( true );
						}
						else
						{
							Sort();
						}
					}
				}
			}
		}

		/// <summary>
		/// Both visibility setters recompute the scroll bars and repaint only when the value
		/// changes.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public ScrollBarVisibility VerticalScrollBarVisibility
		{
			get
			{
				return m_verticalScrollBarVisibility;
			}
			set
			{
				if( this.m_verticalScrollBarVisibility != value )
				{
					this.m_verticalScrollBarVisibility = value;
					this.UpdateScrollBars();
					this.Refresh();
				}
			}
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public ScrollBarVisibility HorizontalScrollBarVisibility
		{
			get
			{
				return m_horizontalScrollBarVisibility;
			}
			set
			{
				if( this.m_horizontalScrollBarVisibility != value )
				{
					this.m_horizontalScrollBarVisibility = value;
					this.UpdateScrollBars();
					this.Refresh();
				}
			}
		}

		/// <summary>
		/// Adds the combined margins to the layout's needed size; for example a layout needing
		/// 200x300 with margins of 5 on each side gives 210x310.
		/// </summary>
		public Size GetRequiredSize()
		{
			if( m_smartLayout == null )
				throw( new SmartUIException( "A layout must be associated to this collection in order to calculate the size. " ) );

			Margins margins = this.Margins;

			return new Size( m_smartLayout.SizeNeededForDrawingSmartItems.Width + margins.Left + margins.Right,
				m_smartLayout.SizeNeededForDrawingSmartItems.Height + margins.Top + margins.Bottom );
		}

		public bool SelectFirstItem()
		{
			for( int i = 0 ; i < m_items.Count ; i++ )
			{
				if( this[ i ].CanBeSelected )
				{
					this[ i ].Selected = true;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Starts after the control's selected item when that item belongs to this collection,
		/// otherwise from the start, and selects the first selectable item found; returns false
		/// when none follows.
		/// </summary>
		public bool SelectNextItem()
		{
			int start = -1;
			SmartControl currentSmartControl = this.RootSmartControl;

			if( ( currentSmartControl != null ) && ( currentSmartControl.SelectedItem != null ) && ( currentSmartControl.SelectedItem.ContainingCollection == this ) )
				start = currentSmartControl.SelectedItem.Index;

			for( int i = start + 1 ; i < m_items.Count ; i++ )
			{
				if( this[ i ].CanBeSelected )
				{
					this[ i ].Selected = true;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Mirror of SelectNextItem: starts before the selected item, or from the end when the
		/// selection is elsewhere, and walks backwards.
		/// </summary>
		public bool SelectPreviousItem()
		{
			int start = m_items.Count;
			SmartControl currentSmartControl = this.RootSmartControl;

			if( ( currentSmartControl != null ) && ( currentSmartControl.SelectedItem != null ) && ( currentSmartControl.SelectedItem.ContainingCollection == this ) )
				start = currentSmartControl.SelectedItem.Index;

			for( int i = start - 1 ; i >= 0 ; i-- )
			{
				if( this[ i ].CanBeSelected )
				{
					this[ i ].Selected = true;
					return true;
				}
			}
			return false;
		}

		public bool SelectLastItem()
		{
			for( int i = m_items.Count - 1 ; i >= 0 ; i-- )
			{
				if( this[ i ].CanBeSelected )
				{
					this[ i ].Selected = true;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Scans from the first index; states other than Any, Selectable and Visible match nothing,
		/// so the result is null for them.
		/// </summary>
		public SmartItem GetFirstItem( SmartItemState state )
		{
			for( int i = 0 ; i < m_items.Count ; i++ )
			{
				if( m_items[ i ] != null )
				{
					switch( state )
					{
						case SmartItemState.Any:
							return this[ i ];
						case SmartItemState.Selectable:
							if( this[ i ].CanBeSelected )
								return this[ i ];
							break;
						case SmartItemState.Visible:
							if( this[ i ].IsVisible )
								return this[ i ];
							break;
					}
				}
			}
			return null;
		}

		public SmartItem GetLastItem( SmartItemState state )
		{
			for( int i = m_items.Count - 1 ; i >= 0 ; i-- )
			{
				if( m_items[ i ] != null )
				{
					switch( state )
					{
						case SmartItemState.Any:
							return this[ i ];
						case SmartItemState.Selectable:
							if( this[ i ].CanBeSelected )
								return this[ i ];
							break;
						case SmartItemState.Visible:
							if( this[ i ].IsVisible )
								return this[ i ];
							break;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Scans forward from the index after the given item using the same state filter as
		/// GetFirstItem; the item must belong to this collection or an ArgumentException is thrown.
		/// </summary>
		public SmartItem GetNextItem( SmartItem item, SmartItemState state )
		{
			if( item.ContainingCollection != this )
				throw ( new ArgumentException( item.ToString() + " is not a member of this collection." ) );

			if( item != null )
			{
				for( int i = item.Index + 1 ; i < m_items.Count ; i++ )
				{
					if( m_items[ i ] != null )
					{
						switch( state )
						{
							case SmartItemState.Any:
								return this[ i ];
							case SmartItemState.Selectable:
								if( this[ i ].CanBeSelected )
									return this[ i ];
								break;
							case SmartItemState.Visible:
								if( this[ i ].IsVisible )
									return this[ i ];
								break;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Backward counterpart of GetNextItem, scanning from the index before the given item down
		/// to zero.
		/// </summary>
		public SmartItem GetPreviousItem( SmartItem item, SmartItemState state )
		{
			if( item.ContainingCollection != this )
				throw ( new ArgumentException( item.ToString() + " is not a member of this collection." ) );

			if( item != null )
			{
				for( int i = item.Index - 1 ; i >= 0 ; i-- )
				{
					if( m_items[ i ] != null )
					{
						switch( state )
						{
							case SmartItemState.Any:
								return this[ i ];
							case SmartItemState.Selectable:
								if( this[ i ].CanBeSelected )
									return this[ i ];
								break;
							case SmartItemState.Visible:
								if( this[ i ].IsVisible )
									return this[ i ];
								break;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Recomputes whether any item has a shortcut, directly or in its children, and pushes a
		/// change up the parent chain.
		/// </summary>
		public void UpdateHasShortcuts()
		{
			bool has = false;
			foreach( SmartItem item in this )
			{
				if( item.Items.HasShortcuts || ( ( item is IShortcut ) && ( ( ( IShortcut )item ).Shortcut != System.Windows.Forms.Shortcut.None ) ) )
				{
					has = true;
					break;
				}
			}

			if( has != m_hasShortcuts )
			{
				m_hasShortcuts = has;

				if( m_parentSmartItem != null )
				{
					// A new true value is written straight into every ancestor collection, since
					// any one source is enough; a new false value only asks the parent to
					// recompute, because siblings may still hold shortcuts.
					if( has )
					{
						for( SmartItemCollection currCollection = m_parentSmartItem.ContainingCollection ; currCollection != null ; currCollection = ( ( currCollection.ParentItem == null ) ? null : currCollection.ParentItem.ContainingCollection ) )
							currCollection.m_hasShortcuts = has;
					}
					else if( m_parentSmartItem.ContainingCollection != null )
						m_parentSmartItem.ContainingCollection.UpdateHasShortcuts();
				}
			}
		}

		/// <summary>
		/// Sorts the full range; DoSort returns at once when the collection is empty, so the range
		/// 0 to -1 is never partitioned.
		/// </summary>
		public void Sort()
		{
			DoSort( 0, Count - 1 );
		}

		#region Common for SmartMenu, SmartBar, SmartPane

		/// <summary>
		/// A first-level regular collection repaints the whole control, an internal one only its
		/// bounds, and a nested collection its bounds shifted into control coordinates by
		/// ParentOffset.
		/// </summary>
		public void Refresh()
		{
			SmartControl currentSmartControl = this.SmartControl;

			if( currentSmartControl != null )
			{
				if( this.IsFirstLevelCollection == true )
				{
					if( m_isInternalCollection )
					{
						currentSmartControl.Invalidate( m_bounds );
					}
					else
					{
						currentSmartControl.Invalidate();
					}
				}
				else
				{
					currentSmartControl.InvalidateRectangle( m_bounds, this.ParentOffset );
				}
			}
		}

		/// <summary>
		/// With children, margins are recomputed and every item is refreshed recursively (through
		/// its own control when it has one), resized and invalidated, then the layout runs once,
		/// all under a suspended update.
		/// </summary>
		public void Refresh( bool refreshChildren )
		{
			if( refreshChildren == true )
			{
				this.VerifyMargins();
				SmartControl currentSmartControl = this.SmartControl;
				if( currentSmartControl != null )
					currentSmartControl.SuspendUpdate();
				foreach( SmartItem item in m_items )
				{
					if( item != null )
					{
						if( item.SubSmartControl != null )
							item.SubSmartControl.Invalidate( true );
						else
							item.Items.Refresh( true );

						item.CalculateIdealSize();
						item.Invalidate();
					}
				}
				if( m_smartLayout != null )
					m_smartLayout.InvokeLayout();
				if( currentSmartControl != null )
					currentSmartControl.ResumeUpdate();
			}
			else
			{
				this.Refresh();
			}
		}

		#endregion //Common for SmartMenu, SmartBar, SmartPane

		#region internal

		internal bool IsInternal
		{
			get
			{
				return m_isInternalCollection;
			}
		}

		/// <summary>
		/// Both accessibility objects are created on first access and reused afterwards.
		/// </summary>
		internal AccessibleObject VerticalScrollBarAccessibilityObject
		{
			get
			{
				if( m_verticalScrollBarAccessibilityObject == null )
					m_verticalScrollBarAccessibilityObject = new VerticalScrollBarAccessibleObject( this );
				return m_verticalScrollBarAccessibilityObject;
			}
		}

		internal AccessibleObject HorizontalScrollBarAccessibilityObject
		{
			get
			{
				if( m_horizontalScrollBarAccessibilityObject == null )
					m_horizontalScrollBarAccessibilityObject = new HorizontalScrollBarAccessibleObject( this );

				return m_horizontalScrollBarAccessibilityObject;
			}
		}

		internal SmartItemCollection HorizontalScrollBarItems
		{
			get
			{
				return m_horizontalScrollBarSmartItems;
			}
		}

		internal SmartItemCollection VerticalScrollBarItems
		{
			get
			{
				return m_verticalScrollBarSmartItems;
			}
		}

		/// <summary>
		/// Converts item-space coordinates into control coordinates by adding the scroll offset
		/// subtracted, the parent's absolute offset for nested collections, and the bounds origin
		/// plus margins; for example bounds at (10,20), margins left 2 and top 3 and scroll (0,40)
		/// give (12,-17).
		/// </summary>
		internal Point AbsoluteOffset
		{
			get
			{
				Point absoluteOffsetInPoint = new Point( -( this.OffsetScrollBars.X ), -( this.OffsetScrollBars.Y ) );

				if( !this.IsFirstLevelCollection )
				{
					if( ( m_parentSmartItem != null ) && ( m_parentSmartItem.ContainingCollection != null ) )
					{
						Point offsetPoint = m_parentSmartItem.ContainingCollection.AbsoluteOffset;
						absoluteOffsetInPoint.Offset( offsetPoint.X, offsetPoint.Y );
					}
				}

				Margins margins = this.Margins;
				absoluteOffsetInPoint.Offset( m_bounds.Left + margins.Left, m_bounds.Top + margins.Top );

				return absoluteOffsetInPoint;
			}
		}

		/// <summary>
		/// Maps an internal collection to the regular collection it serves: the parent item's
		/// Items, or the control's Items when there is no parent; a non-internal collection returns
		/// null.
		/// </summary>
		internal SmartItemCollection AssociatedCollection
		{
			get
			{
				if( m_isInternalCollection == true )
				{
					if( m_parentSmartItem != null )
						return m_parentSmartItem.Items;

					return this.SmartControl.Items;
				}
				return null;
			}
		}

		internal Margins BorderMargins
		{
			get
			{
				return m_borderMargins;
			}
			set
			{
				if( !m_borderMargins.Equals( value ) )
				{
					m_borderMargins = value;
					m_shouldRecalculateMargins = true;
					VerifyMargins();
					Refresh();
				}
			}
		}

		internal bool VerticalScrollBarShown
		{
			get
			{
				return m_showVerticalScrollBar;
			}
		}

		internal bool HorizontalScrollBarShown
		{
			get
			{
				return m_showHorizontalScrollBar;
			}
		}

		#endregion //internal

		#region Common for SmartMenu and SmartPane

		/// <summary>
		/// Changing the bounds repaints the old area, derives the drawing bounds by subtracting the
		/// margins, refreshes children and layout, repaints the new area and re-clamps the scroll
		/// offset.
		/// </summary>
		internal Rectangle Bounds
		{
			get
			{
				return m_bounds;
			}
			set
			{
				if( m_bounds != value )
				{
					SmartControl currentSmartControl = this.SmartControl;

					if( currentSmartControl != null )
						currentSmartControl.InvalidateRectangle( m_bounds, this.ParentOffset );

					m_bounds = value;
					Margins margins = this.Margins;
					// Width and height are clamped at zero; for example bounds (0,0,100,50) with
					// margins of 5 on each side give drawing bounds (5,5,90,40), and a
					// 6-pixel-wide bound gives width 0.
					this.SmartItemsDrawingBounds = new Rectangle( m_bounds.Left + margins.Left, m_bounds.Top + margins.Top,
						Math.Max( m_bounds.Size.Width - margins.Left - margins.Right, 0 ), Math.Max( m_bounds.Size.Height - margins.Top - margins.Bottom, 0 ) );
					Refresh( true );
					if( m_smartLayout != null )
						m_smartLayout.Refresh();

					if( currentSmartControl != null )
						currentSmartControl.InvalidateRectangle( m_bounds, this.ParentOffset );

					// Reassigning the offset runs it through the setter's clamp again, since the
					// new size can change how far the content may scroll.
					this.OffsetScrollBars = this.OffsetScrollBars;
					this.UpdateScrollBars();
				}
			}
		}

		/// <summary>
		/// A new drawing rectangle resizes the layout to its size; an unchanged value does nothing.
		/// </summary>
		internal Rectangle SmartItemsDrawingBounds
		{
			get
			{
				return m_smartItemsDrawingBounds;
			}
			set
			{
				if( m_smartItemsDrawingBounds != value )
				{
					m_smartItemsDrawingBounds = value;

					if( m_smartLayout != null )
						m_smartLayout.Resize( m_smartItemsDrawingBounds.Size );
				}
			}
		}

		internal bool InSetDroppedDownItem
		{
			get
			{
				return m_insideDroppedDownItem;
			}
		}

		internal bool IsRootCollection
		{
			get
			{
				return m_isRootCollection;
			}
		}

		/// <summary>
		/// An internal collection reports its parent item's regular collection's value instead of
		/// its own field.
		/// </summary>
		internal bool IsFirstLevelCollection
		{
			get
			{
				if( ( m_isInternalCollection == true ) && ( m_parentSmartItem != null ) )
					return m_parentSmartItem.Items.IsFirstLevelCollection;

				return m_isFirstLevelCollection;
			}
		}

		internal bool MustLayout
		{
			set
			{
				m_mustLayout = value;
			}
		}

		/// <summary>
		/// Propagates design mode to every non-placeholder child, through the child's own control
		/// when it has one, then adds or removes the placeholder "click here" item of this
		/// collection and re-lays it out.
		/// </summary>
		internal bool SmartDesignMode
		{
			set
			{
				m_smartDesignMode = value;

				foreach( SmartItem item in m_items )
				{
					if( ( item != null ) && ( !item.ClickHereItem ) )
					{
						if( item.SubSmartControl != null )
						{
							item.SubSmartControl.SetSmartDesignMode( value );
						}
						else
						{
							item.Items.SmartDesignMode = value;
						}
					}
				}
				
				if( m_smartDesignMode == true )
				{
					// A placeholder is only added to a collection with a layout, and for a nested
					// collection only when its parent item or one of its children is selected in
					// the designer.
					bool hasBeenSelected = ( m_smartLayout != null );
					if( hasBeenSelected && m_parentSmartItem != null )
					{
						if( m_parentSmartItem.DesignTimeSelected )
						{
							hasBeenSelected = m_parentSmartItem.DesignTimeSelected;
						}
						else
						{
							hasBeenSelected = false;
							foreach( SmartItem child in this )
							{
								if( child.DesignTimeSelected )
								{
									hasBeenSelected = true;
									break;
								}
							}
						}
					}

					if( hasBeenSelected )
					{
						bool hasClickHere = false;
						for( int i = 0 ; i < m_items.Count ; i++ )
						{
							if( ( m_items[ i ] != null ) && ( ( ( SmartItem )m_items[ i ] ).ClickHereItem ) )
								hasClickHere = true;
						}
						// At most one placeholder is added; the view then scrolls so that the last
						// item, the new placeholder, is at the top.
						if( !hasClickHere )
						{
							AddClickHereItem();
							if( Count > 0 )
								this.FirstVisibleItem = this[ Count - 1 ];
						}
					}
				}
				else
				{
					SmartControl currentSmartControl = this.SmartControl;
					if( ( currentSmartControl != null ) && ( currentSmartControl.DropDownForm != null ) && ( currentSmartControl.DesignModeInternal ) && ( this.DroppedDownItem != null ) )
					{
						currentSmartControl.CloseDropDown();
					}
					// Leaving design mode removes the placeholder, which Insert always appends, so
					// only the last item is checked, and scrolls back to the first item.
					if( ( Count > 0 ) && ( this[ Count - 1 ].ClickHereItem ) )
						RemoveAt( Count - 1 );
					
					if(Count>0)
						this.FirstVisibleItem = this[0];
				}

				if(this.m_smartLayout != null)
					m_smartLayout.InvokeLayout();
			}
		}

		internal SmartControl ImmediateSmartControl
		{
			get
			{
				return m_smartControl;
			}
		}

		/// <summary>
		/// A collection without its own control uses the control of its parent item; setting a
		/// control also passes it to both scroll bar collections.
		/// </summary>
		internal SmartControl SmartControl
		{
			get
			{
				if( ( m_smartControl == null ) && ( m_parentSmartItem != null ) )
				{
					return ( m_parentSmartItem.ParentSmartControl );
				}

				return m_smartControl;
			}
			set
			{
				m_smartControl = value;

				if( m_verticalScrollBarSmartItems != null )
					m_verticalScrollBarSmartItems.SmartControl = value;

				if( m_horizontalScrollBarSmartItems != null )
					m_horizontalScrollBarSmartItems.SmartControl = value;
			}
		}

		internal ArrayList InternalSmartItems
		{
			get
			{
				return m_internalItems;
			}
		}

		/// <summary>
		/// Clamps the requested offset to the range 0 through the needed size minus the available
		/// size; for example content 500 high in 200 available pixels limits Y to 300, so 350
		/// becomes 300 and -5 becomes 0.
		/// </summary>
		internal Point OffsetScrollBars
		{
			get
			{
				return m_offsetScrollBars;
			}
			set
			{
				Point newOffset = value;

				if( newOffset.X < 0 )
					newOffset.X = 0;
				if( newOffset.Y < 0 )
					newOffset.Y = 0;

				int limitSizeWidth = 0;
				int limitSizeHeight = 0;

				if( m_smartLayout != null )
				{
					limitSizeWidth = Math.Max( m_smartLayout.SizeNeededForDrawingSmartItems.Width - this.SizeAvailableForDrawingItems.Width, 0 );
					limitSizeHeight = Math.Max( m_smartLayout.SizeNeededForDrawingSmartItems.Height - this.SizeAvailableForDrawingItems.Height, 0 );
				}

				if( newOffset.X > limitSizeWidth )
					newOffset.X = limitSizeWidth;
				if( newOffset.Y > limitSizeHeight )
					newOffset.Y = limitSizeHeight;

				if( !m_offsetScrollBars.Equals( newOffset ) )
				{
					SmartControl currentSmartControl = this.SmartControl;

					// The new offset is only stored when a control is attached; it then updates
					// the scroll bars, repaints, re-evaluates the mouse position and raises
					// ScrollChange through the whole child tree.
					if( currentSmartControl != null )
					{
						m_offsetScrollBars = newOffset;
						this.UpdateScrollBars();
						this.Refresh();
						currentSmartControl.DoMouseMove();
						this.InvokeScrollChange( true );
					}
				}
			}
		}

		/// <summary>
		/// Walks up through parent items to the top-level control; only a collection without a
		/// parent item returns its own control.
		/// </summary>
		internal SmartControl RootSmartControl
		{
			get
			{
				if( m_parentSmartItem != null )
					return ( m_parentSmartItem.RootSmartControl );

				return m_smartControl;
			}
		}

		/// <summary>
		/// The bounds minus the combined margins, clamped at zero in each dimension;
		/// OffsetScrollBars uses it to compute how far content may scroll.
		/// </summary>
		internal Size SizeAvailableForDrawingItems
		{
			get
			{
				Margins margins = this.Margins;
				return new Size( Math.Max( 0, m_bounds.Width - margins.Left - margins.Right ), Math.Max( 0, m_bounds.Height - margins.Top - margins.Bottom ) );
			}
		}

		internal event EventHandler ScrollChange
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				m_scrollChange = ( EventHandler )System.Delegate.Combine( m_scrollChange, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				m_scrollChange = ( EventHandler )System.Delegate.Remove( m_scrollChange, value );
			}
		}

		internal void SetLayout( SmartLayout layout )
		{
			if( layout == null )
				throw( new ArgumentNullException( "Layout" ) );

			m_smartLayout = layout;
			m_smartLayout.SetSmartItems( this );
		}

		/// <summary>
		/// Runs a pending layout once, then passes the call to both scroll bar collections and to
		/// every item's child collection.
		/// </summary>
		internal void UnlockUpdate()
		{
			if( m_mustLayout )
			{
				m_mustLayout = false;
				if( m_smartLayout != null )
					m_smartLayout.InvokeLayout();
			}
			if( m_verticalScrollBarSmartItems != null )
				m_verticalScrollBarSmartItems.UnlockUpdate();

			if( m_horizontalScrollBarSmartItems != null )
				m_horizontalScrollBarSmartItems.UnlockUpdate();

			for( int i = 0 ; i < m_items.Count ; i++ )
				( ( SmartItem )m_items[ i ] ).Items.UnlockUpdate();
		}

		#endregion //Common for SmartMenu and SmartPane

		#region --Private--

		void DoInitialize()
		{
		}

		/// <summary>
		/// Uses the custom comparer when one is set, otherwise a culture-aware, case-sensitive
		/// comparison of item Text.
		/// </summary>
		int CompareItems( SmartItem item1, SmartItem item2 )
		{
			if( m_comparer != null )
				return m_comparer.Compare( item1, item2 );
			else
				return string.Compare( item1.Text, item2.Text, false, CultureInfo.CurrentCulture );
		}

		internal void AddKey( string key, SmartItem item )
		{
			m_hashtable.Add( key, item );
		}

		internal void RemoveKey( string key )
		{
			m_hashtable.Remove( key );
		}

		/// <summary>
		/// Sets the placeholder flag before adding so Insert appends the new default item unsorted
		/// and gives it the placeholder text.
		/// </summary>
		internal void AddClickHereItem()
		{
			m_nextItemIsClickHere = true;
			SmartItem clickHereItem = CreateDefaultItem();
			Add( clickHereItem );
		}

		/// <summary>
		/// A negative scroll-lines setting scrolls one full page per 120-unit notch; otherwise it
		/// scrolls lines of the first visible item's ideal height, or 10 pixels without one.
		/// Vertical scrolling is preferred whenever a vertical scroll bar collection exists.
		/// </summary>
		internal void DoMouseWheel( int delta )
		{
			int scrollLines = SystemInformation.MouseWheelScrollLines;

			if( scrollLines < 0 )
			{
				if( m_verticalScrollBarSmartItems != null )
				{
					DoVerticalScroll( -delta / 120 * this.SizeAvailableForDrawingItems.Height );
					return;
				}

				if( m_horizontalScrollBarSmartItems != null )
				{
					DoHorizontalScroll( -delta / 120 * this.SizeAvailableForDrawingItems.Width );
					return;
				}
			}
			else
			{
				int lineHeight = 10;
				if( this.FirstVisibleItem != null )
					lineHeight = this.FirstVisibleItem.IdealSize.Height;

				// Integer division happens first, so one notch up (delta 120) with 16-pixel lines
				// and 3 lines per notch gives -1*16*3 = -48, while a delta below 120 in magnitude
				// gives 0.
				int offset = -delta / 120 * lineHeight * SystemInformation.MouseWheelScrollLines;

				if( m_verticalScrollBarSmartItems != null )
				{
					DoVerticalScroll( offset );
					return;
				}

				if( m_horizontalScrollBarSmartItems != null )
					DoHorizontalScroll( offset );
			}
		}

		internal void DoVerticalScroll( int verticalOffset )
		{
			int offset = 0;

			// An offset of int.MaxValue in either sign means one page: the available height minus
			// 10 pixels, at least 10; for example 200 pixels available gives 190.
			if( Math.Abs( verticalOffset ) == int.MaxValue )
				offset = Math.Sign( verticalOffset ) * Math.Max( 10, this.SizeAvailableForDrawingItems.Height - 10 );
			else
				offset = verticalOffset;

			this.OffsetScrollBars = new Point( this.OffsetScrollBars.X, this.OffsetScrollBars.Y + offset );
		}

		internal void DoHorizontalScroll( int horizontalOffset )
		{
			int offset = 0;

			// Same page rule as DoVerticalScroll, measured on the available width.
			if( Math.Abs( horizontalOffset ) == int.MaxValue )
				offset = Math.Sign( horizontalOffset ) * Math.Max( 10, this.SizeAvailableForDrawingItems.Width - 10 );
			else
				offset = horizontalOffset;

			this.OffsetScrollBars = new Point( this.OffsetScrollBars.X + offset, this.OffsetScrollBars.Y );
		}

		/// <summary>
		/// Wraps the quicksort in a suspended update so the layout runs triggered by each swap are
		/// not painted one by one.
		/// </summary>
		internal void DoSort( int first, int last )
		{
			if( m_items.Count > 0 )
			{
				SmartControl currentSmartControl = this.SmartControl;
				if( currentSmartControl != null )
					currentSmartControl.SuspendUpdate();
				QuickSort( first, last );
				if( currentSmartControl != null )
					currentSmartControl.ResumeUpdate();
			}
		}

		/// <summary>
		/// Creates the item type named by the parent item, falling back to the control's type,
		/// through its parameterless constructor; a type that is missing or does not produce a
		/// SmartItem raises SmartUIException.
		/// </summary>
		internal SmartItem CreateDefaultItem()
		{
			Type defaultType = null;

			if( m_parentSmartItem != null )
				defaultType = m_parentSmartItem.DefaultSmartItemType;

			if( defaultType == null )
			{
				SmartControl currentSmartControl = this.SmartControl;
				if( currentSmartControl != null )
					defaultType = currentSmartControl.DefaultSmartItemType;
			}

			if( defaultType != null )
			{
				object newItem = Activator.CreateInstance( defaultType, BindingFlags.Default, null, null, CultureInfo.InvariantCulture );
				if( newItem is SmartItem )
					return ( SmartItem )newItem;
			}

			throw( new SmartUIException( "A valid default SmartItem must be defined (there must be at least one type returned by the PreferredSmartItemTypes method)." ) );
		}

		internal void OnItemMouseHover( SmartItemEventArgs e )
		{
			e.Item.InvokeMouseHover();
		}

		/// <summary>
		/// Raises ScrollChange here and, when recursing, on every child collection, because
		/// scrolling this collection moves the absolute position of nested items too.
		/// </summary>
		internal void InvokeScrollChange( bool recurse )
		{
			OnScrollChange( EventArgs.Empty );

			if( recurse )
			{
				foreach( SmartItem item in m_items )
				{
					SmartItemCollection childItems = item.Items;
					if( ( childItems != null ) && ( childItems != this ) )
						childItems.InvokeScrollChange( recurse );
				}
			}
		}

		internal void OnScrollChange( EventArgs e )
		{
			if( m_scrollChange != null )
				m_scrollChange( this, e );
		}

		internal bool Contains( string key )
		{
			SmartItem item = this[ key ];
			return ( item != null );
		}

		/// <summary>
		/// Moves an item and renumbers only the affected range; for example moving index 4 to 1
		/// renumbers items 1 through 4. A target outside the list is ignored.
		/// </summary>
		internal void ChangeItemIndex( int previousIndex, int newIndex )
		{
			if( ( newIndex >= 0 ) && ( newIndex < m_items.Count ) )
			{
				SmartItem item = this[ previousIndex ];
				if( item != null )
				{
					while( m_inDraw )
					{
					}
					m_items.RemoveAt( previousIndex );
					while( m_inDraw )
					{
					}
					m_items.Insert( newIndex, item );

					int start = Math.Min( previousIndex, newIndex );
					int end = Math.Max( previousIndex, newIndex );

					while( m_inDraw )
					{
					}
					for( int i = start ; i <= end ; i++ )
						this[ i ].SetIndex( i );

					if( m_smartLayout != null )
						m_smartLayout.InvokeLayout();
				}
			}
		}

		/// <summary>
		/// The point arrives relative to the bounds origin; after removing the margins it is tested
		/// against the visible area, then shifted by the scroll offset into item space. Scroll bar
		/// parts are hit-tested even outside that area, and items only inside it.
		/// </summary>
		internal SmartItem GetSmartItemAtPoint( Point point )
		{
			Size availableSize = this.SizeAvailableForDrawingItems;
			Margins margins = this.Margins;
			point.Offset( -margins.Left, -margins.Top );

			bool outside = ( point.X < 0 ) || ( point.Y < 0 ) || ( point.X >= availableSize.Width ) || ( point.Y >= availableSize.Height );

			point.Offset( this.OffsetScrollBars.X, this.OffsetScrollBars.Y );

			if( !m_verticalScrollBarBounds.IsEmpty && ( m_verticalScrollBarSmartItems != null ) && ( m_verticalScrollBarSmartItems.Layout != null ) )
			{
				SmartItem verticalSmartItem = m_verticalScrollBarSmartItems.Layout.GetSmartItemAtPoint( new Point( point.X - m_verticalScrollBarBounds.X, point.Y - m_verticalScrollBarBounds.Y ) );
				if( verticalSmartItem != null )
					return verticalSmartItem;
			}

			if( !m_horizontalScrollBarBounds.IsEmpty && ( m_horizontalScrollBarSmartItems != null ) && ( m_horizontalScrollBarSmartItems.Layout != null ) )
			{
				SmartItem horizontalSmartItem = m_horizontalScrollBarSmartItems.Layout.GetSmartItemAtPoint( new Point( point.X - m_horizontalScrollBarBounds.X, point.Y - m_horizontalScrollBarBounds.Y ) );
				if( horizontalSmartItem != null )
					return horizontalSmartItem;
			}

			if( !outside && ( m_smartLayout != null ) )
				return m_smartLayout.GetSmartItemAtPoint( point );

			return null;
		}

		/// <summary>
		/// Exchanges the two list slots and their stored indexes, then re-runs the layout since
		/// positions change.
		/// </summary>
		void SwapItems( SmartItem item1, SmartItem item2 )
		{
			int item1Index = item1.Index;
			int item2Index = item2.Index;

			while( m_inDraw )
			{
			}
			m_items[ item2Index ] = item1;
			item1.SetIndex( item2Index );

			m_items[ item1Index ] = item2;
			item2.SetIndex( item1Index );

			if( m_smartLayout != null )
				m_smartLayout.InvokeLayout();
		}

		/// <summary>
		/// Partitions around the middle item in the classic two-pointer scheme and recurses on both
		/// sides; pairs that compare equal are not swapped, which avoids needless layout runs.
		/// </summary>
		void QuickSort( int first, int last )
		{
			int left = first;
			int right = last;
			SmartItem pivot = this[ ( first + last ) / 2 ];

			do
			{
				while( ( left < last ) && ( CompareItems( this[ left ], pivot ) < 0 ) )
					left++;

				while( ( right > first ) && ( CompareItems( pivot, this[ right ] ) < 0 ) )
					right--;

				if( left <= right )
				{
					if( ( left != right ) && ( CompareItems( this[ left ], this[ right ] ) != 0 ) )
						SwapItems( this[ left ], this[ right ] );
					left++;
					right--;
				}

			} while( left <= right );

			if( first < right )
				QuickSort( first, right );

			if( left < last )
				QuickSort( left, last );
		}

		/// <summary>
		/// Central insertion path used by Add and both Insert methods; position is passed by
		/// reference so callers learn the final index after sorting or clamping. Null items and
		/// duplicate non-empty keys are rejected first.
		/// </summary>
		void Insert( ref int position, SmartItem item, bool checkPosition )
		{
			if( item == null )
				throw( new ArgumentNullException( "item" ) );

			if( item.Key.Length > 0 && this.Contains( item.Key ) )
				throw( new ArgumentException( "A SmartItem with Key '" + item.Key + "' already exists in the collection.", "Key" ) );

			// Internal items are only placed in the internal list of a regular collection; the
			// list is first padded with nulls to the length of m_items so indexes line up.
			if( ( m_isInternalCollection == false ) && ( item.IsInternal == true ) )
			{
				while( m_internalItems.Count < m_items.Count )
				{
					m_internalItems.Add( null );
				}

				item.SetItemsCollection( this );

				if( position >= m_internalItems.Count )
				{
					item.SetIndex( m_internalItems.Count );
					m_internalItems.Add( item );
				}
				else
				{
					if( position < 0 )
						position = 0;

					for( int i = position ; i < m_internalItems.Count ; i++ )
					{
						SmartItem shift = m_internalItems[ i ] as SmartItem;
						if( shift != null )
							shift.SetIndex( i + 1 );
					}

					item.SetIndex( position );
					m_internalItems.Insert( position, item );
				}

				// Calculates the ideal size AFTER the menu item has been actually added to the MenuItemsArray
				// in order to give him access to its index and location if required.
				item.CalculateIdealSize();

				item.InvokeAddedToCollection();
			}
			else
			{
				// Finds the sorted slot when sorting is requested, unless a placeholder is being
				// added. For items "b","d","f", inserting "e" narrows to imin 1, imax 2 and, since
				// "d" is lower, lands at 2; inserting "a" narrows to imin 0 and lands at 0.
				if( checkPosition && m_items.Count > 0 && !m_nextItemIsClickHere )
				{
					// An item greater than the last one goes straight to the end without a search.
					if( CompareItems( item, this[ this.Count - 1 ] ) > 0 )
						position = m_items.Count;
					else
					{
						int imin = 0;
						int imax = m_items.Count - 1;
						while( imax - imin > 1 )
						{
							int imid = ( imin + imax ) / 2;
							if( CompareItems( this[ imid ], item ) < 0 )
								imin = imid;
							else if( CompareItems( this[ imid ], item ) == 0 )
							{
								// An equal item is placed at the matching index, in front of the
								// equal item already there.
								position = imid;
								break;
							}
							else
								imax = imid;
						}

						if( imax - imin <= 1 )
						{
							if( CompareItems( this[ imin ], item ) >= 0 )
								position = imin;
							else
								position = imin + 1;
						}
					}
				}

				item.SetItemsCollection( this );

				if( m_nextItemIsClickHere )
				{
					item.ClickHereItem = true;
					// The placeholder shows the item's runtime type name, for example "[New
					// MenuItem]" for a type named MenuItem.
					item.Text = "[New " + item.GetType().Name + "]";
					m_nextItemIsClickHere = false;
				}

				if( position >= m_items.Count )
				{
					item.SetIndex( m_items.Count );
					while( m_inDraw )
					{
					}
					m_items.Add( item );
				}
				else
				{
					// A negative position is treated as 0, and later items are renumbered up by
					// one before the new item takes the slot.
					if( position < 0 )
						position = 0;

					for( int i = position ; i < m_items.Count ; i++ )
					{
						this[ i ].SetIndex( i + 1 );
					}

					item.SetIndex( position );
					while( m_inDraw )
					{
					}
					m_items.Insert( position, item );
				}

				// To keep both array synchronised
				if( m_internalItems.Count > 0 )
				{
					for( int i = position ; i < m_internalItems.Count ; i++ )
					{
						if( m_internalItems[ i ] != null )
							( ( SmartItem )m_internalItems[ i ] ).SetIndex( i + 1 );
					}
					m_internalItems.Insert( position, null );
				}

				// Calculates the ideal size AFTER the menu item has been actually added to the MenuItemsArray
				// in order to give him access to its index and location if required.
				item.CalculateIdealSize();

				if( item.Key.Length > 0 )
				{
					AddKey( item.Key, item );
				}

				if( m_smartLayout != null )
					m_smartLayout.AddSmartItem( item );

				SmartControl currentSmartControl = this.SmartControl;

				// Item-added notifications go to the control only for regular collections.
				if( ( currentSmartControl != null ) && ( m_isInternalCollection == false ) )
					currentSmartControl.InvokeItemAdded( item );

				item.InvokeAddedToCollection();
			}

			// Adding an item that has a shortcut, or whose children have one, sets the flag and
			// asks the parent's collection to recompute so ancestors learn about it.
			if( item.Items.HasShortcuts || ( !m_hasShortcuts && ( item is IShortcut ) && ( ( ( IShortcut )item ).Shortcut != System.Windows.Forms.Shortcut.None ) ) )
			{
				m_hasShortcuts = true;
				if( m_parentSmartItem != null && m_parentSmartItem.ContainingCollection != null )
					m_parentSmartItem.ContainingCollection.UpdateHasShortcuts();
			}
		}

		/// <summary>
		/// Paints one list in two passes: first every visible, non-empty item that meets the clip
		/// rectangle, translated to its own origin, then the inline child collections of those
		/// items, so children are drawn above their parents.
		/// </summary>
		private void DrawSmartItems( DrawSmartItemsEventArgs e, ArrayList items )
		{
			m_inDraw = true;
			int itemsCount = items.Count;
			SmartItem currentSmartItem = null;
			Point point = this.AbsoluteOffset;

			for( int i = 0 ; i < itemsCount ; i++ )
			{
				currentSmartItem = ( SmartItem )items[ i ];

				if( currentSmartItem != null && currentSmartItem.IsVisible )
				{
					Rectangle itemBounds = currentSmartItem.Bounds;
					itemBounds.Offset( point );

					if( ( itemBounds.Width > 0 ) && ( itemBounds.Height > 0 ) && ( itemBounds.IntersectsWith( e.ClipRectangle ) ) )
					{
						e.Graphics.TranslateTransform( itemBounds.Left, itemBounds.Top );

						SmartItemPaintEventArgs itemPaintEvents = new SmartItemPaintEventArgs( e.Graphics, currentSmartItem );
						// Each item gets its own paint arguments carrying the opacity, the
						// collection font when set, focus cues for the selected item, and keyboard
						// cues in design mode or when requested.
						itemPaintEvents.SmartPaint.Opacity = e.SmartPaint.Opacity;

						if( m_font != null )
							itemPaintEvents.SmartPaint.Font = m_font;

						if( currentSmartItem.Selected == true && e.SmartPaint.ShowFocusCues )
							itemPaintEvents.SmartPaint.SetShowFocusCues();

						if( m_smartDesignMode == true || e.ShowKeyboardCues == true )
							itemPaintEvents.SmartPaint.SetShowKeyboardCues();

						// In design mode the clip region is saved before the item paints and
						// restored after, and the translation the item applied is undone, so
						// adornments are drawn at the item's origin with the original clip.
						if( m_smartDesignMode == true )
						{
							// Does not work with adornments so better fix it here
							Region temp = e.Graphics.Clip;
							currentSmartItem.DoPaint( itemPaintEvents );
							e.Graphics.TranslateTransform( -itemPaintEvents.SmartPaint.OffsetTransform.X, -itemPaintEvents.SmartPaint.OffsetTransform.Y );
							e.Graphics.Clip = temp;

							itemPaintEvents.SmartPaint.Bounds = new Rectangle( Point.Empty, currentSmartItem.Bounds.Size );
							currentSmartItem.InvokeDrawAdornments( itemPaintEvents );
						}
						else
						{
							currentSmartItem.DoPaint( itemPaintEvents );
						}

						e.Graphics.ResetTransform();
					}
				}
			}

			for( int i = 0 ; i < itemsCount ; i++ )
			{
				currentSmartItem = ( SmartItem )items[ i ];

				// Only children laid out inline are painted here; items with a drop-down form type
				// show their children in a separate form.
				if( currentSmartItem != null && currentSmartItem.IsVisible && currentSmartItem.Items.Bounds.IsEmpty == false && currentSmartItem.DropDownFormType == null )
				{
					{
						if( !currentSmartItem.Items.Bounds.IsEmpty )
						{

							Rectangle subItemsBounds = new Rectangle( currentSmartItem.Items.Bounds.Left + point.X,
								currentSmartItem.Items.Bounds.Top + point.Y,
								currentSmartItem.Items.Bounds.Width,
								currentSmartItem.Items.Bounds.Height );

							if( subItemsBounds.IntersectsWith( e.ClipRectangle ) == true )
								currentSmartItem.Items.DrawSmartItems( e );
						}
					}
				}
			}
			m_inDraw = false;
		}

		private void Borders_NeedRefresh( object sender, EventArgs e )
		{
			if( m_smartBorders != null )
				Refresh();
		}

		#endregion //--Private--

		#region --Common for SmartMenu, SmartBar, SmartPane--

		#region Margins

		internal Point ParentOffset
		{
			get
			{
				// Nested collections are positioned inside their parent's item space, so their
				// coordinates must be shifted by the parent's absolute offset; first-level
				// collections need no shift.
				if( !IsFirstLevelCollection && m_parentSmartItem != null && m_parentSmartItem.ContainingCollection != null )
					return m_parentSmartItem.ContainingCollection.AbsoluteOffset;
				return Point.Empty;
			}
		}

		/// <summary>
		/// Recomputes the scroll bars first, since they add to the combined margins, then rebuilds
		/// the drawing rectangle from the current bounds.
		/// </summary>
		internal void VerifyMargins()
		{
			this.UpdateScrollBars();
			Margins margins = this.Margins;
			this.SmartItemsDrawingBounds = new Rectangle( m_bounds.Left + margins.Left, m_bounds.Top + margins.Top,
				Math.Max( m_bounds.Size.Width - margins.Left - margins.Right, 0 ), Math.Max( m_bounds.Size.Height - margins.Top - margins.Bottom, 0 ) );
		}

		#endregion Margins

		#region SmartItem Drawing and Searching

		/// <summary>
		/// Fills the four outer margin strips with the outer color, each clamped to the painted
		/// bounds, then fills the items area widened by the inner margins with the back color.
		/// </summary>
		internal void PaintItemsBackground( SmartPaintEventArgs e )
		{
			if( !m_outerMargins.IsEmpty && m_outerColor != Color.Empty && m_outerColor != Color.Transparent )
			{
				if( m_outerMargins.Top > 0 )
				{
					e.SmartPaint.FillRectangle( m_outerColor, new Rectangle( e.Bounds.Left + m_outerMargins.Left,
						e.Bounds.Top, e.Bounds.Width - m_outerMargins.Left - m_outerMargins.Right, Math.Min( m_outerMargins.Top, e.Bounds.Height ) ) );
				}
				if( m_outerMargins.Left > 0 )
				{
					e.SmartPaint.FillRectangle( m_outerColor, new Rectangle( e.Bounds.Left, e.Bounds.Top,
						Math.Min( m_outerMargins.Left, e.Bounds.Width ), e.Bounds.Height ) );
				}
				if( m_outerMargins.Right > 0 )
				{
					e.SmartPaint.FillRectangle( m_outerColor, new Rectangle( Math.Max( e.Bounds.Left + m_outerMargins.Left, e.Bounds.Right - m_outerMargins.Right ),
						e.Bounds.Top, Math.Min( m_outerMargins.Right, e.Bounds.Width - m_outerMargins.Left ), e.Bounds.Height ) );
				}
				if( m_outerMargins.Bottom > 0 )
				{
					e.SmartPaint.FillRectangle( m_outerColor, new Rectangle( e.Bounds.Left + m_outerMargins.Left,
						Math.Max( e.Bounds.Top + m_outerMargins.Top, e.Bounds.Bottom - m_outerMargins.Bottom ),
						e.Bounds.Width - m_outerMargins.Left - m_outerMargins.Right, Math.Min( e.Bounds.Height - m_outerMargins.Top, m_outerMargins.Bottom ) ) );
				}
			}

			Margins margins = this.Margins;
			// The combined margins include the inner ones, so subtracting the inner margins back
			// out widens the rectangle; for example a left margin total of 7 with an inner left
			// margin of 2 starts the fill 5 pixels in.
			Rectangle innerMarginsBounds = new Rectangle( e.Bounds.Left + margins.Left - m_innerMargins.Left,
				e.Bounds.Top + margins.Top - m_innerMargins.Top,
				e.Bounds.Width - margins.Left - margins.Right + m_innerMargins.Left + m_innerMargins.Right,
				e.Bounds.Height - margins.Top - margins.Bottom + m_innerMargins.Top + m_innerMargins.Bottom );

			if( m_backColor != Color.Empty )
				e.SmartPaint.FillRectangle( m_backColor, innerMarginsBounds );
		}

		/// <summary>
		/// Paints in layers: borders inside the outer margins, scroll bars, then the background,
		/// then the items clipped to the drawing bounds, followed by internal items in a second
		/// pass.
		/// </summary>
		internal void DrawSmartItems( DrawSmartItemsEventArgs e )
		{
			Point point = this.AbsoluteOffset;
			SmartControl currentSmartControl = this.SmartControl;

			if( currentSmartControl != null && m_smartBorders != null && !m_borderMargins.IsEmpty )
			{
				Rectangle bordersGraphicalBounds = new Rectangle( m_bounds.Left + m_outerMargins.Left,
					m_bounds.Top + m_outerMargins.Top,
					m_bounds.Width - m_outerMargins.Left - m_outerMargins.Right,
					m_bounds.Height - m_outerMargins.Top - m_outerMargins.Bottom );

				if( !m_isRootCollection )
				{
					bordersGraphicalBounds.Offset( ParentOffset );
				}

				// Borders are only drawn when the rectangle is at least as large as the outer
				// margins in each dimension.
				if( bordersGraphicalBounds.Width >= m_outerMargins.Left + m_outerMargins.Right && bordersGraphicalBounds.Height >= m_outerMargins.Top + m_outerMargins.Bottom )
				{
					SmartPaintEventArgs smartBorderPaintEvents = new SmartPaintEventArgs( e.Graphics, currentSmartControl );
					smartBorderPaintEvents.SetBounds( new Rectangle( Point.Empty, bordersGraphicalBounds.Size ) );
					smartBorderPaintEvents.SmartPaint.Opacity = currentSmartControl.Opacity;

					Region oldClip = e.Graphics.Clip;
					Point translatePoint = bordersGraphicalBounds.Location;

					e.Graphics.TranslateTransform( translatePoint.X, translatePoint.Y );
					if( this.IsFirstLevelCollection )
					{
						e.Graphics.SetClip( new Rectangle( Point.Empty, bordersGraphicalBounds.Size ) );
					}
					else
					{
						e.Graphics.SetClip( new Rectangle( Point.Empty, bordersGraphicalBounds.Size ), CombineMode.Intersect );
					}
					// Excluding the area inside the border margins leaves only the border ring
					// drawable, so the border cannot paint over the items area.
					e.Graphics.SetClip( new Rectangle( m_borderMargins.Left, m_borderMargins.Top, bordersGraphicalBounds.Width - m_borderMargins.Left - m_borderMargins.Right, bordersGraphicalBounds.Height - m_borderMargins.Top - m_borderMargins.Bottom ), CombineMode.Exclude );

					m_smartBorders.InvokeDraw( smartBorderPaintEvents );
					e.Graphics.TranslateTransform( -translatePoint.X, -translatePoint.Y );
					e.Graphics.Clip = oldClip;
				}
			}

			if( ( !m_verticalScrollBarBounds.IsEmpty ) || ( !m_horizontalScrollBarBounds.IsEmpty ) )
			{
				if( ( !m_verticalScrollBarBounds.IsEmpty ) && ( m_verticalScrollBarSmartItems != null ) )
				{
					m_verticalScrollBarSmartItems.DrawSmartItems( new DrawSmartItemsEventArgs( e.Graphics, e.ClipRectangle, currentSmartControl ) );

					foreach( SmartItem verticalSmartItem in m_verticalScrollBarSmartItems )
					{
						// Each visible scroll bar part is cut out of the clip after it is drawn so
						// later background and item painting cannot cover it.
						if( verticalSmartItem.Visible )
							e.Graphics.SetClip( new Rectangle( point.X + m_verticalScrollBarBounds.Left + verticalSmartItem.Bounds.Left, point.Y + m_verticalScrollBarBounds.Top + verticalSmartItem.Bounds.Top, verticalSmartItem.Bounds.Width, verticalSmartItem.Bounds.Height ), CombineMode.Exclude );
					}
				}

				if( ( !m_horizontalScrollBarBounds.IsEmpty ) && ( m_horizontalScrollBarSmartItems != null ) )
				{
					m_horizontalScrollBarSmartItems.DrawSmartItems( new DrawSmartItemsEventArgs( e.Graphics, e.ClipRectangle, currentSmartControl ) );

					foreach( SmartItem horizontalSmartItem in m_horizontalScrollBarSmartItems )
					{
						if( horizontalSmartItem.Visible )
							e.Graphics.SetClip( new Rectangle( point.X + m_horizontalScrollBarBounds.Left + horizontalSmartItem.Bounds.Left, point.Y + m_horizontalScrollBarBounds.Top + horizontalSmartItem.Bounds.Top, horizontalSmartItem.Bounds.Width, horizontalSmartItem.Bounds.Height ), CombineMode.Exclude );
					}
				}
			}

			if( currentSmartControl != null && m_isInternalCollection == false )
			{
				// The top-level collection paints its background through the control, clipped to
				// the control's item area widened by its inner margins; nested collections paint
				// through their parent item with bounds placed in control coordinates.
				if( m_isRootCollection || m_parentSmartItem == null )
				{
					Rectangle temp = currentSmartControl.Items.SmartItemsDrawingBounds;
					Margins innerMargins = currentSmartControl.Items.InnerMargins;

					e.Graphics.SetClip( new Rectangle( temp.Left - innerMargins.Left, temp.Top - innerMargins.Top, temp.Width + innerMargins.Left + innerMargins.Right, temp.Height + innerMargins.Top + innerMargins.Bottom ), CombineMode.Intersect );
					SmartPaintEventArgs paintEvents = new SmartPaintEventArgs( e.Graphics, currentSmartControl );
					paintEvents.SetBounds( new Rectangle( m_bounds.Left, m_bounds.Top, m_bounds.Width, m_bounds.Height ) );

					currentSmartControl.InvokePaintItemsBackground( paintEvents );
				}
				else
				{
					SmartPaintEventArgs paintEvents = new SmartPaintEventArgs( e.Graphics, m_parentSmartItem.ParentSmartControl );
					Margins margins = this.Margins;
					paintEvents.SetBounds( new Rectangle( this.AbsoluteOffset.X - margins.Left + this.OffsetScrollBars.X,
						this.AbsoluteOffset.Y - margins.Top + this.OffsetScrollBars.Y,
						m_bounds.Width, m_bounds.Height ) );

					m_parentSmartItem.InvokePaintItemsBackground( paintEvents );
				}
			}
			if( m_items.Count > 0 )
			{
				Rectangle drawingRectangleTemp = m_smartItemsDrawingBounds;

				drawingRectangleTemp.Offset( this.ParentOffset );

				if( drawingRectangleTemp.IntersectsWith( e.ClipRectangle ) == true )
				{
					Region oldClipRegion = e.Graphics.Clip;
					e.Graphics.SetClip( drawingRectangleTemp, CombineMode.Intersect );

					// Nested regular collections are additionally clipped to the root collection's
					// drawing bounds, so inline children never paint outside the control's item
					// area.
					if( this.IsFirstLevelCollection == false && m_isInternalCollection == false && currentSmartControl != null )
						e.Graphics.SetClip( currentSmartControl.Items.SmartItemsDrawingBounds, CombineMode.Intersect );

					DrawSmartItems( e, m_items );
					if( m_internalItems.Count > 0 )
						DrawSmartItems( e, m_internalItems );

					e.Graphics.Clip = oldClipRegion;
				}
			}
		}

		#endregion SmartItem Drawing and Searching

		// To handle shortcuts on an item OR in one of it's children
		internal bool OnShortcut( Shortcut shortcut )
		{
			// Returns false immediately when the flag says no item here or below has a shortcut;
			// otherwise searches depth-first and clicks the first enabled item whose shortcut
			// matches.
			if( !this.HasShortcuts )
				return false;

			foreach( SmartItem item in m_items )
			{
				if( item is IShortcut )
				{
					if( ( ( IShortcut )item ).Shortcut != Shortcut.None )
					{
						if( item.IsEnabled == true && ( ( IShortcut )item ).Shortcut == shortcut )
						{
							this.SmartControl.InvokeItemClick( item, ClickSource.Shortcut );
							return true;
						}
					}
				}

				//Children
				if( item.Items.OnShortcut( shortcut ) == true )
					return true;
			}
			return false;
		}

		#endregion //--Common for SmartMenu, SmartBar, SmartPane--
	}
}
