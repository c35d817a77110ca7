/*
 * A rectangle tagged with a kind and an optional state object. The designer's hit tests use the
 * state to map a clicked area back to a pane. FindRectangle compares State by reference together
 * with Kind.
 */
using System;
using System.Drawing;

namespace ZendeTro.OutlookPanes.Drawing
{
	/// <summary>
	/// A painted area of a given kind, optionally tied to a state object.
	/// </summary>
	internal class PaintedRectangle
	{
		public PaintedRectangle()
		{
			
		}
		public PaintedRectangle(PaintedRectangleKind kind, Rectangle rectangle)
		{
			this.kind = kind;
			this.rectangle = rectangle;
		}
		public PaintedRectangle(PaintedRectangleKind kind, Rectangle rectangle, object state)
		{
			this.kind = kind;
			this.rectangle = rectangle;
			this.state = state;
		}
		private PaintedRectangleKind kind;
		public PaintedRectangleKind Kind 
		{
			get 
			{
				return kind;
			}
			set 
			{
				kind = value;
			}
		}
		private Rectangle rectangle;
		public Rectangle Rectangle 
		{
			get 
			{
				return rectangle;
			}
			set 
			{
				rectangle = value;
			}
		}
		/// <summary>
		/// Stays null when either of the shorter constructors is used.
		/// </summary>
		private object state = null;
		public object State 
		{
			get 
			{
				return state;
			}
			set 
			{
				state = value;
			}
		}
		/// <summary>
		/// Rectangle.Contains includes the left and top edges but not the right and bottom ones;
		/// for example, (0,0,10,10) contains (0,0) but not (10,5).
		/// </summary>
		public bool Contains(Point pt)
		{
			return this.rectangle.Contains(pt);
		}
		public bool Contains(int x, int y)
		{
			return this.rectangle.Contains(x, y);
		}
	}
}
