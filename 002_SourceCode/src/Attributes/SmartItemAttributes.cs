using System;

namespace Xceed.SmartUI.Attributes
{
	/// <summary>
	/// Marks the SmartItem types that go into a collection's InternalSmartItems (as scroll-bar parts) rather than its Items.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class, Inherited = true, AllowMultiple = false )]
	internal sealed class InternalSmartItemAttribute : Attribute
	{
		/// <summary>
		/// With Inherited set and one instance per class, passing false lets a subclass undo an
		/// inherited true.
		/// </summary>
		public InternalSmartItemAttribute( bool isInternal )
		{
			m_isInternal = isInternal;
		}

		public bool IsInternal
		{
			get
			{
				return m_isInternal;
			}
		}

		private bool m_isInternal;
	}

	/// <summary>
	/// Gives a SmartItem a dropdown: Type is the DropDownForm that shows its child items.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class, Inherited = true, AllowMultiple = false )]
	public sealed class DropDownAttribute : Attribute
	{
		public DropDownAttribute( Type type )
		{
			m_type = type;
		}

		public Type Type
		{
			get
			{
				return m_type;
			}
		}

		public bool CloseDropDownOnParentMouseDown
		{
			get
			{
				return m_closeDropDownOnParentMouseDown;
			}
			set
			{
				m_closeDropDownOnParentMouseDown = value;
			}
		}

		public bool LockDropDown
		{
			get
			{
				return m_lockDropDown;
			}
			set
			{
				m_lockDropDown = value;
			}
		}

		private Type m_type;
		/// <summary>
		/// By default, a mouse down on the parent closes the dropdown, and the dropdown is not
		/// locked.
		/// </summary>
		private bool m_closeDropDownOnParentMouseDown = true;
		private bool m_lockDropDown = false;
	}
}
