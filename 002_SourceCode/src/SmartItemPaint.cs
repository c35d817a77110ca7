/*
 * Builds the paint settings for one item from its state. The bounds start at the origin with the
 * item's size, and the font and fore colour switch to their hover versions while the mouse is over
 * it. Images come from the item's own Image, and the base class is used when there is none.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace Xceed.SmartUI
{
	/// <summary>
	/// The SmartPaint of one SmartItem: the graphics are translated to the item's origin.
	/// </summary>
	public class SmartItemPaint : SmartPaint
	{
		internal SmartItemPaint( Graphics graphics, SmartItem item ) : base( graphics, item.ParentSmartControl )
		{
			m_smartItem = item;

			this.Bounds = new Rectangle( Point.Empty, item.Bounds.Size );
			// The hover fore colour is used only when it is set; an empty OverForeColor keeps
			// ForeColor.
			this.Font = item.HasMouseOver ? item.OverFont : item.Font;
			this.ForeColor = ( item.HasMouseOver && !item.OverForeColor.IsEmpty ) ? item.OverForeColor : item.ForeColor;
			this.ImageIndex = item.ImageIndex;
			// Mnemonic prefixes start hidden; SetShowKeyboardCues turns them to shown, and only
			// for items that use mnemonics.
			this.StringFormat.HotkeyPrefix = item.UseMnemonic ? HotkeyPrefix.Hide : HotkeyPrefix.None;
		}

		public SmartItem SmartItem
		{
			get
			{
				return m_smartItem;
			}
		}

		/// <summary>
		/// Shows the mnemonic underlines of the item's text.
		/// </summary>
		internal void SetShowKeyboardCues()
		{
			if( m_smartItem.UseMnemonic )
				this.StringFormat.HotkeyPrefix = HotkeyPrefix.Show;
		}

		protected override ImageList ImageList
		{
			get
			{
				return m_smartItem.ImageList;
			}
		}

		protected override Size ImageSize
		{
			get
			{
				return m_smartItem.ImageSize;
			}
		}

		protected override void DrawImage( Point point, bool disabled )
		{
			Image image = m_smartItem.Image;

			// A null Image leaves drawing to the base implementation; a disabled item is drawn
			// greyed.
			if( image == null )
				base.DrawImage( point, disabled );
			else if( disabled )
				ControlPaint.DrawImageDisabled( this.Graphics, image, point.X, point.Y, Color.Transparent );
			else
				this.DrawBitmap( image, point.X, point.Y );
		}

		private SmartItem m_smartItem;
	}
}
