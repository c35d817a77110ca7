/*
 * A minimal SmartControl host. ExampleControl accepts every UIStyle and prefers ExampleItem, which
 * sizes itself to its measured text and draws that text middle-left. Main sets a licence key from
 * the first argument, if one is given, and runs a form with three items. If a LicenseException
 * escapes, it writes the message to standard error and returns 1.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Xceed.SmartUI;

namespace SmartUIExample
{
	// A SmartControl and a SmartItem with only their abstract members.
	public class ExampleControl : SmartControl
	{
		protected override bool IsUIStyleSupported( Xceed.SmartUI.UIStyle.UIStyle style )
		{
			return true;
		}

		protected override Type[] PreferredSmartItemTypes
		{
			get
			{
				return new Type[] { typeof( ExampleItem ) };
			}
		}
	}

	public class ExampleItem : SmartItem
	{
		public ExampleItem( string text ) : base( text )
		{
		}

		protected override Size CalculateSize( Graphics graphics, Font font, StringFormat format )
		{
			// ToSize truncates, so a measured width of 30.7 becomes 30.
			return graphics.MeasureString( this.Text, font, PointF.Empty, format ).ToSize();
		}

		protected override void PaintForeground( SmartItemPaintEventArgs e )
		{
			e.SmartPaint.DrawString( this.Text, ContentAlignment.MiddleLeft );
		}
	}

	public static class Program
	{
		// Usage: SmartUIExample.exe [licence key]
		[STAThread]
		public static int Main( string[] args )
		{
			try
			{
				if( args.Length > 0 )
					Licenser.LicenseKey = args[ 0 ];

				Form form = new Form();
				form.Text = "SmartUI example";

				ExampleControl control = new ExampleControl();
				control.Dock = DockStyle.Fill;
				control.Items.Add( new ExampleItem( "First" ) );
				control.Items.Add( new ExampleItem( "Second" ) );
				control.Items.Add( new ExampleItem( "Third" ) );
				form.Controls.Add( control );

				Application.Run( form );
				// Returns 0 once the form has been closed normally.
				return 0;
			}
			catch( LicenseException exception )
			{
				Console.Error.WriteLine( exception.Message );
				return 1;
			}
		}
	}
}
