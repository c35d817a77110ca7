/*
 * Skins that paint a bitmap into a rectangle at a given opacity. BitmapSkin stretches the whole
 * bitmap over the rectangle, and TileImageSkin repeats it starting from the rectangle's top-left
 * corner. Both build an ImageAttributes that scales alpha by the opacity and dispose it after each
 * draw. A skin disposes its bitmap only if it was created as the bitmap's owner.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Xceed.SmartUI.UIStyle.SmartSkins
{
	/// <summary>
	/// Draws a theme part or a background into a rectangle.
	/// </summary>
	internal abstract class SmartSkin : IDisposable
	{
		public abstract void DoDraw( Graphics graphics, Rectangle bounds, double opacity );

		public virtual void Dispose()
		{
		}
	}

	/// <summary>
	/// Stretches a bitmap over the rectangle.
	/// </summary>
	internal class BitmapSkin : SmartSkin
	{
		public BitmapSkin( Bitmap bitmap, bool ownsBitmap )
		{
			m_bitmap = bitmap;
			m_ownsBitmap = ownsBitmap;
		}

		public Bitmap Bitmap
		{
			get
			{
				return m_bitmap;
			}
		}

		public override void DoDraw( Graphics graphics, Rectangle bounds, double opacity )
		{
			using( ImageAttributes attributes = BitmapSkin.CreateAttributes( opacity ) )
			{
				graphics.DrawImage( m_bitmap, bounds, 0, 0, m_bitmap.Width, m_bitmap.Height, GraphicsUnit.Pixel, attributes );
			}
		}

		public override void Dispose()
		{
			if( m_ownsBitmap )
				m_bitmap.Dispose();
		}

		/// <summary>
		/// The caller owns the returned attributes and must dispose them, as both DoDraw methods do
		/// with using.
		/// </summary>
		protected static ImageAttributes CreateAttributes( double opacity )
		{
			ColorMatrix matrix = new ColorMatrix();
			// A new ColorMatrix is the identity, so setting Matrix33 scales only alpha: 0.5 halves
			// each pixel's alpha and 1 leaves it unchanged.
			matrix.Matrix33 = ( float )opacity;

			ImageAttributes attributes = new ImageAttributes();
			attributes.SetColorMatrix( matrix );

			return attributes;
		}

		private Bitmap m_bitmap;
		private bool m_ownsBitmap;
	}

	/// <summary>
	/// Tiles a bitmap over the rectangle.
	/// </summary>
	internal class TileImageSkin : BitmapSkin
	{
		/// <summary>
		/// With this constructor the skin owns the bitmap and disposes it in Dispose.
		/// </summary>
		public TileImageSkin( Bitmap bitmap ) : base( bitmap, true )
		{
		}

		public TileImageSkin( Bitmap bitmap, bool ownsBitmap ) : base( bitmap, ownsBitmap )
		{
		}

		public override void DoDraw( Graphics graphics, Rectangle bounds, double opacity )
		{
			using( ImageAttributes attributes = BitmapSkin.CreateAttributes( opacity ) )
			{
				using( TextureBrush brush = new TextureBrush( this.Bitmap, new Rectangle( Point.Empty, this.Bitmap.Size ), attributes ) )
				{
					// Moves the texture origin so that tiling starts at the rectangle's corner.
					// For bounds at (10, 20), the bitmap's pixel (0, 0) lands at (10, 20) rather
					// than at the Graphics origin.
					brush.TranslateTransform( bounds.Left, bounds.Top );
					graphics.FillRectangle( brush, bounds );
				}
			}
		}
	}
}
