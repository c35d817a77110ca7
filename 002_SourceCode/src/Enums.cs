using System;

namespace Xceed.SmartUI
{
	/// <summary>
	/// Where a click on a SmartItem came from.
	/// </summary>
	public enum ClickSource
	{
		Mouse,
		Shortcut,
		Mnemonic,
		Code
	}

	internal enum ScrollButtonType
	{
		Left,
		Up,
		Right,
		Down
	}

	public enum MnemonicUsage
	{
		AltChar
	}

	public enum ScrollBarStyle
	{
		Standard
	}

	/// <summary>
	/// Hidden: no scroll bar is shown, but the items can still be scrolled; Never: the items are
	/// never scrolled that way (sub-items take the container's width); Auto: a scroll bar is shown when needed.
	/// </summary>
	public enum ScrollBarVisibility
	{
		Hidden,
		Never,
		Auto
	}

	public enum SmartItemState
	{
		Any,
		Selectable,
		Visible
	}

	public enum SmartItemSection
	{
		None,
		Inside,
		DropDown
	}

	public delegate void SmartItemEventHandler( object sender, SmartItemEventArgs e );

	public delegate void SmartItemClickEventHandler( object sender, SmartItemClickEventArgs e );

	public delegate void SmartItemMouseEventHandler( object sender, SmartItemMouseEventArgs e );

	public delegate void SmartItemPaintEventHandler( object sender, SmartItemPaintEventArgs e );
}

// Named by using directives only.
namespace Xceed.SmartUI.Geometry
{
}

namespace Xceed.SmartUI.Collections
{
}
