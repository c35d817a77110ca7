using System;
using System.ComponentModel;
using System.Drawing;

namespace ZendeTro.Drawing
{
	/// <summary>
	/// The two colors of a linear gradient.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class GradientColors
	{
		/// <summary>
		/// ExpandableObjectConverter lets the property grid edit Color1 and Color2 in place; the
		/// setters only store values and repaint nothing.
		/// </summary>
		public GradientColors(Color color1, Color color2)
		{
			this.color1 = color1;
			this.color2 = color2;
		}
		private Color color1;
		private Color color2;

		/// <summary>
		/// The color the gradient starts with.
		/// </summary>
		public Color Color1
		{
			get
			{
				return color1;
			}
			set
			{
				color1 = value;
			}
		}

		/// <summary>
		/// The color the gradient ends with.
		/// </summary>
		public Color Color2
		{
			get
			{
				return color2;
			}
			set
			{
				color2 = value;
			}
		}
	}
}
