/*
 * Provides the arrow-button item of the custom scroll bars, and the base class for the track item.
 * It paints itself from its direction and its mouse state, and it scrolls the collection that owns
 * the scroll bar. A mouse press scrolls once at once and then starts a repeat timer. The timer
 * keeps scrolling while the button stays pressed, and releasing the mouse stops and disposes it.
 * Accessibility names and descriptions come from the direction, and the accessible object is
 * attached to the vertical or the horizontal scroll bar.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Xceed.SmartUI.Attributes;

namespace Xceed.SmartUI.ScrollBars
{
  [InternalSmartItem(true)]
  [ActiveInDesigner(true)]
  internal class Button : SmartItem
  {
    /// <summary>
    /// The collection must not be null. It is used here only to find the scroll bar's accessible
    /// parent, while scrolling goes through ContainingCollection instead.
    /// </summary>
    public Button( ScrollButtonType scrollButtonType, SmartItemCollection collectionWithScroll )
      : base()
    {
		if (null == collectionWithScroll)
			throw new ArgumentNullException("collectionWithScroll");
      m_collectionWithScroll = collectionWithScroll;
      m_buttonType = scrollButtonType;
    }

    /// <summary>
    /// The scroll direction of the button.
    /// </summary>
    protected ScrollButtonType ScrollButtonType
    {
      get { return m_buttonType; }
    }

    /// <summary>
    /// No button can be selected
    /// </summary>
    public override bool CanBeSelected
    {
      get { return false; }
    }

    /// <summary>
    /// Accessibility description property.
    /// </summary>
    protected override string DefaultAccessibleDefaultActionDescription
    {
      get { return "Press"; }
    }

    /// <summary>
    /// Accessibility description property.
    /// </summary>
    protected override string DefaultAccessibleDescription
    {
      get
      {
        switch( m_buttonType )
        {
          case ScrollButtonType.Left:
            return "Moves the horizontal position left one column";
          case ScrollButtonType.Up:
            return "Moves the vertical position up one line";
          case ScrollButtonType.Right:
            return "Moves the horizontal position right one column";
          case ScrollButtonType.Down:
            return "Moves the vertical position down one line";
          default:
            return String.Empty;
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
        switch( m_buttonType )
        {
          case ScrollButtonType.Left:
            return "Column left";
          case ScrollButtonType.Up:
            return "Line up";
          case ScrollButtonType.Right:
            return "Column right";
          case ScrollButtonType.Down:
            return "Line down";
          default:
            return String.Empty;
        }
      }
    }

    /// <summary>
    /// Creates a new System.Windows.Forms.AccessibleObject for this control.
    /// </summary>
    [ EditorBrowsable( EditorBrowsableState.Advanced ) ]
    protected override SmartItemAccessibleObject CreateAccessibilityInstance()
    {
      // Up and Down attach to the vertical scroll bar's accessible object; Left, Right and any
      // other value attach to the horizontal one.
      if( m_buttonType == ScrollButtonType.Down || m_buttonType == ScrollButtonType.Up )
        return new ScrollBarChildAccessibleObject( this, 
          m_collectionWithScroll.VerticalScrollBarAccessibilityObject );
      else
        return new ScrollBarChildAccessibleObject( this, 
          m_collectionWithScroll.HorizontalScrollBarAccessibilityObject );
    }

    /// <summary>
    /// Use this function to paint any button using ThemeParts
    /// </summary>
    /// <param name="baseThemePart">(RangeLeft, RangeUp, RangeRight, RangeDown ...)</param>
    /// <param name="paint"></param>
    protected void DrawScrollBarPart( string baseThemePart, SmartPaint paint )
    {
      // The state suffix is chosen in priority order: Disabled, then Down, then Over, else none.
      // For example, "ScrollUpButton" with the mouse over it becomes "ScrollUpButtonOver". A Thumb
      // stays "Down" while pressed even after the mouse leaves it. The composed name must match a
      // ThemePart member, because Enum.Parse throws otherwise.
      if( ! IsEnabled )
        baseThemePart += "Disabled";
      else if( HasMouseDown && (HasMouseOver || this is Thumb ) )
          baseThemePart += "Down";
      else if( HasMouseOver )
        baseThemePart += "Over";
      //else Normal

      paint.DrawThemePart( (UIStyle.ThemePart) Enum.Parse(
        typeof( UIStyle.ThemePart ), baseThemePart ),
        paint.Bounds );
    }

    protected override void PaintForeground( SmartItemPaintEventArgs e )
    {
      if( e.SmartPaint.UIStyle == UIStyle.UIStyle.UIStyle2000 
        || e.SmartPaint.UIStyle == UIStyle.UIStyle.UIStyleXP )
      {
        // For Left this builds "ScrollLeftButton", and DrawScrollBarPart then adds the state
        // suffix.
        DrawScrollBarPart( "Scroll" + m_buttonType.ToString( System.Globalization.CultureInfo.InvariantCulture ) + "Button",
          e.SmartPaint );
      }
      else
      {
        // Up is the default, so Up and any unmatched direction both draw an up arrow.
        ScrollButton scrollButton = ScrollButton.Up;
        ButtonState buttonState = ButtonState.Normal;

        // Set appropriate scroll button to draw
        switch( m_buttonType )
        {
          case ScrollButtonType.Down:
            scrollButton = ScrollButton.Down;
            break;
          case ScrollButtonType.Left:
            scrollButton = ScrollButton.Left;
            break;
          case ScrollButtonType.Right:
            scrollButton = ScrollButton.Right;
            break;
          default:
            break;
        }

        // Set approptirate ButtonState (normal, pushed, inactive, etc.)
        if( ! IsEnabled )
        {
          buttonState = ButtonState.Inactive;
        }
        else if( HasMouseDown )
        {
          // Unlike the themed path, the pushed look depends only on the button being pressed, not
          // on the mouse still being over it.
          buttonState = ButtonState.Pushed;
        }
        ControlPaint.DrawScrollButton( e.Graphics, e.Bounds, scrollButton, buttonState );
      }
    }
    
    protected override Size CalculateSize( Graphics graphics, Font font, StringFormat format )
    {
      // Returns no size of its own, because the scroll-bar layouts give every part explicit
      // bounds.
      return Size.Empty;
    }

    protected override void OnMouseEnter( EventArgs e )
    {
      // Request a repaint
      Invalidate();

      base.OnMouseEnter( e );
    }

    /// <summary>
    /// Called when the mouse is no more over the button.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnMouseLeave( EventArgs e )
    {
      // Request a repaint
      Invalidate();

      base.OnMouseLeave( e );
    }

    protected override void OnMouseDown( MouseEventArgs e )
    {
      // Request a repaint
      Invalidate();

      // Any timer left from an earlier press is stopped and disposed first, so at most one repeat
      // timer exists.
      if( m_timerRepeat != null )
      {
        KillTimer();
      }

      // Creates a new repeat timer
      m_timerRepeat = new Timer();
      // The first repeat waits one double-click interval. The tick handler then shortens later
      // repeats to 70 ms.
      m_timerRepeat.Interval = SystemInformation.DoubleClickTime;
      m_timerRepeat.Tick += new EventHandler( TimerRepeat_Tick );
      m_timerRepeat.Start();

      // Performs the actual scroll click
      DoScrollClick();

      base.OnMouseDown( e );
    }

    private void KillTimer()
    {
      if( m_timerRepeat != null )
      {
        m_timerRepeat.Stop();
        m_timerRepeat.Dispose();
        m_timerRepeat = null;
      }
    }

    protected override void OnMouseUp( MouseEventArgs e )
    {
      // Request a repaint
      Invalidate();

      // Kills the repeat timer
      KillTimer();

      base.OnMouseUp( e );
    }

    private void TimerRepeat_Tick( object sender, EventArgs e )
    {
      // A tick can still arrive after KillTimer has cleared the field, so it is ignored.
      if( m_timerRepeat == null )
        return;

      // Check all conditions
      if( ! HasMouseDown )
        KillTimer();
      else
      {
        // shorten the interval once repeating
        m_timerRepeat.Interval = 70;
        // While the button is held but the mouse is outside it, the timer keeps running without
        // scrolling, and scrolling resumes when the mouse comes back over the button.
        if( HasMouseOver )
          DoScrollClick();
      }
    }

    /// <summary>
    /// Performs the scroll associated with the button.
    /// </summary>
    internal void DoScrollClick()
    {
      // Scrolls the collection associated with the one that contains this item, not the collection
      // given to the constructor.
      SmartItemCollection smartItemCollection = this.ContainingCollection.AssociatedCollection;

      // Perform the scrollbar action based on the button being clicked
      int scrollAmount = 10;
      // A track click passes int.MaxValue instead of 10. Negating it for Up or Left gives
      // -2147483647, which still fits in an int.
      if( this is Shaft )
        scrollAmount = int.MaxValue;
      switch( m_buttonType )
      {
        case ScrollButtonType.Up:
          smartItemCollection.DoVerticalScroll( -scrollAmount );
          break;
        case ScrollButtonType.Down:
          smartItemCollection.DoVerticalScroll( scrollAmount );
          break;
        case ScrollButtonType.Left:
          smartItemCollection.DoHorizontalScroll( -scrollAmount );
          break;
        case ScrollButtonType.Right:
          smartItemCollection.DoHorizontalScroll( scrollAmount );
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Holds the repeat timer only while a press is active, and is null otherwise.
    /// </summary>
    private Timer m_timerRepeat = null;
    private ScrollButtonType m_buttonType = ScrollButtonType.Up;
    private SmartItemCollection m_collectionWithScroll;
  }
}
