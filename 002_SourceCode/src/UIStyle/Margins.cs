/*
 * An immutable set of four side widths compared by value. Empty is all zeros, and IsEmpty compares
 * against it.
 */
using System;

namespace Xceed.SmartUI.UIStyle
{
	/// <summary>
	/// The widths of the four sides around a rectangle.
	/// </summary>
	public struct Margins
	{
		public static readonly Margins Empty = new Margins( 0, 0, 0, 0 );

		public Margins( int left, int top, int right, int bottom )
		{
			m_left = left;
			m_top = top;
			m_right = right;
			m_bottom = bottom;
		}

		public int Left
		{
			get
			{
				return m_left;
			}
		}

		public int Top
		{
			get
			{
				return m_top;
			}
		}

		public int Right
		{
			get
			{
				return m_right;
			}
		}

		public int Bottom
		{
			get
			{
				return m_bottom;
			}
		}

		public bool IsEmpty
		{
			get
			{
				return ( this == Margins.Empty );
			}
		}

		/// <summary>
		/// Two Margins are equal only when all four sides are equal. Equals uses this for a boxed
		/// Margins and returns false for any other type.
		/// </summary>
		public static bool operator ==( Margins margins1, Margins margins2 )
		{
			return ( margins1.m_left == margins2.m_left ) && ( margins1.m_top == margins2.m_top ) &&
				( margins1.m_right == margins2.m_right ) && ( margins1.m_bottom == margins2.m_bottom );
		}

		public static bool operator !=( Margins margins1, Margins margins2 )
		{
			return !( margins1 == margins2 );
		}

		public override bool Equals( object obj )
		{
			return ( obj is Margins ) && ( this == ( Margins )obj );
		}

		public override int GetHashCode()
		{
			// Each side is shifted into its own byte, so (1, 1, 0, 0) hashes to 1 ^ 256 = 257.
			// Values above 255 overlap the bits of other sides, which can only cause hash
			// collisions.
			return m_left ^ ( m_top << 8 ) ^ ( m_right << 16 ) ^ ( m_bottom << 24 );
		}

		private int m_left;
		private int m_top;
		private int m_right;
		private int m_bottom;
	}
}
