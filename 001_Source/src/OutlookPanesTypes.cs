using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms.VisualStyles;

namespace ZendeTro.OutlookPanes
{
	/// <summary>
	/// Tells the OutlookPanesControl that a property of one of its panes changed.
	/// </summary>
	internal delegate void PropertyChangeEventHandler(object sender, OutlookPaneProperty property);

	/// <summary>
	/// The properties of an OutlookPane that affect the OutlookPanesControl.
	/// </summary>
	internal enum OutlookPaneProperty
	{
		Title,
		Image,
		MinimumHeight,
		Visible
	}

	/// <summary>
	/// The look of the header of an OutlookPaneHeaderPanel.
	/// </summary>
	public enum HeaderType
	{
		Gradient,
		GradientNoLines,
		SingleLine
	}

	/// <summary>
	/// Where an OutlookPaneHeaderPanel takes its colors from.
	/// </summary>
	public enum OutlookPaneHeaderPanelColorScheme
	{
		/// <summary>As the OutlookPanesControl holding its pane, else Automatic.</summary>
		MatchParent,
		/// <summary>From the theme or the system colors.</summary>
		Automatic,
		/// <summary>From the custom colors of the panel.</summary>
		Custom
	}

	/// <summary>
	/// Where an OutlookPanesControl takes its colors from.
	/// </summary>
	public enum ColorScheme
	{
		/// <summary>From the theme or the system colors.</summary>
		Automatic,
		/// <summary>From BackColor and ForeColor.</summary>
		Custom
	}

	internal class ThemeFunctions
	{
		/// <summary>
		/// Returns whether a visual style is on.
		/// </summary>
		public static bool ThemeIsActive()
		{
			return VisualStyleInformation.IsEnabledByUser;
		}
	}

	/// <summary>
	/// What the icon tray of an OutlookPanesControl offers.
	/// </summary>
	[TypeConverter(typeof(ZendeTro.OutlookPanes.Design.IconTrayOptionsTypeConverter))]
	public class IconTrayOptions
	{
		private bool enablePopupMenu = true;
		private bool showHints = true;
		private bool showOptionsMenuItem = true;
		private string addOrRemoveButtonsMenuitemText = "Add or Remove Buttons";
		private string showFewerButtonsMenuitemText = "Show Fewer Buttons";
		private string showMoreButtonsMenuitemText = "Show More Buttons";
		private string configureButtonsHintText = "Configure buttons";
		private string navigationPaneOptionsMenuitemText = "Navigation Pane Options...";
		private Color highlightColor = Color.FromArgb(255, 238, 194);
		private Color selectedColor = Color.FromArgb(255, 192, 111);

		[DefaultValue(true)]
		[Description("Specifies whether a click on the chevron opens the menu of the icon tray.")]
		public bool EnablePopupMenu
		{
			get { return enablePopupMenu; }
			set { enablePopupMenu = value; }
		}

		[DefaultValue(true)]
		[Description("Specifies whether the icons and the chevron of the icon tray show hints.")]
		public bool ShowHints
		{
			get { return showHints; }
			set { showHints = value; }
		}

		[DefaultValue(true)]
		[Description("Specifies whether the menu of the icon tray offers the navigation pane options.")]
		public bool ShowOptionsMenuItem
		{
			get { return showOptionsMenuItem; }
			set { showOptionsMenuItem = value; }
		}

		[DefaultValue("Add or Remove Buttons")]
		[Localizable(true)]
		public string AddOrRemoveButtonsMenuitemText
		{
			get { return addOrRemoveButtonsMenuitemText; }
			set { addOrRemoveButtonsMenuitemText = value; }
		}

		[DefaultValue("Show Fewer Buttons")]
		[Localizable(true)]
		public string ShowFewerButtonsMenuitemText
		{
			get { return showFewerButtonsMenuitemText; }
			set { showFewerButtonsMenuitemText = value; }
		}

		[DefaultValue("Show More Buttons")]
		[Localizable(true)]
		public string ShowMoreButtonsMenuitemText
		{
			get { return showMoreButtonsMenuitemText; }
			set { showMoreButtonsMenuitemText = value; }
		}

		[DefaultValue("Configure buttons")]
		[Localizable(true)]
		public string ConfigureButtonsHintText
		{
			get { return configureButtonsHintText; }
			set { configureButtonsHintText = value; }
		}

		[DefaultValue("Navigation Pane Options...")]
		[Localizable(true)]
		public string NavigationPaneOptionsMenuitemText
		{
			get { return navigationPaneOptionsMenuitemText; }
			set { navigationPaneOptionsMenuitemText = value; }
		}

		[Description("The color of the button or icon under the mouse.")]
		public Color HighlightColor
		{
			get { return highlightColor; }
			set { highlightColor = value; }
		}

		[Description("The color of the button or icon of the selected pane.")]
		public Color SelectedColor
		{
			get { return selectedColor; }
			set { selectedColor = value; }
		}
	}
}
