namespace ZendeTro.OutlookPanes.Drawing
{
	/// <summary>
	/// The kinds of area that the OutlookPanesControl paints and hit-tests.
	/// </summary>
	internal enum PaintedRectangleKind
	{
		/// <summary>The strip showing the title of the selected pane.</summary>
		Header,
		/// <summary>The grip that is dragged to show more or fewer large buttons.</summary>
		Splitter,
		/// <summary>The large button of a pane.</summary>
		Clickable,
		/// <summary>The icon of a pane in the icon tray.</summary>
		Collapsed,
		/// <summary>The chevron at the right end of the icon tray.</summary>
		Chevron
	}
}
