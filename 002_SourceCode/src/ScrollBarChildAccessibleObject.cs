/*
 * Describes a scroll-bar button or thumb as an accessible child of a given scroll-bar object. The
 * thumb reports as an indicator and ignores the default action, other buttons report as push
 * buttons and scroll when activated, and the parent is always the scroll-bar object passed in.
 */
using System;
using System.Windows.Forms;
using Xceed.SmartUI.ScrollBars;
using Button = Xceed.SmartUI.ScrollBars.Button;

namespace Xceed.SmartUI
{
  internal class ScrollBarChildAccessibleObject : SmartItemAccessibleObject
  {
    private AccessibleObject m_parentScroll;

    public ScrollBarChildAccessibleObject( SmartItem owner,
      AccessibleObject parentScroll )
      : base( owner )
    {
      if( parentScroll == null )
        throw new ArgumentNullException( "parentScroll" );
      m_parentScroll = parentScroll;
    }

    protected override void DoDefaultActionCore()
    {
      Button button = Owner as Button;
      if( button == null )
        return;

      // A Thumb that passes the Button check is still excluded, so only other buttons call
      // DoScrollClick.
      bool isThumb = ( Owner is Thumb );

      if( isThumb == false )
        button.DoScrollClick();
    }

    protected override AccessibleRole GetRoleCore()
    {
      if( Owner is Thumb )
        return AccessibleRole.Indicator;
      else
        return AccessibleRole.PushButton;
    }

    protected override AccessibleObject GetParentCore()
    {
      return m_parentScroll;
    }
  }
}
