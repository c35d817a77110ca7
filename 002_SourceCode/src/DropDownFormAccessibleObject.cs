/*
 * Gives the pop-up form that hosts a drop-down an accessible parent of the item that opened it,
 * when one was given, instead of the form's window parent. Its children are the form's own
 * controls, and its state always includes Floating on top of the base flags.
 */
using System.Windows.Forms;

namespace Xceed.SmartUI
{
  /// <summary>
  /// AccessibilityObject for the form that host DropDownControl
  /// </summary>
  internal class DropDownFormAccessibleObject : Control.ControlAccessibleObject
  {
    private SmartItem m_parentItem = null;

    public DropDownFormAccessibleObject( Control control,
                         SmartItem parentItem )
      : base( control )
    {
      m_parentItem = parentItem;
    }

    public override AccessibleObject Parent
    {
      get
      {
        // With no item, the base control parent applies.
        if( m_parentItem != null )
        {
          return m_parentItem.AccessibilityObject;
        }

        return base.Parent;
      }
    }

    public override int GetChildCount()
    {
      return base.Owner.Controls.Count;
    }

    public override AccessibleObject GetChild( int index )
    {
      return base.Owner.Controls[ index ].AccessibilityObject;
    }


    public override AccessibleStates State
    {
      get
      {
        AccessibleStates states = base.State;

        states |= AccessibleStates.Floating;
        return states;
      }
    }
  }
}
