/*
 * Lays out, paints and handles the mouse for a navigation pane. From the top down it holds a
 * header with the selected pane's title, the selected pane itself, a splitter, a stack of large
 * buttons and an icon tray ending in a chevron. OnLayout works out every painted area into
 * paintedRectangles, and OnPaint, both HitTest methods and the mouse handlers only read that list.
 * Any change to the panes, the selection, the size or the button count must therefore go through
 * PerformLayout before painting and hit-testing match it. The panes are the child controls
 * themselves, and a change of selection raises SelectedIndexChanging, which can abort it, before
 * SelectedIndexChanged.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZendeTro.OutlookPanes.Collections;
using ZendeTro.OutlookPanes.Designers;
using ZendeTro.OutlookPanes.Drawing;

namespace ZendeTro.OutlookPanes
{
	/// <summary>
	/// An Outlook 2003-style navigation pane: the selected OutlookPane above a large button
	/// for each pane that fits and an icon tray with the others.
	/// </summary>
	[Designer(typeof(OutlookPanesDesigner))]
	[DefaultEvent("SelectedIndexChanged")]
	public class OutlookPanesControl : Control
	{
		/// <summary>
		/// Pixel sizes that OnLayout stacks upward from the bottom edge (tray, buttons, splitter)
		/// and downward from the top (header), so changing one moves every area between them.
		/// </summary>
		private const int headerHeight = 26;
		private const int splitterHeight = 7;
		private const int buttonHeight = 32;
		private const int trayHeight = 32;
		private const int trayIconWidth = 24;
		private const int chevronWidth = 18;

		private OutlookPaneCollectionFromControlCollection panes;
		/// <summary>
		/// Held as the pane object rather than an index, so SelectedIndex looks its position up in
		/// Controls each time and stays correct when panes are reordered.
		/// </summary>
		private OutlookPane selectedPane = null;
		private ImageList smallImageList = null;
		private ImageList largeImageList = null;
		private ColorScheme colorScheme = ColorScheme.Automatic;
		private IconTrayOptions iconTrayOptions = new IconTrayOptions();
		/// <summary>
		/// Rebuilt in full by each OnLayout in the order header, splitter, buttons, tray icons,
		/// chevron; both HitTest methods return the first area that contains the point.
		/// </summary>
		private PaintedRectangleCollection paintedRectangles = new PaintedRectangleCollection();
		internal ToolTip toolTip = new ToolTip();
		internal ContextMenuStrip iconTrayMenu = null;
		/// <summary>
		/// The number of large buttons asked for. int.MaxValue shows as many as fit until
		/// SetLargeButtonCount stores a value, which it clamps to the maximumButtons of that
		/// moment.
		/// </summary>
		private int largeButtonCount = int.MaxValue;
		/// <summary>
		/// shownButtons is what OnLayout actually gave buttons; maximumButtons is how many would
		/// fit with the current height and visible panes.
		/// </summary>
		private int shownButtons = 0;
		private int maximumButtons = 0;
		/// <summary>
		/// Guards OnLayout against re-entry, since it sets bounds and visibility on child panes,
		/// which can ask for layout again.
		/// </summary>
		private bool inLayout = false;
		private bool dragging = false;
		/// <summary>
		/// Mouse Y and shownButtons recorded when a splitter drag starts; OnMouseMove measures from
		/// them rather than from the previous move.
		/// </summary>
		private int dragStartY;
		private int dragStartCount;
		/// <summary>
		/// The State of the area under the mouse (a pane or chevronState), or null over the header,
		/// the splitter or nothing; OnPaint compares each area's State to it to pick the highlight
		/// color.
		/// </summary>
		private object hoverState = null;
		/// <summary>
		/// A private sentinel that gives the chevron a State distinct from every pane, so it can be
		/// hovered and highlighted the same way.
		/// </summary>
		private readonly object chevronState = new object();

		public OutlookPanesControl()
		{
			// User painting with double buffering draws the whole control in OnPaint without
			// flicker; ResizeRedraw repaints on every size change.
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			panes = new OutlookPaneCollectionFromControlCollection(this);
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				// The tooltip and the latest tray menu are created by this control and disposed
				// with it.
				toolTip.Dispose();
				if(iconTrayMenu != null)
					iconTrayMenu.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override Size DefaultSize
		{
			get
			{
				return new Size(180, 400);
			}
		}

		#region Events
		/// <summary>
		/// Occurs before the selected pane changes; setting Abort keeps the current one.
		/// </summary>
		[Category("Behavior")]
		public event EventHandler<SelectedIndexChangingEventArgs> SelectedIndexChanging;

		/// <summary>
		/// Occurs when the selected pane has changed.
		/// </summary>
		[Category("Behavior")]
		public event EventHandler SelectedIndexChanged;
		#endregion Events

		#region Public Properties
		/// <summary>
		/// The panes of the control, which are its child controls.
		/// </summary>
		[Category("Behavior")]
		[Description("The panes of the control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public OutlookPaneCollectionFromControlCollection Panes
		{
			get
			{
				return panes;
			}
		}

		/// <summary>
		/// The index of the selected pane, or -1 when there is none.
		/// </summary>
		[Category("Behavior")]
		[Description("The index of the selected pane.")]
		[DefaultValue(-1)]
		public int SelectedIndex
		{
			get
			{
				return selectedPane == null ? -1 : Controls.IndexOf(selectedPane);
			}
			set
			{
				// -1 is accepted and clears the selection; any index outside Controls throws
				// before an event is raised.
				if(value < -1 || value >= Controls.Count)
					throw new ArgumentOutOfRangeException("value", "SelectedIndex must be -1 (no pane) or the index of a pane.");
				int oldIndex = SelectedIndex;
				// Setting the current index raises no events.
				if(value == oldIndex)
					return;
				if(SelectedIndexChanging != null)
				{
					SelectedIndexChangingEventArgs args = new SelectedIndexChangingEventArgs(oldIndex, value);
					SelectedIndexChanging(this, args);
					if(args.Abort)
						return;
				}
				// The layout runs before SelectedIndexChanged, so handlers already see the new
				// pane sized and shown.
				selectedPane = value == -1 ? null : GetOutlookPane(value);
				PerformLayout();
				if(SelectedIndexChanged != null)
					SelectedIndexChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The selected pane, or null when there is none.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public OutlookPane SelectedPane
		{
			get
			{
				return selectedPane;
			}
			set
			{
				int index = Controls.IndexOf(value);
				if(value != null && index == -1)
					throw new ArgumentException("The pane is not a pane of this control.");
				// Routed through SelectedIndex so SelectedIndexChanging can abort a change made
				// through this property too.
				SelectedIndex = index;
			}
		}

		/// <summary>
		/// The images of the panes in the icon tray (see OutlookPane.SmallImageIndex).
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(null)]
		public ImageList SmallImageList
		{
			get
			{
				return smallImageList;
			}
			set
			{
				smallImageList = value;
				// Images do not change any area's size, so a repaint is enough without a layout.
				Invalidate();
			}
		}

		/// <summary>
		/// The images of the large buttons of the panes (see OutlookPane.LargeImageIndex).
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(null)]
		public ImageList LargeImageList
		{
			get
			{
				return largeImageList;
			}
			set
			{
				largeImageList = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Automatic paints with the theme or system colors, Custom with BackColor and ForeColor.
		/// OutlookPaneHeaderPanels inside the panes that match their parent follow it.
		/// </summary>
		[Category("Appearance")]
		[Description("Specifies whether to paint with BackColor and ForeColor or with an automatic (based on theme or systemcolors) colorscheme.")]
		[DefaultValue(ColorScheme.Automatic)]
		public ColorScheme ColorScheme
		{
			get
			{
				return colorScheme;
			}
			set
			{
				colorScheme = value;
				// Only header panels that are direct children of a pane are refreshed; deeper ones
				// are not reached by this loop.
				foreach(Control pane in Controls)
				{
					foreach(Control control in pane.Controls)
					{
						if(control is OutlookPaneHeaderPanel)
							((OutlookPaneHeaderPanel)control).InternalRefreshColorScheme();
					}
				}
				Invalidate();
			}
		}

		/// <summary>
		/// What the icon tray offers: its menu, hints and colors.
		/// </summary>
		[Category("Behavior")]
		[Description("Specifies the options of the icon tray.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public IconTrayOptions IconTrayOptions
		{
			get
			{
				return iconTrayOptions;
			}
			set
			{
				// Only replacing the whole options object repaints here; setting its properties
				// afterwards causes no repaint by itself.
				iconTrayOptions = value;
				Invalidate();
			}
		}
		#endregion Public Properties

		#region Panes
		internal OutlookPane GetOutlookPane(int index)
		{
			// Every child control is cast to OutlookPane, here and in OnControlAdded and
			// OnControlRemoved, so adding a control of another type throws InvalidCastException.
			return (OutlookPane)Controls[index];
		}

		internal void SetOutlookPane(int index, OutlookPane pane)
		{
			// Removing the selected pane makes OnControlRemoved select index 0; wasSelected lets
			// the new pane be selected again once it sits at the old index.
			bool wasSelected = GetOutlookPane(index) == selectedPane;
			Controls.RemoveAt(index);
			// Add appends at the end, so SetChildIndex moves the pane back into place; for
			// example, replacing index 1 of 3 adds it at 2 and then moves it to 1.
			Controls.Add(pane);
			Controls.SetChildIndex(pane, index);
			if(wasSelected)
				SelectedPane = pane;
		}

		internal void RemoveAllPanes()
		{
			// Each removed pane goes through OnControlRemoved, which drops its handler and updates
			// the selection.
			Controls.Clear();
		}

		internal object[] GetPanes()
		{
			OutlookPane[] result = new OutlookPane[Controls.Count];
			// Returns a copy of the panes in child order, typed as object[].
			Controls.CopyTo(result, 0);
			return result;
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			((OutlookPane)e.Control).PropertyChange += new PropertyChangeEventHandler(OnPanePropertyChange);
			// The first pane added to an empty control becomes the selected one.
			if(selectedPane == null)
				SelectedPane = (OutlookPane)e.Control;
			PerformLayout();
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			base.OnControlRemoved(e);
			((OutlookPane)e.Control).PropertyChange -= new PropertyChangeEventHandler(OnPanePropertyChange);
			if(e.Control == selectedPane)
			{
				// Clearing selectedPane first makes SelectedIndex read -1, so the
				// SelectedIndexChanging event that follows reports -1 as the old index.
				selectedPane = null;
				// With panes left the first one is selected through SelectedIndex, with both
				// events; with none left, only SelectedIndexChanged is raised.
				if(Controls.Count > 0)
					SelectedIndex = 0;
				else if(SelectedIndexChanged != null)
					SelectedIndexChanged(this, EventArgs.Empty);
			}
			PerformLayout();
		}

		private void OnPanePropertyChange(object sender, OutlookPaneProperty property)
		{
			PerformLayout();
		}

		private ArrayList GetVisiblePanes()
		{
			ArrayList result = new ArrayList();
			foreach(OutlookPane pane in Controls)
			{
				// Visible is read through the OutlookPane type, while OnLayout sets the Control's
				// Visible through a cast, so whether a pane gets a button or icon is kept apart
				// from whether its control is shown.
				if(pane.Visible)
					result.Add(pane);
			}
			return result;
		}

		/// <summary>
		/// Shows the given number of large buttons, as far as they fit.
		/// </summary>
		internal void SetLargeButtonCount(int count)
		{
			// Clamps to 0..maximumButtons; with a maximum of 4, a count of 7 stores 4 and a count
			// of -1 stores 0.
			largeButtonCount = Math.Max(0, Math.Min(count, maximumButtons));
			PerformLayout();
		}
		#endregion Panes

		#region Layout and hit-testing
		protected override void OnLayout(LayoutEventArgs levent)
		{
			if(inLayout)
				return;
			inLayout = true;
			try
			{
				ArrayList visiblePanes = GetVisiblePanes();
				Rectangle client = ClientRectangle;
				int trayTop = client.Bottom - trayHeight;
				// The selected pane's MinimumHeight is kept free, so buttons give way to it first.
				int minimumHeight = selectedPane != null ? selectedPane.MinimumHeight : 0;
				// Example: a height of 400 puts trayTop at 368; with a minimum of 100, fit = (368
				// - 26 - 7 - 100) / 32 = 7. With 5 visible panes, 5 buttons start at 368 - 160 =
				// 208 and the pane gets 26..201. Math.Max keeps fit at 0 when the control is too
				// short.
				int fit = Math.Max(0, (trayTop - headerHeight - splitterHeight - minimumHeight) / buttonHeight);
				maximumButtons = Math.Min(visiblePanes.Count, fit);
				shownButtons = Math.Min(largeButtonCount, maximumButtons);
				int buttonsTop = trayTop - shownButtons * buttonHeight;

				paintedRectangles.Clear();
				paintedRectangles.Add(new PaintedRectangle(PaintedRectangleKind.Header, new Rectangle(0, 0, client.Width, headerHeight), selectedPane));
				paintedRectangles.Add(new PaintedRectangle(PaintedRectangleKind.Splitter, new Rectangle(0, buttonsTop - splitterHeight, client.Width, splitterHeight)));
				for(int i = 0; i < shownButtons; i++)
					paintedRectangles.Add(new PaintedRectangle(PaintedRectangleKind.Clickable, new Rectangle(0, buttonsTop + i * buttonHeight, client.Width, buttonHeight), visiblePanes[i]));
				int x = 4;
				// Tray icons are placed from x = 4 while they end before the chevron. With a width
				// of 180 the chevron starts at 162, so icons fit at x = 4, 28, 52, 76, 100 and
				// 124, and any further panes get no area.
				for(int i = shownButtons; i < visiblePanes.Count && x + trayIconWidth <= client.Width - chevronWidth; i++, x += trayIconWidth)
					paintedRectangles.Add(new PaintedRectangle(PaintedRectangleKind.Collapsed, new Rectangle(x, trayTop, trayIconWidth, trayHeight), visiblePanes[i]));
				paintedRectangles.Add(new PaintedRectangle(PaintedRectangleKind.Chevron, new Rectangle(client.Width - chevronWidth, trayTop, chevronWidth, trayHeight), chevronState));

				// Only the selected pane is sized into the space between header and splitter and
				// made visible; every other pane control is hidden.
				foreach(OutlookPane pane in Controls)
				{
					if(pane == selectedPane)
						pane.SetBounds(0, headerHeight, client.Width, Math.Max(0, buttonsTop - splitterHeight - headerHeight));
					((Control)pane).Visible = pane == selectedPane;
				}
			}
			finally
			{
				// The guard is reset even if the layout throws, so later layouts are not blocked.
				inLayout = false;
			}
			// Repaints because the painted areas have just been replaced.
			Invalidate();
		}

		/// <summary>
		/// Returns whether the point lies in a painted area of the given kind, and that area's pane.
		/// </summary>
		internal bool HitTest(PaintedRectangleKind kind, Point point, out object state)
		{
			foreach(PaintedRectangle rectangle in paintedRectangles)
			{
				// State is the pane for buttons and icons, chevronState for the chevron, the
				// selected pane for the header, and null for the splitter.
				if(rectangle.Kind == kind && rectangle.Contains(point))
				{
					state = rectangle.State;
					return true;
				}
			}
			state = null;
			return false;
		}

		private PaintedRectangle HitTest(Point point)
		{
			foreach(PaintedRectangle rectangle in paintedRectangles)
			{
				if(rectangle.Contains(point))
					return rectangle;
			}
			return null;
		}
		#endregion Layout and hit-testing

		#region Mouse
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			PaintedRectangle hit = HitTest(new Point(e.X, e.Y));
			// The hit is worked out before the button check, but only a left press on a painted
			// area acts.
			if(e.Button != MouseButtons.Left || hit == null)
				return;
			switch(hit.Kind)
			{
				case PaintedRectangleKind.Splitter:
					dragging = true;
					dragStartY = e.Y;
					dragStartCount = shownButtons;
					break;
				case PaintedRectangleKind.Clickable:
				case PaintedRectangleKind.Collapsed:
					// Both large buttons and tray icons carry their pane as State; selecting
					// through SelectedPane lets SelectedIndexChanging abort it.
					SelectedPane = (OutlookPane)hit.State;
					break;
				case PaintedRectangleKind.Chevron:
					if(iconTrayOptions.EnablePopupMenu)
						ShowIconTrayMenu(new Point(hit.Rectangle.Right, hit.Rectangle.Top));
					break;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if(dragging)
			{
				// Dragging up adds buttons. Example: starting with 3 and moving up 70 px gives 3 +
				// 70 / 32 = 5; moving down 40 px gives 3 + (-40 / 32) = 2, because integer
				// division truncates toward zero. SetLargeButtonCount then clamps the result.
				SetLargeButtonCount(dragStartCount + (dragStartY - e.Y) / buttonHeight);
				return;
			}
			PaintedRectangle hit = HitTest(new Point(e.X, e.Y));
			Cursor = hit != null && hit.Kind == PaintedRectangleKind.Splitter ? Cursors.SizeNS : Cursors.Default;
			object state = hit == null || hit.Kind == PaintedRectangleKind.Header || hit.Kind == PaintedRectangleKind.Splitter ? null : hit.State;
			// Nothing else changes while the mouse stays over the same target, so the tooltip is
			// not reset and no repaint happens on every move.
			if(state == hoverState)
				return;
			hoverState = state;
			string hint = null;
			if(hit != null && hit.Kind == PaintedRectangleKind.Collapsed)
				hint = ((OutlookPane)hit.State).Title;
			else if(hit != null && hit.Kind == PaintedRectangleKind.Chevron)
				hint = iconTrayOptions.ConfigureButtonsHintText;
			// Only tray icons (pane title) and the chevron have hints; everything else clears the
			// tooltip.
			toolTip.SetToolTip(this, iconTrayOptions.ShowHints ? hint : null);
			Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			dragging = false;
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			hoverState = null;
			Invalidate();
		}
		#endregion Mouse

		#region Icon tray menu
		private void ShowIconTrayMenu(Point location)
		{
			// The menu is rebuilt on each open so its enabled states and pane list match the
			// current layout; the previous one is disposed first.
			if(iconTrayMenu != null)
				iconTrayMenu.Dispose();
			iconTrayMenu = new ContextMenuStrip();
			// The handlers read shownButtons when clicked, not when the menu is built.
			ToolStripMenuItem more = new ToolStripMenuItem(iconTrayOptions.ShowMoreButtonsMenuitemText, null, delegate { SetLargeButtonCount(shownButtons + 1); });
			more.Enabled = shownButtons < maximumButtons;
			ToolStripMenuItem fewer = new ToolStripMenuItem(iconTrayOptions.ShowFewerButtonsMenuitemText, null, delegate { SetLargeButtonCount(shownButtons - 1); });
			fewer.Enabled = shownButtons > 0;
			iconTrayMenu.Items.Add(more);
			iconTrayMenu.Items.Add(fewer);
			if(iconTrayOptions.ShowOptionsMenuItem)
				iconTrayMenu.Items.Add(iconTrayOptions.NavigationPaneOptionsMenuitemText, null, delegate { ShowOptionsDialog(); });
			ToolStripMenuItem addOrRemove = new ToolStripMenuItem(iconTrayOptions.AddOrRemoveButtonsMenuitemText);
			foreach(OutlookPane pane in Controls)
			{
				// A copy per iteration, so each item's handler toggles its own pane under any
				// language version's foreach capture rule.
				OutlookPane target = pane;
				// Flipping the pane's own Visible decides whether GetVisiblePanes gives it a
				// button or icon.
				ToolStripMenuItem item = new ToolStripMenuItem(pane.Title, null, delegate { target.Visible = !target.Visible; });
				item.Checked = pane.Visible;
				addOrRemove.DropDownItems.Add(item);
			}
			iconTrayMenu.Items.Add(addOrRemove);
			iconTrayMenu.Show(this, location);
		}

		private void ShowOptionsDialog()
		{
			using(NavigationPaneOptionsDialog dialog = new NavigationPaneOptionsDialog(this))
			{
				dialog.ShowDialog(this);
			}
		}
		#endregion Icon tray menu

		#region Painting
		private void GetColors(out Color light, out Color dark, out Color border, out Color text)
		{
			// Custom derives all four colors from BackColor and ForeColor; otherwise the
			// professional tool strip colors apply under an active visual style, and plain system
			// colors apply without one.
			if(colorScheme == ColorScheme.Custom)
			{
				light = ControlPaint.LightLight(BackColor);
				dark = BackColor;
				border = ControlPaint.Dark(BackColor);
				text = ForeColor;
			}
			else if(ThemeFunctions.ThemeIsActive())
			{
				light = ProfessionalColors.ToolStripGradientBegin;
				dark = ProfessionalColors.ToolStripGradientEnd;
				border = ProfessionalColors.ToolStripBorder;
				text = SystemColors.ControlText;
			}
			else
			{
				light = SystemColors.ControlLightLight;
				dark = SystemColors.Control;
				border = SystemColors.ControlDark;
				text = SystemColors.ControlText;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Color light, dark, border, text;
			GetColors(out light, out dark, out border, out text);
			Graphics g = e.Graphics;
			g.Clear(dark);
			// Fonts, brush, pen and format are made per paint and disposed at its end.
			using(Font boldFont = new Font(Font, FontStyle.Bold))
			using(Font headerFont = new Font(Font.FontFamily, 12, FontStyle.Bold))
			using(Brush textBrush = new SolidBrush(text))
			using(Pen borderPen = new Pen(border))
			using(StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
			{
				format.LineAlignment = StringAlignment.Center;
				format.Trimming = StringTrimming.EllipsisCharacter;
				foreach(PaintedRectangle painted in paintedRectangles)
				{
					Rectangle r = painted.Rectangle;
					// Areas with no width or height, such as those of a control shrunk to nothing,
					// are skipped.
					if(r.Width <= 0 || r.Height <= 0)
						continue;
					OutlookPane pane = painted.State as OutlookPane;
					Color back1 = light, back2 = dark;
					// The selected color wins over the hover color; an area that is both gets
					// SelectedColor. The header always keeps the gradient.
					if(painted.Kind != PaintedRectangleKind.Header && pane != null && pane == selectedPane)
						back1 = back2 = iconTrayOptions.SelectedColor;
					else if(painted.Kind != PaintedRectangleKind.Header && painted.State != null && painted.State == hoverState)
						back1 = back2 = iconTrayOptions.HighlightColor;
					// Everything except tray icons gets a vertical light-to-dark gradient and a
					// border line on its top edge; icons get a flat fill.
					if(painted.Kind != PaintedRectangleKind.Collapsed)
					{
						using(LinearGradientBrush b = new LinearGradientBrush(r, back1, back2, 90))
							g.FillRectangle(b, r);
						g.DrawLine(borderPen, r.Left, r.Top, r.Right, r.Top);
					}
					else
					{
						using(Brush b = new SolidBrush(back1))
							g.FillRectangle(b, r);
					}
					switch(painted.Kind)
					{
						case PaintedRectangleKind.Header:
							if(pane != null)
								g.DrawString(pane.Title, headerFont, textBrush, new Rectangle(r.X + 4, r.Y, r.Width - 8, r.Height), format);
							break;
						case PaintedRectangleKind.Splitter:
							// Five 2x2 dots, 4 px apart, centered on the splitter.
							for(int i = -2; i <= 2; i++)
								g.FillRectangle(textBrush, r.X + r.Width / 2 + i * 4, r.Y + 3, 2, 2);
							break;
						case PaintedRectangleKind.Clickable:
							DrawPaneImage(g, pane.LargeIcon, largeImageList, pane.LargeImageIndex, new Rectangle(r.X + 6, r.Y + 4, 24, 24));
							g.DrawString(pane.Title, boldFont, textBrush, new Rectangle(r.X + 36, r.Y, r.Width - 40, r.Height), format);
							break;
						case PaintedRectangleKind.Collapsed:
							DrawPaneImage(g, pane.SmallIcon, smallImageList, pane.SmallImageIndex, new Rectangle(r.X + 4, r.Y + 8, 16, 16));
							break;
						case PaintedRectangleKind.Chevron:
							g.DrawString("\u00bb", boldFont, textBrush, r.X + 3, r.Y + 9);
							break;
					}
				}
			}
		}

		/// <summary>
		/// A pane's own icon is preferred over the image list; an index outside the list draws
		/// nothing.
		/// </summary>
		private void DrawPaneImage(Graphics g, Icon icon, ImageList imageList, int imageIndex, Rectangle r)
		{
			if(icon != null)
				g.DrawIcon(icon, r);
			else if(imageList != null && imageIndex >= 0 && imageIndex < imageList.Images.Count)
				g.DrawImage(imageList.Images[imageIndex], r);
		}
		#endregion Painting
	}
}
