using System;
using System.ComponentModel;
using System.Drawing;
using Xceed.SmartUI;
using Xunit;

namespace Xceed.SmartUI.Tests
{
	// Xceed's licensing cannot be had here, and its stand-in refuses every check and every key.
	public class LicenceTests
	{
		/// <summary>
		/// A minimal subclass that exists only so SmartControl's constructor runs. It accepts every
		/// UI style.
		/// </summary>
		private class TestControl : SmartControl
		{
			protected override bool IsUIStyleSupported( Xceed.SmartUI.UIStyle.UIStyle style )
			{
				return true;
			}

			protected override Type[] PreferredSmartItemTypes
			{
				get
				{
					return new Type[] { typeof( TestItem ) };
				}
			}
		}

		private class TestItem : SmartItem
		{
			protected override Size CalculateSize( Graphics graphics, Font font, StringFormat format )
			{
				return Size.Empty;
			}

			protected override void PaintForeground( SmartItemPaintEventArgs e )
			{
			}
		}

		// The constructor sets the keyboard hook through the win32 stand-in before the licence check.
		[Fact]
		public void SmartControlIsRefused()
		{
			Assert.Throws<LicenseException>( () => new TestControl() );
		}

		[Fact]
		public void SmartItemIsRefused()
		{
			// Every CheckLicense call throws, so building an item is expected to fail as well.
			Assert.Throws<LicenseException>( () => new TestItem() );
		}

		[Fact]
		public void LicenseKeyIsRefused()
		{
			Assert.Throws<LicenseException>( () => Licenser.LicenseKey = "ANY-KEY" );
		}
	}
}
