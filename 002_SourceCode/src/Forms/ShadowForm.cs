using System;
using System.Drawing;
using System.Windows.Forms;

namespace Xceed.SmartUI.Forms
{
	public delegate void SettingLocationEventHandler( object sender, SettingLocationEventArgs e );

	/// <summary>
	/// A half-transparent strip along the right (vertical) or bottom edge of a rectangle, in screen coordinates.
	/// Like any OverlapForm, it is borderless and is shown without being activated.
	/// </summary>
	internal class ShadowForm : OverlapForm
	{
		private const int ShadowSize = 4;

		public ShadowForm( Form owner, bool vertical, Rectangle bounds ) : base( owner )
		{
			this.BackColor = Color.Black;
			this.Opacity = 0.5;

			// The vertical strip reaches ShadowSize below the bottom to fill the corner. The
			// horizontal one stops at Right, so the half-transparent strips never overlap.
			if( vertical )
				this.Bounds = new Rectangle( bounds.Right, bounds.Top + ShadowSize, ShadowSize, bounds.Height );
			else
				this.Bounds = new Rectangle( bounds.Left + ShadowSize, bounds.Bottom, bounds.Width - ShadowSize, ShadowSize );
		}
	}
}
