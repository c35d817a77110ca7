using System;
using System.Windows.Forms;

namespace Xceed.SmartUI
{
	/// <summary>
	/// The SmartControl that holds the child items of a SmartItem in its dropdown. It takes its UIStyle from its parent.
	/// </summary>
	internal class SubSmartControl : SmartControl
	{
		public SubSmartControl( SmartItem parentItem ) : base( parentItem )
		{
			// Layout may be null; size is taken from the items only when a layout exists.
			if( this.Items.Layout != null )
			{
				this.Items.Layout.Refresh();
				this.Size = this.Items.GetRequiredSize();
			}
		}

		protected override bool IsUIStyleSupported( Xceed.SmartUI.UIStyle.UIStyle style )
		{
			// Every style is accepted.
			return true;
		}

		protected override Type[] PreferredSmartItemTypes
		{
			get
			{
				// The dropdown offers the same item types as its parent item.
				return this.ParentItem.PreferredSmartItemTypes;
			}
		}

		protected override AccessibleObject CreateAccessibilityInstance()
		{
			return new SubSmartControlAccessibleObject( this );
		}
	}
}
