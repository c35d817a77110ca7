/*
 * Hands out system colours and bitmap skins for ThemeParts. The constructor keeps only the
 * resource assembly. SmartSkin loads a part's bitmap the first time it is asked for, looking first
 * in the resource assembly and then in this class's own assembly. It caches the result, including
 * a null when nothing was found, until ClearSkins or Dispose disposes the skins and empties the
 * cache.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using Xceed.SmartUI.UIStyle.SmartSkins;

namespace Xceed.SmartUI.UIStyle
{
	/// <summary>
	/// The colours and skins of one UIStyle: system colours, whatever the style, and no skin art of its own.
	/// A ThemePart's skin is the bitmap resource of that name
	/// (for example "MyStyles.ScrollUpButton.png") in the resource assembly, else in Xceed.SmartUI, if any.
	/// </summary>
	internal class Theme : IDisposable
	{
		public Theme( UIStyle style, Assembly resourceAssembly )
		{
			m_resourceAssembly = resourceAssembly;
		}

		/// <summary>
		/// Returns true as soon as the name of any ThemePart other than None matches a resource in
		/// the assembly.
		/// </summary>
		public static bool ValidateResourceAssembly( Assembly assembly )
		{
			foreach( string part in Enum.GetNames( typeof( ThemePart ) ) )
			{
				if( Theme.FindResource( assembly, part ) != null )
					return true;
			}

			return false;
		}

		public Margins ProgressBarContentMargins
		{
			get
			{
				return Margins.Empty;
			}
		}

		public Color GetThemeColor( ThemeColor themeColor )
		{
			switch( themeColor )
			{
				case ThemeColor.Border:
					return SystemColors.ControlDark;
				case ThemeColor.Text:
					return SystemColors.ControlText;
				case ThemeColor.DisabledText:
					return SystemColors.GrayText;
				case ThemeColor.Highlight:
					return SystemColors.Highlight;
				case ThemeColor.HighlightText:
					return SystemColors.HighlightText;
				default:
					// Background and any value not listed above get SystemColors.Control.
					return SystemColors.Control;
			}
		}

		public SmartSkin SmartSkin( ThemePart part )
		{
			// The check uses ContainsKey rather than a null test, so a part already found to have
			// no bitmap is not searched for again.
			if( !m_skins.ContainsKey( part ) )
			{
				Bitmap bitmap = Theme.LoadBitmap( m_resourceAssembly, part );

				if( bitmap == null )
					bitmap = Theme.LoadBitmap( typeof( Theme ).Assembly, part );

				m_skins[ part ] = ( bitmap != null ) ? new BitmapSkin( bitmap, true ) : null;
			}

			return m_skins[ part ] as SmartSkin;
		}

		public void ClearSkins()
		{
			foreach( IDisposable skin in m_skins.Values )
			{
				if( skin != null )
					skin.Dispose();
			}

			m_skins.Clear();
		}

		public void Dispose()
		{
			this.ClearSkins();
		}

		private static Bitmap LoadBitmap( Assembly assembly, ThemePart part )
		{
			string name = Theme.FindResource( assembly, part.ToString() );

			// The manifest resource stream is passed straight to the Bitmap and is not disposed
			// here.
			return ( name != null ) ? new Bitmap( assembly.GetManifestResourceStream( name ) ) : null;
		}

		private static string FindResource( Assembly assembly, string part )
		{
			// A null assembly or the None part never matches a resource.
			if( assembly != null && part != ThemePart.None.ToString() )
			{
				foreach( string name in assembly.GetManifestResourceNames() )
				{
					// Prefixing "." makes the part match only whole dotted segments:
					// ".MyStyles.ScrollUpButton" ends with ".ScrollUpButton", but
					// ".MyStyles.ScrollUpButtonDown" does not. The first matching resource name
					// wins.
					if( ( "." + Path.GetFileNameWithoutExtension( name ) ).EndsWith( "." + part ) )
						return name;
				}
			}

			return null;
		}

		private Assembly m_resourceAssembly;
		private Hashtable m_skins = new Hashtable();
	}
}
