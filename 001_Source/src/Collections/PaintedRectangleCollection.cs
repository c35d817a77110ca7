using System;
using System.Collections;



using ZendeTro.OutlookPanes.Drawing;

namespace ZendeTro.OutlookPanes.Collections
{
	/// <summary>
	/// A collection of PaintedRectangle objects
	/// </summary>
	[Serializable()]
	internal class PaintedRectangleCollection : CollectionBase 
	{


		/// <summary>
		/// Initializes a new empty instance of PaintedRectangleCollection
		/// </summary>
		public PaintedRectangleCollection() 
		{
			// empty
		}

		/// <summary>
		/// Initializes a new instance of PaintedRectangleCollection
		/// based on another PaintedRectangleCollection
		/// </summary>
		/// <param name="value">A PaintedRectangleCollection from which the contents 
		/// are copied</param>
		public PaintedRectangleCollection(PaintedRectangleCollection value) 
		{
			// Only references are copied, so both collections share the same PaintedRectangle
			// instances. A null argument throws from AddRange.
			this.AddRange(value);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PaintedRectangleCollection"/> class.
		/// </summary>
		/// <param name="value">An array of PaintedRectangle objects with which to 
		/// intialize the collection</param>
		public PaintedRectangleCollection(PaintedRectangle[] value) 
		{
			// Items are added in array order. A null array throws when Length is read, and null
			// elements are stored as they are.
			this.AddRange(value);
		}

		/// <summary>
		/// Gets the PaintedRectangle at the specified index.
		/// <para>Represents the entry at the specified index of the PaintedRectangle.</para>
		/// </summary>
		/// <param name="index">The zero-based index of the entry to locate in the collection.</param>
		/// <value>
		/// The entry at the specified index of the collection.
		/// </value>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is outside the valid range of indexes 
		/// for the collection.</exception>
		public PaintedRectangle this[int index] 
		{
			get 
			{
				// The cast throws InvalidCastException if an object of another type was added
				// through the untyped IList interface of CollectionBase.
				return ((PaintedRectangle)(List[index]));
			}
			set 
			{
				List[index] = value;
			}
		}

		/// <summary>
		/// Adds a PaintedRectangle with the specified value to the 
		/// PaintedRectangleCollection.
		/// </summary>
		/// <param name="value">The PaintedRectangle to add.</param>
		/// <returns>
		/// The index at which the new element was inserted.
		/// </returns>
		/// <seealso cref="PaintedRectangleCollection.AddRange"/>
		public int Add(PaintedRectangle value) 
		{
			return List.Add(value);
		}

		/// <summary>
		/// Copies the elements of an array to the end of the PaintedRectangleCollection.
		/// </summary>
		/// <param name="value">
		/// An array of type PaintedRectangle containing the objects to add to the collection.
		/// </param>
		/// <returns>
		/// None.
		/// </returns>
		/// <see cref="PaintedRectangleCollection.Add"/>
		public void AddRange(PaintedRectangle[] value) 
		{
			for (int i = 0; i < value.Length; i++) 
			{
				this.Add(value[i]);
			}
		}

		/// <summary>
		/// Adds the contents of another PaintedRectangleCollection to the end of the collection.
		/// </summary>
		/// <param name="value">
		/// A PaintedRectangleCollection containing the objects to add to the collection.
		/// </param>
		/// <returns>
		/// None.
		/// </returns>
		/// <see cref="PaintedRectangleCollection.Add"/>
		public void AddRange(PaintedRectangleCollection value) 
		{
			for (int i = 0; i < value.Count; i++) 
			{
				this.Add(value[i]);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the 
		/// PaintedRectangleCollection contains the specified PaintedRectangle.
		/// </summary>
		/// <param name="value">The PaintedRectangle to locate.</param>
		/// <returns>
		/// <c>true</c> if the PaintedRectangleCollection contains the specified 
		/// value; otherwise, <c>false</c>.
		/// </returns>
		/// <seealso cref="PaintedRectangleCollection.IndexOf"/>
		public bool Contains(PaintedRectangle value) 
		{
			// PaintedRectangle does not override Equals, so only the same instance matches. A
			// different object with equal Kind, Rectangle and State is not found.
			return List.Contains(value);
		}

		/// <summary>
		/// Copies the PaintedRectangleCollection values to a one-dimensional <see cref="System.Array"/> instance at the 
		/// specified index.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="System.Array"/> that is the destination of the values copied from <see cref="PaintedRectangleCollection"/>.</param>
		/// <param name="index">The index in <paramref name="array"/> where copying begins.</param>
		/// <exception cref="System.ArgumentException">
		///		<para><paramref name="array"/> is multidimensional.</para>
		///		<para>-or-</para>
		///		<para>The number of elements in the <see cref="PaintedRectangleCollection"/> is greater than
		///		the available space between <paramref name="arrayIndex"/> and the end of
		///		<paramref name="array"/>.</para>
		/// </exception>
		/// <exception cref="System.ArgumentNullException"><paramref name="array"/> is <see langword"null"/>. </exception>
		/// <exception cref="System.ArgumentOutOfRangeException"><paramref name="arrayIndex"/> is less than <paramref name="array"/>'s lowbound. </exception>
		/// <seealso cref="System.Array"/>
		public void CopyTo(PaintedRectangle[] array, int index) 
		{
			((ICollection)(this)).CopyTo(array, index);
		}

		/// <summary>
		/// Returns the first rectangle in list order whose State and Kind both match, or null if
		/// none does. State is compared with the object == operator, which compares references. A
		/// separately boxed value or an equal but distinct object therefore never matches. A null
		/// state matches rectangles whose State is null.
		/// </summary>
		public PaintedRectangle FindRectangle(object state, PaintedRectangleKind kind)
		{
			for (int i = 0; i < this.Count; i++)
			{
				if (((PaintedRectangle)(List[i])).State == state &&
					((PaintedRectangle)(List[i])).Kind == kind)
				{
					return ((PaintedRectangle)(List[i]));
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the index of a PaintedRectangle in 
		/// the PaintedRectangleCollection.
		/// </summary>
		/// <param name="value">The PaintedRectangle to locate.</param>
		/// <returns>
		/// The index of the PaintedRectangle of <paramref name="value"/> in the 
		/// <see cref="PaintedRectangleCollection"/>, if found; otherwise, -1.
		/// </returns>
		/// <see cref="PaintedRectangleCollection.Contains"/>
		public int IndexOf(PaintedRectangle value) 
		{
			// Uses the same reference matching as Contains. If one instance was added twice, the
			// index of the first occurrence is returned.
			return List.IndexOf(value);
		}

		/// <summary>
		/// Inserts a PaintedRectangle into the PaintedRectangleCollection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which
		/// <paramref name="value"/> should be inserted.</param>
		/// <param name="value">The <see cref="PaintedRectangle"/> to insert.</param>
		/// <returns>
		/// <para>None.</para>
		/// </returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than zero.</exception>
		/// <exception cref="ArgumentException">	
		/// <para><paramref name="index"/> is equal to or greater than <see cref="System.Collections.CollectionBase.Count"/>.</para>
		/// </exception>
		/// <seealso cref="PaintedRectangleCollection.Add"/>
		/// <seealso cref="PaintedRectangleCollection.AddRange"/>
		public void Insert(int index, PaintedRectangle value) 
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// Returns an enumerator that can iterate through the 
		/// PaintedRectangleCollection.
		/// </summary>
		/// <returns>An enumerator for the entire PaintedRectangleCollection.</returns>
		/// <see cref="System.Collections.IEnumerator"/>
		public new PaintedRectangleEnumerator GetEnumerator() 
		{
			// Hiding the base GetEnumerator with new gives foreach over this type typed Current
			// values. Code that goes through IEnumerable still gets the base enumerator.
			return new PaintedRectangleEnumerator(this);
		}

		/// <summary>
		/// Removes a specific PaintedRectangle from the PaintedRectangleCollection.
		/// </summary>
		/// <param name="value">The <see cref="PaintedRectangle"/> to remove 
		/// from the <see cref="PaintedRectangleCollection"/>.</param>
		/// <returns>None</returns>
		/// <exception cref="System.ArgumentException">The specified value was not found in the 
		/// PaintedRectangleCollection.</exception>
		/// <seealso cref="PaintedRectangleCollection.Contains"/>
		public void Remove(PaintedRectangle value)
		{
			// Uses the same reference matching as Contains, and only the first occurrence of an
			// instance added twice is removed.
			List.Remove(value);
		}

		#region Nested enumerator class

		/// <summary>
		/// Supports simple iteration over a PaintedRectangleCollection.
		/// </summary>
		/// <seealso cref="System.Collections.IEnumerator"/>
		public class PaintedRectangleEnumerator : IEnumerator 
		{
			private IEnumerator baseEnumerator;
			private IEnumerable temp;

			/// <summary>
			/// Initializes a new instance of the <see cref="PaintedRectangleEnumerator"/> class.
			/// </summary>
			public PaintedRectangleEnumerator(PaintedRectangleCollection mappings) 
			{
				this.temp = ((IEnumerable)(mappings));
				// This wraps the list's own enumerator, so changing the collection after this
				// point makes MoveNext and Reset throw InvalidOperationException.
				this.baseEnumerator = this.temp.GetEnumerator();
			}

			/// <summary>
			/// Gets the current <see cref="PaintedRectangle"/> element in the collection.
			/// </summary>
			public PaintedRectangle Current 
			{
				get 
				{
					// Follows the same cast rule as the indexer.
					return ((PaintedRectangle)(baseEnumerator.Current));
				}
			}

			/// <exception cref="System.InvalidOperationException">The collection was modified after the enumerator was created. </exception>
			/// <seealso cref="System.Collections.IEnumerator.Current"/>
			object IEnumerator.Current 
			{
				get 
				{
					return baseEnumerator.Current;
				}
			}

			/// <exception cref="System.InvalidOperationException">The collection was modified after the enumerator was created.</exception>
			/// <seealso cref="System.Collections.IEnumerator.MoveNext"/>
			public bool MoveNext() 
			{
				return baseEnumerator.MoveNext();
			}

			/// <summary>
			/// Advances the enumerator to the next element of the collection.
			/// </summary>
			/// <returns>
			/// <c>true</c> if the enumerator was successfully advanced to the next element; 
			/// <c>false</c> if the enumerator has passed the end of the collection.
			/// </returns>
			/// <exception cref="System.InvalidOperationException">The collection was modified after the enumerator was created.</exception>
			/// <seealso cref="System.Collections.IEnumerator.MoveNext"/>
			bool IEnumerator.MoveNext() 
			{
				return baseEnumerator.MoveNext();
			}


			/// <summary>
			/// Sets the enumerator to its initial position, 
			/// which is before the first element in the collection.
			/// </summary>
			/// <exception cref="System.InvalidOperationException">The collection was modified after the enumerator was created.</exception>
			/// <seealso cref="System.Collections.IEnumerator.Reset"/>
			public void Reset() 
			{
				baseEnumerator.Reset();
			}

			/// <exception cref="System.InvalidOperationException">The collection was modified after the enumerator was created.</exception>
			/// <seealso cref="System.Collections.IEnumerator.Reset"/>
			void IEnumerator.Reset() 
			{
				baseEnumerator.Reset();
			}
		}

		#endregion
	}
}
