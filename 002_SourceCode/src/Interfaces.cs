using System;
using System.Windows.Forms;

namespace Xceed.SmartUI
{
	/// <summary>
	/// An accessible object that returns the sibling before or after one of its children.
	/// </summary>
	internal interface IAccessibleChildNavigationSupport
	{
		AccessibleObject NavigateTo( AccessibleObject referenceChild, AccessibleNavigation direction );
	}

	/// <summary>
	/// A SmartItem that is clicked by a keyboard shortcut.
	/// </summary>
	public interface IShortcut
	{
		Shortcut Shortcut
		{
			get;
		}

		/// <summary>
		/// The text of the shortcut; never null.
		/// </summary>
		string ShortcutText
		{
			get;
		}
	}

	/// <summary>
	/// A SmartItem whose child items are shown only while it is expanded.
	/// </summary>
	public interface IExpandable
	{
		bool Expanded
		{
			get;
		}
	}
}
