/*
 * Filters a SmartItemCollection lazily, walking the items again each time it is enumerated. It
 * yields either the visible items or the items that match Type, and can also search the child
 * items.
 */
using System;
using System.Collections;

namespace Xceed.SmartUI
{
	/// <summary>
	/// A filtered view over a SmartItemCollection, evaluated each time it is enumerated.
	/// </summary>
	public class SmartItemList : IEnumerable
	{
		public enum EnumeratorType
		{
			VisibleSmartItems,
			SmartItemsFromType,
			SmartItemsFromTypeWithChildItems
		}

		internal SmartItemList()
		{
		}

		internal SmartItemList( SmartItemCollection items, EnumeratorType type )
		{
			m_items = items;
			m_enumeratorType = type;
		}

		internal bool Inherit
		{
			set
			{
				m_inherit = value;
			}
		}

		internal Type Type
		{
			set
			{
				m_type = value;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return this.Enumerate( m_items ).GetEnumerator();
		}

		private IEnumerable Enumerate( SmartItemCollection items )
		{
			// A null collection yields nothing, so a list made with the parameterless constructor
			// is empty.
			if( items == null )
				yield break;

			foreach( SmartItem item in items )
			{
				if( item == null )
					continue;

				if( m_enumeratorType == EnumeratorType.VisibleSmartItems )
				{
					if( item.IsVisible )
						yield return item;

					continue;
				}

				// When Inherit is true, subclasses of Type also match. When it is false, only
				// items whose type is exactly Type match.
				if( m_inherit ? m_type.IsInstanceOfType( item ) : ( item.GetType() == m_type ) )
					yield return item;

				// Child items are searched whether or not their parent matched, depth-first, right
				// after the parent.
				if( m_enumeratorType == EnumeratorType.SmartItemsFromTypeWithChildItems )
				{
					foreach( SmartItem child in this.Enumerate( item.Items ) )
						yield return child;
				}
			}
		}

		private SmartItemCollection m_items;
		private EnumeratorType m_enumeratorType;
		private bool m_inherit;
		private Type m_type;
	}
}
