// Stands in for Xceed's licensing, which cannot be had here. No licence key is valid here:
// CheckLicense always throws a LicenseException, setting LicenseKey to anything but an empty
// string throws one, and nothing lets a check pass.
using System;
using System.ComponentModel;

namespace Xceed.SmartUI
{
	public static class Licenser
	{
		public static string LicenseKey
		{
			get
			{
				return String.Empty;
			}
			set
			{
				if( !String.IsNullOrEmpty( value ) )
				{
					s_keySet = true;
					throw new LicenseException( typeof( Licenser ), null, "The licence key was refused: this stand-in for Xceed's licensing accepts no key." );
				}
			}
		}

		public static bool AllowAccessibility
		{
			get
			{
				return false;
			}
		}

		public static void CheckLicense( object instance, Type type )
		{
			throw new LicenseException( type, instance, ( s_keySet ? "A licence key was set, but refused" : "No licence key was set" ) +
				": Xceed.SmartUI is not licensed here, as this stand-in for Xceed's licensing accepts no key." );
		}

		private static bool s_keySet;
	}
}

namespace Xceed.Utils.Licensing
{
	public static class XceedLicense
	{
		public static string SampleApplicationKey
		{
			get
			{
				return String.Empty;
			}
		}
	}
}
