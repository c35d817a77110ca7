using System;
using Xceed.SmartUI.UIStyle;

namespace Xceed.SmartUI
{
	/// <summary>
	/// Draws the border of a SmartItemCollection, in the ring between its outer and inner margins.
	/// </summary>
	public abstract class SmartBorders
	{
		/// <summary>
		/// Raised when the look of the border changes, so that the collection is painted again.
		/// </summary>
		public event EventHandler NeedRefresh;

		/// <summary>
		/// The thickness of each side of the border.
		/// </summary>
		public abstract Margins GetMargins();

		/// <summary>
		/// Paints the border into e.SmartPaint.Bounds.
		/// </summary>
		protected abstract void Draw( SmartPaintEventArgs e );

		/// <summary>
		/// A subclass raises this after its look changes, so the collection it borders is painted
		/// again.
		/// </summary>
		protected virtual void OnNeedRefresh( EventArgs e )
		{
			if( this.NeedRefresh != null )
				this.NeedRefresh( this, e );
		}

		/// <summary>
		/// Lets code outside the hierarchy run the protected Draw.
		/// </summary>
		internal void InvokeDraw( SmartPaintEventArgs e )
		{
			this.Draw( e );
		}
	}
}
