using System;

namespace Xceed.SmartUI.UIStyle
{
	/// <summary>
	/// The visual style of a SmartControl and its SmartItems.
	/// </summary>
	public enum UIStyle
	{
		Office2003,
		Office2007,
		Office2010,
		UIStyle2000,
		UIStyleXP
	}

	/// <summary>
	/// The colours a Theme hands out.
	/// </summary>
	public enum ThemeColor
	{
		Background,
		Border,
		Text,
		DisabledText,
		Highlight,
		HighlightText
	}

	/// <summary>
	/// The parts a Theme can draw with a skin. The scroll-bar parts are named by ScrollBars.Button, Shaft and Thumb.
	/// </summary>
	public enum ThemePart
	{
		None,
		ProgressBar,
		ProgressBarContent,
		ExpandItemCollapsed,
		ExpandItemExpanded,
		ScrollLeftButton, ScrollLeftButtonDisabled, ScrollLeftButtonDown, ScrollLeftButtonOver,
		ScrollUpButton, ScrollUpButtonDisabled, ScrollUpButtonDown, ScrollUpButtonOver,
		ScrollRightButton, ScrollRightButtonDisabled, ScrollRightButtonDown, ScrollRightButtonOver,
		ScrollDownButton, ScrollDownButtonDisabled, ScrollDownButtonDown, ScrollDownButtonOver,
		ScrollShaft, ScrollShaftDisabled, ScrollShaftDown, ScrollShaftOver,
		ScrollShaftVertical, ScrollShaftVerticalDisabled, ScrollShaftVerticalDown, ScrollShaftVerticalOver,
		ScrollThumb, ScrollThumbDisabled, ScrollThumbDown, ScrollThumbOver,
		ScrollThumbVertical, ScrollThumbVerticalDisabled, ScrollThumbVerticalDown, ScrollThumbVerticalOver
	}
}
