/*
 * Draws control visuals (images, text, lines, borders, theme skins, progress bars, size grips)
 * onto one Graphics for a SmartControl, applying a shared opacity to nearly every fill, pen and
 * bitmap. The constructor copies opacity, font, fore color and theme from the control, and callers
 * then set Bounds, ImageIndex, StringFormat and similar state before calling draw methods.
 * Overloads without a rectangle fall back to Bounds, and alignment overloads compute a top-left
 * point before delegating. Office2007 and Office2010 styles route plus, minus and progress bar
 * drawing through theme skins; other styles draw with system colors.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Xceed.Utils.Drawing;
using Xceed.SmartUI.UIStyle.SmartSkins;
using Xceed.SmartUI.UIStyle;
namespace Xceed.SmartUI
{
	public class SmartPaint
	{
    /// <summary>
    /// Trimming is forced to None so the DrawString sizing takes the clamped-width branch by
    /// default. With a null control the painter keeps its field defaults: opacity 1, no font,
    /// ControlText and no theme.
    /// </summary>
    internal SmartPaint( Graphics graphics, SmartControl smartControl )
		{
      m_graphics = graphics;
      m_smartControl = smartControl;

      m_stringFormat.Trimming = StringTrimming.None;
      if( m_smartControl != null )
      {
        m_opacity = m_smartControl.Opacity;
        m_font = m_smartControl.Font;
        m_foreColor = m_smartControl.ForeColor;
        m_theme = m_smartControl.Theme;
      }
    }

    internal Graphics Graphics
    {
      get
      {
        return m_graphics;
      }
    }

    internal Rectangle Bounds
    {
      get
      {
        return m_bounds;
      }

      set
      {
        m_bounds = value;
      }
    }

    /// <summary>
    /// Relies on the theme copied at construction, unlike the static overload, which returns
    /// Color.Empty when the control has no theme.
    /// </summary>
    public Color GetColorFromTheme( ThemeColor themeColor )
    {
      return m_theme.GetThemeColor( themeColor );
    }

    public static Color GetColorFromTheme( ThemeColor themeColor, SmartControl smartControl )
    {
      if( smartControl == null )
        throw new ArgumentNullException( "smartControl" );

      if( smartControl.Theme == null )
        return Color.Empty;

      return smartControl.Theme.GetThemeColor( themeColor );
    }

    public static SizeF MeasureString( Graphics graphics, string text, Font font, StringFormat format )
    {
      return FontUtils.MeasureString( graphics, text, font, format );
    }

    /// <summary>
    /// Read from the control on every access rather than copied at construction, so style checks in
    /// the draw methods follow the control's current style.
    /// </summary>
    public UIStyle.UIStyle UIStyle
    {
      get
      {
        return m_smartControl.UIStyle;
      }
    }

    public virtual Color ForeColor
    {
      get
      {
        return m_foreColor;
      }

      set
      {
        m_foreColor = value;
      }
    }

    public Font Font
    {
      get
      {
        return m_font;
      }

      set
      {
        m_font = value;
      }
    }

    public StringFormat StringFormat
    {
      get
      {
        return m_stringFormat;
      }

      set
      {
        m_stringFormat = value;
      }
    }

    internal bool DrawImageDisabled
    {
      get
      {
        return m_drawImageDisabled;
      }

      set
      {
        m_drawImageDisabled = value;
      }
    }

    internal Point OffsetTransform
    {
      get
      {
        return m_offsetTransform;
      }
    }

    /// <summary>
    /// -1 means no image; DrawImage draws nothing for -1 or for an index at or beyond the image
    /// list count.
    /// </summary>
    public int ImageIndex
    {
      get
      {
        return m_imageIndex;
      }

      set
      {
        if( value < -1 )
          throw new ArgumentOutOfRangeException( "ImageIndex", value, "The image index must be greater than or equal to -1." );

        m_imageIndex = value;
      }
    }

    /// <summary>
    /// Keeps alpha and inverts each channel, e.g. (255, 10, 200, 0) becomes (255, 245, 55, 255).
    /// </summary>
    public Color GetInvertedColor( Color originalColor )
    {
      return Color.FromArgb( originalColor.A, 255 - originalColor.R, 255 - originalColor.G, 255 - originalColor.B );
    }

    public bool ShowFocusCues
    {
      get
      {
        return m_showFocusCues;
      }
    }

    /// <summary>
    /// There is no matching call to clear the flag, so once set it stays true for this painter.
    /// </summary>
    internal void SetShowFocusCues()
    {
      m_showFocusCues = true;
    }

    /// <summary>
    /// Opacity scaled to the 0..255 range and truncated, e.g. 0.5 gives 127.
    /// </summary>
    internal int Alpha
    {
      get
      {
        return (int)( 255 * m_opacity );
      }
    }

    public double Opacity
    {
      get
      {
        return m_opacity;
      }

      set
      {
        if( value < 0 || value > 1 )
          throw new ArgumentOutOfRangeException( "Opacity", value, "The opacity must be greater than or equal to zero or less than or equal to one." );

        m_opacity = value;
      }
    }

    public void DrawImage( ContentAlignment alignment )
    {
      DrawImage( m_bounds, alignment, m_drawImageDisabled );
    }

    public void DrawImage( ContentAlignment alignment, bool disabled )
    {
      DrawImage( m_bounds, alignment, disabled );
    }

    public void DrawImage( Rectangle rectangle )
    {
      this.DrawImage( rectangle, ContentAlignment.MiddleCenter, m_drawImageDisabled );
    }

    public void DrawImage( Rectangle rectangle, bool disabled )
    {
      DrawImage( rectangle, ContentAlignment.MiddleCenter, disabled );
    }

    protected virtual ImageList ImageList
    {
      get
      {
        return m_smartControl.ItemsImageList;
      }
    }

    /// <summary>
    /// Alignment uses this list-wide size, not the size of the specific image drawn; with no image
    /// list it is Size.Empty, so the image is placed as if it had zero size.
    /// </summary>
    protected virtual Size ImageSize
    {
      get
      {
        if( m_smartControl.ItemsImageList == null )
          return Size.Empty;

        return m_smartControl.ItemsImageList.ImageSize;
      }
    }

    public void DrawImage( Rectangle rectangle, ContentAlignment alignment )
    {
      DrawImage( rectangle, alignment, m_drawImageDisabled );
    }

    /// <summary>
    /// Computes the image's top-left from the alignment, e.g. MiddleCenter in (10, 10, 40, 20) with
    /// 16x16 images gives left 10 + 12 = 22 and top 10 + 2 = 12. Values not listed in the switch
    /// leave the rectangle's top-left, as TopLeft does. A rectangle smaller than the image gives
    /// negative offsets, so the image can extend past it.
    /// </summary>
    public void DrawImage( Rectangle rectangle, ContentAlignment alignment, bool disabled )
    {
      int left = rectangle.Left;
      int top = rectangle.Top;
      int height = rectangle.Height;
      int width = rectangle.Width;
      Size imageSize = this.ImageSize;

      switch( alignment )
      {
        case ContentAlignment.TopCenter:
          left += ( width - imageSize.Width ) / 2;
          break;
        case ContentAlignment.TopLeft:
          break;
        case ContentAlignment.TopRight:
          left += width - imageSize.Width;
          break;
        case ContentAlignment.MiddleCenter:
          left += ( width - imageSize.Width ) / 2;
          top += ( height - imageSize.Height ) / 2;
          break;
        case ContentAlignment.MiddleLeft:
          top += ( height - imageSize.Height ) / 2;
          break;
        case ContentAlignment.MiddleRight:
          top += ( height - imageSize.Height ) / 2;
          left += width - imageSize.Width;
          break;
        case ContentAlignment.BottomCenter:
          left += ( width - imageSize.Width ) / 2;
          top += height - imageSize.Height;
          break;
        case ContentAlignment.BottomLeft:
          top += height - imageSize.Height;
          break;
        case ContentAlignment.BottomRight:
          left += width - imageSize.Width;
          top += height - imageSize.Height;
          break;
      }

      this.DrawImage( new Point( left, top ), disabled );
    }

    /// <summary>
    /// Draws nothing when there is no list or the index is out of range. The disabled path uses
    /// ControlPaint with a transparent background and does not apply opacity; the enabled path goes
    /// through DrawBitmap, which does.
    /// </summary>
    protected virtual void DrawImage( Point point, bool disabled )
    {
      if( this.ImageList != null && m_imageIndex >= 0 && m_imageIndex < this.ImageList.Images.Count )
      {
        if( disabled )
        {
          using( Image image = this.ImageList.Images[ m_imageIndex ] )
            ControlPaint.DrawImageDisabled( m_graphics, image, point.X, point.Y, Color.Transparent );
        }
        else
        {
          using( Image image = this.ImageList.Images[ m_imageIndex ] )
          if( image != null )
          {
            this.DrawBitmap( image, point.X, point.Y );
          }
        }
      }
    }

    /// <summary>
    /// Throws when there is no image list or the index is outside it, then casts the stored image
    /// to Bitmap for the pixel-level overload.
    /// </summary>
    public Bitmap CreateBitmapMask( Color maskColor, int imageIndex )
    {
      if( this.ImageList == null )
        throw new InvalidOperationException( "No image list is currently available." );

      if( imageIndex < 0 || imageIndex >= this.ImageList.Images.Count )
        throw new ArgumentOutOfRangeException( "imageIndex", imageIndex, "The specified index does not correspond to an image in the imagelist." );

      return this.CreateBitmapMask( maskColor, ( Bitmap )this.ImageList.Images[ imageIndex ] );
    }

    /// <summary>
    /// Returns a new bitmap the caller must dispose. Any pixel with alpha above zero, even a faint
    /// edge pixel, becomes maskColor, including maskColor's own alpha; fully transparent pixels are
    /// kept as they are in the clone.
    /// </summary>
    public Bitmap CreateBitmapMask( Color maskColor, Bitmap originalBitmap )
    {
      if( originalBitmap == null )
        throw new ArgumentNullException( "originalBitmap" );

      Bitmap bitmapMask = ( Bitmap )originalBitmap.Clone();

      //Replacing all visible pixels by the specified color

      for( int x = 0; x < originalBitmap.Size.Width; x++ )
      {
        for( int y = 0; y < originalBitmap.Size.Height; y++ )
        {
          if( originalBitmap.GetPixel( x, y ).A > 0 )
            bitmapMask.SetPixel( x, y, maskColor );
        }
      }

      return bitmapMask;
    }

    public void DrawBitmap( System.Drawing.Image image, int x, int y )
    {
      if( image == null )
        throw new ArgumentNullException( "image" );

      // At full opacity the image is drawn at its natural size with no color matrix.
      if( m_opacity == 1.0 )
      {
        m_graphics.DrawImage( image, new Rectangle( x, y, image.Size.Width, image.Size.Height ) );
      }
      else
      {
        // Identity matrix except the alpha row, which multiplies each pixel's alpha by the
        // opacity, e.g. alpha 200 at opacity 0.5 draws at 100.
        ColorMatrix matrix = new ColorMatrix( new float[][] {
                                                                new float[] { 1, 0, 0, 0, 0 },
                                                                new float[] { 0, 1, 0, 0, 0 },
                                                                new float[] { 0, 0, 1, 0, 0 },
                                                                new float[] { 0, 0, 0, ( float )m_opacity, 0 },
                                                                new float[] { 0, 0, 0, 0, 1 }
                                                              } );
        ImageAttributes attributes = new ImageAttributes();

        try
        {
          attributes.SetColorMatrix( matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap );

          Rectangle destinationRectangle = new Rectangle( x, y, image.Size.Width, image.Size.Height );

          try
          {
            m_graphics.DrawImage( image, destinationRectangle, 0, 0, image.Size.Width, image.Size.Height, GraphicsUnit.Pixel, attributes );
          }
          catch( OutOfMemoryException )
          {
            m_graphics.DrawImage( image, destinationRectangle, 0, 0, image.Size.Width, image.Size.Height, GraphicsUnit.Pixel );
          }
        }
        finally
        {
          if( attributes != null )
            attributes.Dispose();
        }
      }
    }

    public void DrawString( string s, ContentAlignment alignment )
    {
      DrawString( s, m_bounds, alignment );
    }

    public void DrawString( string s, Rectangle rectangle )
    {
      this.DrawString( s, rectangle, ContentAlignment.MiddleCenter );
    }

    /// <summary>
    /// A null string throws, but an empty string, a missing font or a rectangle under 1x1 silently
    /// draws nothing.
    /// </summary>
    public void DrawString( string s, Rectangle rectangle, ContentAlignment alignment )
    {
      if( s == null )
        throw new ArgumentNullException( "s" );

      if( s.Length == 0 || m_font == null || rectangle.Height < 1 || rectangle.Width < 1 )
        return;

      int left = rectangle.Left;
      int top = rectangle.Top;
      int height = rectangle.Height;
      int width = rectangle.Width;

      int stringHeight;
      int stringWidth;

      // With no trimming the width is capped at the rectangle and the height is measured wrapped
      // at that width, e.g. text 150 wide in a 100-wide rectangle is measured as 100 wide and as
      // tall as its wrapped lines. With trimming, natural single-width measurements are used and
      // the intersection below cuts any excess.
      if( m_stringFormat.Trimming == StringTrimming.None )
      {
        stringWidth = Math.Min( GetStringWidth( s ), rectangle.Width );
        stringHeight = GetStringHeight( s, stringWidth );
      }
      else
      {
        stringHeight = GetStringHeight( s );
        stringWidth = GetStringWidth( s );
      }

      // Same placement rules as DrawImage, e.g. MiddleCenter with a 100x40 rectangle and a 16-high
      // string moves top down by 12. Text larger than the rectangle yields negative offsets, which
      // the intersection then clips back.
      switch( alignment )
      {
        case ContentAlignment.TopCenter:
          left += ( width - stringWidth ) / 2;
          break;
        case ContentAlignment.TopLeft:
          break;
        case ContentAlignment.TopRight:
          left += width - stringWidth;
          break;
        case ContentAlignment.MiddleCenter:
          left += ( width - stringWidth ) / 2;
          top += ( height - stringHeight ) / 2;
          break;
        case ContentAlignment.MiddleLeft:
          top += ( height - stringHeight ) / 2;
          break;
        case ContentAlignment.MiddleRight:
          top += ( height - stringHeight ) / 2;
          left += width - stringWidth;
          break;
        case ContentAlignment.BottomCenter:
          left += ( width - stringWidth ) / 2;
          top += height - stringHeight;
          break;
        case ContentAlignment.BottomLeft:
          top += height - stringHeight;
          break;
        case ContentAlignment.BottomRight:
          left += width - stringWidth;
          top += height - stringHeight;
          break;
      }

      Rectangle stringRectangle = new Rectangle( left, top, stringWidth, stringHeight );

      //Prevent to draw out of the rectangle
      stringRectangle.Intersect( rectangle );

      // GetNearestColor maps the fore color to what the device can show, and the alpha is then
      // replaced by the original alpha times opacity, e.g. 255 at 0.5 becomes 127.
      SolidBrush stringBrush = new SolidBrush( Color.FromArgb( ( int )( m_foreColor.A * m_opacity ), m_graphics.GetNearestColor( m_foreColor ) ) );

      try
      {
        m_graphics.DrawString( s, m_font, stringBrush, stringRectangle, m_stringFormat );
      }
      finally
      {
        if( stringBrush != null )
          stringBrush.Dispose();
      }
    }

    /// <summary>
    /// Empty and Transparent colors draw nothing. Pen colors get the same nearest-color and
    /// opacity-scaled alpha treatment as text.
    /// </summary>
    public void DrawLine( Color color, Point point1, Point point2 )
    {
      if( color != Color.Empty && color != Color.Transparent )
      {
        // A vertical line at x 0, or at or past the clip's right edge minus one, is painted as a
        // 1-pixel-wide filled rectangle spanning both endpoints inclusive instead of a pen line;
        // its height is positive only when point2.Y is not above point1.Y.
        if( point1.X == point2.X )
        {
          if( point1.X == 0 || point1.X >= m_graphics.ClipBounds.Right - 1 )
          {
            SolidBrush solidBrush = new SolidBrush( Color.FromArgb( ( int )( color.A * m_opacity ), m_graphics.GetNearestColor( color ) ) );

            try
            {
              m_graphics.FillRectangle( solidBrush, point1.X, point1.Y, 1, point2.Y - point1.Y + 1 );
            }
            finally
            {
              if( solidBrush != null )
                solidBrush.Dispose();
            }

            return;
          }
        }

        Pen pen = new Pen( Color.FromArgb( ( int )( color.A * m_opacity ), m_graphics.GetNearestColor( color ) ) );

        try
        {
          m_graphics.DrawLine( pen, point1, point2 );
        }
        finally
        {
          if( pen != null )
            pen.Dispose();
        }
      }
    }

    /// <summary>
    /// Nothing is drawn for ThemePart.None, a zero-size rectangle, or a part the theme has no skin
    /// for. The skin receives the painter's opacity.
    /// </summary>
    public void DrawThemePart( ThemePart themePart, Rectangle rectangle )
    {
      if( themePart == ThemePart.None )
        return;

      if( rectangle.Width == 0 || rectangle.Height == 0 )
        return;

      SmartSkin smartSkin = m_theme.SmartSkin( themePart );

      if( smartSkin != null )
        smartSkin.DoDraw( m_graphics, rectangle, m_opacity );
    }

    /// <summary>
    /// Only draws when the rectangle is wider than 10 and taller than 8 pixels. The background is
    /// drawn even at zero percent; the filled bar needs a positive percent and is built from one
    /// tile bitmap repeated over the bar's width.
    /// </summary>
    public void DrawProgressBar( Rectangle rectangle, double percent )
    {
      int tileWidth = 0;
      int reduceRight = 0;

      if( rectangle.Width > 10 && rectangle.Height > 8 )
      {
        //Draw background
        if( this.UIStyle == Xceed.SmartUI.UIStyle.UIStyle.Office2007 || this.UIStyle == Xceed.SmartUI.UIStyle.UIStyle.Office2010 )
        {
          this.DrawThemePart( ThemePart.ProgressBar, rectangle );
        }

        if( percent <= 0 )
          return;

        if( this.UIStyle == Xceed.SmartUI.UIStyle.UIStyle.Office2007 || this.UIStyle == Xceed.SmartUI.UIStyle.UIStyle.Office2010 )
        {
          // Office styles shrink the rectangle by the theme's content margins and take the tile
          // width from the content skin's bitmap when it is a BitmapSkin.
          Margins contentMargins = m_theme.ProgressBarContentMargins;
          rectangle = new Rectangle( rectangle.Left + contentMargins.Left, rectangle.Top + contentMargins.Top, rectangle.Width - contentMargins.Right - contentMargins.Left, rectangle.Height - contentMargins.Top - contentMargins.Bottom );
          SmartSkin smartSkin = m_theme.SmartSkin( ThemePart.ProgressBarContent );
          if( smartSkin != null && smartSkin is BitmapSkin && ( ( BitmapSkin )smartSkin ).Bitmap != null )
            tileWidth = ( ( BitmapSkin )smartSkin ).Bitmap.Width;
        }

        else
        {
          // Other styles use an 8-pixel tile whose last 2 pixels stay unpainted, giving 6-pixel
          // blocks separated by 2-pixel gaps.
          tileWidth = 8;
          reduceRight = 2;
        }

        // Convert.ToInt32 rounds half to even, so 32.5 becomes 32.
        int barWidth = Convert.ToInt32( rectangle.Width * percent, CultureInfo.InvariantCulture );

        if( barWidth <= 0 )
          return;

        // Rounds the bar up to a whole number of tiles, then caps it at the available width. With
        // width 100, percent 0.33 and tile 8: 33 has a remainder, so 41, then 8 * 5 = 40. At 100%
        // the 100 becomes 108, then 104, then is capped at 100.
        if( barWidth % tileWidth > 0 )
          barWidth += tileWidth;

        barWidth = Math.Min( tileWidth * ( int )( ( float )barWidth / ( float )tileWidth ), rectangle.Width );
        rectangle.Width = barWidth;

        // One tile is rendered into its own bitmap, then a TileImageSkin built from that bitmap
        // draws it over the shortened bar rectangle at the painter's opacity.
        using( Bitmap bitmap = new Bitmap( tileWidth, rectangle.Height ) )
        {
          if( bitmap != null )
          {
            using( Graphics graph = Graphics.FromImage( bitmap ) )
            {
              if( graph != null )
              {
                if( this.UIStyle == Xceed.SmartUI.UIStyle.UIStyle.Office2007 || this.UIStyle == Xceed.SmartUI.UIStyle.UIStyle.Office2010 )
                {
                  SmartSkin smartSkin = m_theme.SmartSkin( ThemePart.ProgressBarContent );
                  if( smartSkin != null )
                    smartSkin.DoDraw( graph, new Rectangle( 0, 0, tileWidth, rectangle.Height ), m_opacity );
                }

                else
                {
                  graph.FillRectangle( SystemBrushes.Highlight, new Rectangle( 0, 0, tileWidth - reduceRight, rectangle.Height ) );
                }

                using( SmartSkin smartSkinerized = new TileImageSkin( bitmap ) )
                {
                  smartSkinerized.DoDraw( m_graphics, rectangle, m_opacity );
                }
              }
            }
          }
        }
      }
    }


    /// <summary>
    /// Skips empty or non-positive rectangles and Empty or Transparent colors; the brush alpha is
    /// the color's alpha times opacity.
    /// </summary>
    public void FillRectangle( Color color, Rectangle rectangle )
    {
      if( !rectangle.IsEmpty && rectangle.Width > 0 && rectangle.Height > 0
          && color != Color.Empty && color != Color.Transparent )
      {
        using( SolidBrush brush = new SolidBrush( Color.FromArgb( ( int )( color.A * m_opacity ), m_graphics.GetNearestColor( color ) ) ) )
        {
          m_graphics.FillRectangle( brush, rectangle );
        }
      }
    }

    /// <summary>
    /// Top and bottom edges span the full width; the side edges only cover the rows between them,
    /// so each corner pixel is painted once, which keeps corners from darkening when alpha is below
    /// 255. At height 2 or less only the top and bottom lines are drawn.
    /// </summary>
    public void DrawRectangle( Color borderColor, Rectangle rectangle )
    {
      if( !rectangle.IsEmpty && rectangle.Width > 0 && rectangle.Height > 0
          && borderColor != Color.Empty && borderColor != Color.Transparent )
      {
        this.DrawLine( borderColor, new Point( rectangle.Left, rectangle.Top ), new Point( rectangle.Right - 1, rectangle.Top ) );
        this.DrawLine( borderColor, new Point( rectangle.Left, rectangle.Bottom - 1 ), new Point( rectangle.Right - 1, rectangle.Bottom - 1 ) );

        if( rectangle.Height > 2 )
        {
          this.DrawLine( borderColor, new Point( rectangle.Left, rectangle.Top + 1 ), new Point( rectangle.Left, rectangle.Bottom - 2 ) );
          this.DrawLine( borderColor, new Point( rectangle.Right - 1, rectangle.Top + 1 ), new Point( rectangle.Right - 1, rectangle.Bottom - 2 ) );
        }
      }
    }

    /// <summary>
    /// Classic style draws the minus box and adds a vertical bar in two halves that stop one pixel
    /// short of the horizontal bar's row on each side, so no pixel is painted twice.
    /// </summary>
    public void DrawPlus( Rectangle rectangle )
    {
      if( this.UIStyle == Xceed.SmartUI.UIStyle.UIStyle.Office2007 || this.UIStyle == Xceed.SmartUI.UIStyle.UIStyle.Office2010 )
      {
        this.DrawThemePart( ThemePart.ExpandItemCollapsed, rectangle );
        return;
      }

      this.DrawMinus( rectangle );
      this.DrawLine( SystemColors.ControlText, new Point( ( rectangle.Left + rectangle.Right ) / 2, rectangle.Top + 2 ),
          new Point( ( rectangle.Left + rectangle.Right ) / 2, rectangle.Top + rectangle.Height / 2 - 1 ) );
      this.DrawLine( SystemColors.ControlText, new Point( ( rectangle.Left + rectangle.Right ) / 2, rectangle.Top + rectangle.Height / 2 + 1 ),
          new Point( ( rectangle.Left + rectangle.Right ) / 2, rectangle.Bottom - 3 ) );
    }

    /// <summary>
    /// Classic style draws a ControlDark border, fills the 1-pixel-inset interior with Window
    /// color, and draws a horizontal bar at the middle row, inset 2 pixels from the left and right
    /// edges.
    /// </summary>
    public void DrawMinus( Rectangle rectangle )
    {
      if( this.UIStyle == Xceed.SmartUI.UIStyle.UIStyle.Office2007 || this.UIStyle == Xceed.SmartUI.UIStyle.UIStyle.Office2010 )
      {
        this.DrawThemePart( ThemePart.ExpandItemExpanded, rectangle );
        return;
      }

      this.DrawRectangle( SystemColors.ControlDark, rectangle );
      this.FillRectangle( SystemColors.Window, new Rectangle(
          rectangle.Left + 1, rectangle.Top + 1, rectangle.Width - 2, rectangle.Height - 2 ) );
      this.DrawLine( SystemColors.ControlText, new Point( rectangle.Left + 2, rectangle.Top + rectangle.Height / 2 ),
          new Point( rectangle.Right - 3, rectangle.Top + rectangle.Height / 2 ) );
    }

    /// <summary>
    /// Walks the edges clockwise, each starting one pixel past the previous corner, so every border
    /// pixel is drawn exactly once.
    /// </summary>
    public void DrawDottedRectangle( Color color1, Color color2, Rectangle rectangle )
    {
      this.DrawDottedLine( color1, color2, rectangle.Location, new Point( rectangle.Right - 1, rectangle.Top ) );
      this.DrawDottedLine( color1, color2, new Point( rectangle.Right - 1, rectangle.Top + 1 ), new Point( rectangle.Right - 1, rectangle.Bottom - 1 ) );
      this.DrawDottedLine( color1, color2, new Point( rectangle.Right - 2, rectangle.Bottom - 1 ), new Point( rectangle.Left, rectangle.Bottom - 1 ) );
      this.DrawDottedLine( color1, color2, new Point( rectangle.Left, rectangle.Bottom - 2 ), new Point( rectangle.Left, rectangle.Top + 1 ) );
    }

    /// <summary>
    /// Empty or Transparent colors are kept as they are; others get nearest-color mapping and
    /// opacity-scaled alpha. The 50% hatch alternates the two colors pixel by pixel.
    /// </summary>
    public void DrawDottedLine( Color color1, Color color2, Point point1, Point point2 )
    {
      if( color1 != Color.Empty && color1 != Color.Transparent )
        color1 = Color.FromArgb( ( int )( color1.A * m_opacity ), m_graphics.GetNearestColor( color1 ) );

      if( color2 != Color.Empty && color2 != Color.Transparent )
        color2 = Color.FromArgb( ( int )( color2.A * m_opacity ), m_graphics.GetNearestColor( color2 ) );

      using( HatchBrush brush = new HatchBrush( HatchStyle.Percent50, color1, color2 ) )
      {
        // The line becomes a 1-pixel-thick rectangle along its longer axis starting at the smaller
        // coordinates, e.g. (5,3)-(2,3) gives (2, 3, 4, 1); a diagonal line is drawn axis-aligned.
        Rectangle rectangleLine = new Rectangle( new Point( Math.Min( point1.X, point2.X ), Math.Min( point1.Y, point2.Y ) ), Size.Empty );

        if( Math.Abs( point1.X - point2.X ) > Math.Abs( point1.Y - point2.Y ) )
          rectangleLine.Size = new Size( Math.Abs( point1.X - point2.X ) + 1, 1 );
        else
          rectangleLine.Size = new Size( 1, Math.Abs( point1.Y - point2.Y ) + 1 );

        m_graphics.FillRectangle( brush, rectangleLine );
      }
    }

    /// <summary>
    /// Paints color2 diagonal lines every second pixel over a color1 background and copies the
    /// result unscaled onto the rectangle. Opacity is not applied here.
    /// </summary>
    internal void FillShadeRectangle( Rectangle rectangle, Color color1, Color color2 )
    {
      if( rectangle.Width <= 0 || rectangle.Height <= 0 )
        return;

      using( Bitmap bitmap = new Bitmap( rectangle.Width, rectangle.Height ) )
      {
        using( Graphics bitmapGraphics = Graphics.FromImage( bitmap ) )
        {
          using( Pen pen = new Pen( color2 ) )
          {
            bitmapGraphics.Clear( color1 );
            // Lines run from (0, i) to (i, 0) for odd i; running i up to width plus height reaches
            // the far bottom-right corner.
            for( int i = 1; i < rectangle.Width + rectangle.Height; i += 2 )
            {
              bitmapGraphics.DrawLine( pen, new Point( 0, i ), new Point( i, 0 ) );
            }
          }
          m_graphics.DrawImageUnscaled( bitmap, rectangle );
        }
      }
    }

    /// <summary>
    /// CombineMode.Exclude removes the rectangle from the current clip, so later drawing skips that
    /// area rather than being confined to it.
    /// </summary>
    public void SetClip( Rectangle rectangle )
    {
      m_graphics.SetClip( rectangle, CombineMode.Exclude );
    }

    public void DrawInvertedFlatBorder( Rectangle rectangle )
    {
      this.DrawBorder( SystemColors.ControlDarkDark, SystemColors.ControlLightLight, rectangle );
    }

    public void DrawInvertedFlatBorder()
    {
      DrawInvertedFlatBorder( m_bounds );
    }

    public void DrawFlatBorder()
    {
      DrawFlatBorder( m_bounds );
    }

    public void Draw3DBorder()
    {
      Draw3DBorder( m_bounds );
    }

    public void DrawSunkenBorder()
    {
      DrawSunkenBorder( m_bounds );
    }

    /// <summary>
    /// Two nested rings: the outer one darker on top-left, the inner one inset by 1 pixel and
    /// darker still on top-left.
    /// </summary>
    public void DrawSunkenBorder( Rectangle rectangle )
    {
      this.DrawBorder( SystemColors.ControlDark, SystemColors.ControlLightLight, rectangle );
      Rectangle rectangle2 = new Rectangle( rectangle.Left + 1, rectangle.Top + 1, rectangle.Width - 2, rectangle.Height - 2 );
      this.DrawBorder( SystemColors.ControlDarkDark, SystemColors.ControlLight, rectangle2 );
    }

    /// <summary>
    /// A raised look: flat border outside, then a ControlLight/ControlDark ring inset by 1 pixel.
    /// </summary>
    public void Draw3DBorder( Rectangle rectangle )
    {
      this.DrawFlatBorder( rectangle );
      rectangle = new Rectangle( rectangle.Left + 1, rectangle.Top + 1, rectangle.Width - 2, rectangle.Height - 2 );
      this.DrawBorder( SystemColors.ControlLight, SystemColors.ControlDark, rectangle );
    }

    public void DrawFlatBorder( Rectangle rectangle )
    {
      this.DrawBorder( SystemColors.ControlLightLight, SystemColors.ControlDarkDark, rectangle );
    }

    /// <summary>
    /// Returns for rectangles under 2x2. The bottom and right lines are drawn last and also cover
    /// the bottom-left and top-right corner pixels, so those corners end up in rightBottomColor.
    /// </summary>
    public void DrawBorder( Color leftTopColor, Color rightBottomColor, Rectangle rectangle )
    {
      if( rectangle.Width < 2 || rectangle.Height < 2 )
        return;

      this.DrawLine( leftTopColor, new Point( rectangle.Left, rectangle.Top ), new Point( rectangle.Right - 1, rectangle.Top ) );
      this.DrawLine( leftTopColor, new Point( rectangle.Left, rectangle.Top + 1 ), new Point( rectangle.Left, rectangle.Bottom - 1 ) );
      this.DrawLine( rightBottomColor, new Point( rectangle.Left, rectangle.Bottom - 1 ), new Point( rectangle.Right - 1, rectangle.Bottom - 1 ) );
      this.DrawLine( rightBottomColor, new Point( rectangle.Right - 1, rectangle.Top ), new Point( rectangle.Right - 1, rectangle.Bottom - 1 ) );
    }

    /// <summary>
    /// Uses one diagonal per 4 pixels of the smaller side, e.g. a 16x16 rectangle gives min(15, 16)
    /// / 4 = 3 groups anchored at the bottom-right corner.
    /// </summary>
    public void DrawSizeGrip( Rectangle rectangle, Color backColor )
    {
      int iSize = Math.Min( rectangle.Height - 1, rectangle.Width );
      int iLines = iSize / 4;

      using( Pen pen2 = new Pen( m_graphics.GetNearestColor( backColor.Dark( 0.31f ) ) ) )
      {
        using( Pen pen3 = new Pen( ControlPaint.LightLight( backColor ) ) )
        {
          //Draw Diagonal lines
          for( int i = iLines; i != 0; i-- )
          {
            int offset = i * 4;
            m_graphics.DrawLine( pen3, rectangle.Right - offset, rectangle.Bottom - 2, rectangle.Right - 1, rectangle.Bottom - offset - 1 );

          }

          //Draw Diagonal Dark lines
          for( int i = iLines; i != 0; i-- )
          {
            int offset = i * 4 - 1;
            m_graphics.DrawLine( pen2, rectangle.Right - offset, rectangle.Bottom - 2, rectangle.Right - 1, rectangle.Bottom - offset - 1 );

            offset--;
            m_graphics.DrawLine( pen2, rectangle.Right - offset, rectangle.Bottom - 2, rectangle.Right - 1, rectangle.Bottom - offset - 1 );
          }
        }
      }
    }

    /// <summary>
    /// 10000 is used as a practically unlimited wrap width.
    /// </summary>
    public int GetStringHeight( string text )
    {
      return GetStringHeight( text, 10000 );
    }

    /// <summary>
    /// Returns 0 without a font, for empty text or for widths under 10; otherwise the measured
    /// height truncated to an int.
    /// </summary>
    public int GetStringHeight( string text, int width )
    {
      if( text == null )
        throw new ArgumentNullException( "text" );

      if( this.Font == null || text.Length == 0 || width < 10 )
        return 0;

      return ( int )m_graphics.MeasureString( text, m_font, width, m_stringFormat ).Height;
    }

    /// <summary>
    /// Line height of the font on this device, rounded up, independent of any text.
    /// </summary>
    public int GetStringHeight()
    {
      if( m_font == null )
        return 0;

      return ( int )Math.Ceiling( m_font.GetHeight( m_graphics ) );
    }

    /// <summary>
    /// Returns 0 without a font or for empty text; the measured width plus one pixel, truncated.
    /// </summary>
    public int GetStringWidth( string text )
    {
      if( text == null )
        throw new ArgumentNullException( "text" );

      if( m_font == null || text.Length == 0 )
        return 0;

      //+ 1 to fix incomplete painting (...) of string
      return ( int )( FontUtils.MeasureString( m_graphics, text, m_font, m_stringFormat ).Width + 1 );
    }

    /// <summary>
    /// Stays Point.Empty here; it is only exposed through OffsetTransform.
    /// </summary>
    Point m_offsetTransform = Point.Empty;
    /// <summary>
    /// Valid range 0 to 1, enforced by the Opacity setter; multiplied into every alpha the draw
    /// methods compute.
    /// </summary>
    double m_opacity = 1;
    bool m_showFocusCues = false;

    bool m_drawImageDisabled = false;

    int m_imageIndex = -1;

    Color m_foreColor = SystemColors.ControlText;
    Font m_font = null;
    StringFormat m_stringFormat = new StringFormat();
    Theme m_theme = null;
    /// <summary>
    /// Default area for the draw overloads that take no rectangle.
    /// </summary>
    Rectangle m_bounds = Rectangle.Empty;

    Graphics m_graphics = null;
    SmartControl m_smartControl = null;
  }
}
