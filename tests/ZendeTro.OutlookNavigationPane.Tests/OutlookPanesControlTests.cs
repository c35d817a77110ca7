/*
 * Tests the panes control on a shown 200x400 control that holds four panes, A to D. The tests
 * drive it through its protected mouse handlers by reflection. They read back which panes are
 * painted as buttons or as tray icons by hit-testing a 4-pixel grid. The constructor builds a
 * fresh form, control and panes for each test, and Dispose disposes the form. The assembly
 * attribute runs the tests one at a time, so windows that are shown and screen pixels that are
 * read never overlap between tests.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZendeTro.OutlookPanes;
using ZendeTro.OutlookPanes.Collections;
using ZendeTro.OutlookPanes.Drawing;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class OutlookPanesControlTests : IDisposable
{
	// 200x400: header 0-26, buttons of 32 above the tray at 368, splitter 7 above the buttons
	Form form = new Form();
	OutlookPanesControl control = new OutlookPanesControl();
	OutlookPane a = new OutlookPane("A"), b = new OutlookPane("B"), c = new OutlookPane("C"), d = new OutlookPane("D");

	public OutlookPanesControlTests()
	{
		control.Bounds = new Rectangle(0, 0, 200, 400);
		control.Panes.AddRange(new OutlookPane[] { a, b, c, d });
		form.ClientSize = new Size(300, 450);
		form.Controls.Add(control);
		form.Show();
	}

	public void Dispose()
	{
		form.Dispose();
	}

	/// <summary>
	/// Calls Control.OnMouseDown, OnMouseMove or OnMouseUp by name with a single left-button event
	/// at the given point, skipping real input.
	/// </summary>
	static void Mouse(Control control, string what, int x, int y)
	{
		typeof(Control).GetMethod("OnMouse" + what, BindingFlags.NonPublic | BindingFlags.Instance)
			.Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
	}

	/// <summary>
	/// The grid is scanned row by row, so stacked buttons come out top to bottom and tray icons
	/// left to right, each pane once at its first hit.
	/// </summary>
	ArrayList Panes(PaintedRectangleKind kind)
	{
		ArrayList result = new ArrayList();
		for(int y = 0; y < control.Height; y += 4)
			for(int x = 0; x < control.Width; x += 4)
			{
				object state;
				if(control.HitTest(kind, new Point(x, y), out state) && !result.Contains(state))
					result.Add(state);
			}
		return result;
	}

	[Fact]
	public void ClickOnAButtonOrATrayIconSelectsItsPaneAndShowsOnlyIt()
	{
		// With four buttons, stacked upward from the tray at 368, the buttons start at 240: A
		// 240-272, B 272-304, C 304-336, D 336-368; the splitter is 233-240.
		int changed = 0;
		control.SelectedIndexChanged += delegate { changed++; };
		Assert.Same(a, control.SelectedPane);
		Assert.Equal(new object[] { a, b, c, d }, Panes(PaintedRectangleKind.Clickable).ToArray());

		// y 282 falls in B's button.
		Mouse(control, "Down", 10, 250 + 32);
		Assert.Same(b, control.SelectedPane);
		Assert.Equal(1, changed);
		Assert.True(((Control)b).Visible);
		Assert.False(((Control)a).Visible);
		// B fills from the header's bottom at 26 down to the splitter top at 233, so its height is
		// 207.
		Assert.Equal(new Rectangle(0, 26, 200, 240 - 7 - 26), b.Bounds);

		// dragging the splitter down by two buttons moves C and D into the tray
		Mouse(control, "Down", 100, 236);
		// 236 is inside the splitter band; 64 pixels is two buttons, so only A and B keep buttons.
		Mouse(control, "Move", 100, 236 + 64);
		Mouse(control, "Up", 100, 236 + 64);
		Assert.Equal(new object[] { a, b }, Panes(PaintedRectangleKind.Clickable).ToArray());
		Assert.Equal(new object[] { c, d }, Panes(PaintedRectangleKind.Collapsed).ToArray());
		// y 380 is in the tray, and x 10 hits its first icon, C.
		Mouse(control, "Down", 10, 380);
		Assert.Same(c, control.SelectedPane);
		Assert.Equal(2, changed);
	}

	[Fact]
	public void AbortKeepsTheSelectedPane()
	{
		SelectedIndexChangingEventArgs seen = null;
		// The handler sees old index 0 and new index 2, then aborts, so A stays selected.
		control.SelectedIndexChanging += (sender, e) => { seen = e; e.Abort = true; };
		control.SelectedIndex = 2;
		Assert.Equal(0, seen.OldIndex);
		Assert.Equal(2, seen.NewIndex);
		Assert.Same(a, control.SelectedPane);
	}

	[Fact]
	public void AnInvisiblePaneGetsNeitherButtonNorIcon()
	{
		b.Visible = false;
		Assert.Equal(new object[] { a, c, d }, Panes(PaintedRectangleKind.Clickable).ToArray());
		// With no buttons, every visible pane moves to the tray, and hidden B still gets no icon.
		control.SetLargeButtonCount(0);
		Assert.Equal(new object[] { a, c, d }, Panes(PaintedRectangleKind.Collapsed).ToArray());
	}

	[Fact]
	public void TheSelectedPanesMinimumHeightLimitsTheButtons()
	{
		// 85 pixels leave room for two buttons of 32, so C and D go to the tray.
		a.MinimumHeight = 250; // (368 - 26 - 7 - 250) / 32 = 2
		Assert.Equal(new object[] { a, b }, Panes(PaintedRectangleKind.Clickable).ToArray());
		Assert.Equal(new object[] { c, d }, Panes(PaintedRectangleKind.Collapsed).ToArray());
		Assert.True(a.Height >= 250);
		Assert.Throws<ArgumentException>(() => a.MinimumHeight = -1);
	}

	[Fact]
	public void ThePanesCollectionIsTheChildControls()
	{
		OutlookPaneCollectionFromControlCollection panes = control.Panes;
		Assert.Equal(4, panes.Count);
		Assert.Equal(2, panes.IndexOf(c));
		OutlookPane e = new OutlookPane("E");
		// Setting index 0 replaces the child control at 0, and the selection, which was at index
		// 0, becomes E.
		panes[0] = e;
		Assert.Same(e, control.Controls[0]);
		Assert.Same(e, control.SelectedPane);
		OutlookPane[] copy = new OutlookPane[4];
		((ICollection)panes).CopyTo(copy, 0);
		Assert.Equal(new OutlookPane[] { e, b, c, d }, copy);
		panes.Remove(b);
		Assert.False(panes.Contains(b));
		ArrayList enumerated = new ArrayList();
		foreach(OutlookPane pane in panes)
			enumerated.Add(pane);
		Assert.Equal(new object[] { e, c, d }, enumerated.ToArray());
		panes.Clear();
		Assert.Equal(0, control.Controls.Count);
		Assert.Null(control.SelectedPane);

		Assert.Throws<ArgumentNullException>(() => panes.Add(null));
		Assert.Throws<ArgumentException>(() => ((IList)panes).Add("not a pane"));
		Assert.Throws<NotSupportedException>(() => ((IList)panes).Insert(0, a));
		Assert.Throws<ArgumentNullException>(() => new OutlookPaneCollectionFromControlCollection(null));
	}

	[Fact]
	public void AManualOutlookPaneCollectionFindsPanesByTitle()
	{
		OutlookPaneCollection panes = new OutlookPaneCollection();
		panes.AddRange(new OutlookPane[] { a, b });
		panes.Insert(1, c);
		Assert.Same(c, panes["C"]);
		Assert.Null(panes["X"]);
		Assert.Equal(2, panes.IndexOf(b));
		panes.Remove(c);
		Assert.False(panes.Contains(c));
	}

	[Fact]
	public void SelectingOutsideThePanesFails()
	{
		Assert.Throws<ArgumentOutOfRangeException>(() => control.SelectedIndex = 4);
		Assert.Throws<ArgumentException>(() => control.SelectedPane = new OutlookPane());
		Assert.Throws<ArgumentException>(() => a.SmallImageIndex = -2);
		Assert.Throws<ArgumentException>(() => a.LargeImageIndex = -2);
	}

	[Fact]
	public void TheDesignerAddsAndRemovesPanesAndSelectsOnClick()
	{
		DesignSurface surface = new DesignSurface();
		surface.BeginLoad(typeof(Form));
		IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
		OutlookPanesControl designed = (OutlookPanesControl)host.CreateComponent(typeof(OutlookPanesControl));
		designed.Bounds = new Rectangle(0, 0, 200, 400);
		((Form)host.RootComponent).Controls.Add(designed);
		IDesigner designer = host.GetDesigner(designed);
		DesignerVerbCollection verbs = designer.Verbs;
		verbs[0].Invoke();
		verbs[0].Invoke();
		Assert.Equal(2, designed.Panes.Count);
		OutlookPane second = designed.Panes[1];
		Assert.Equal(second.Name, second.Title);

		ISelectionService selection = (ISelectionService)surface.GetService(typeof(ISelectionService));
		selection.SetSelectedComponents(new object[] { designed });
		// 0x0201 is WM_LBUTTONDOWN; lParam packs y in the high word and x in the low word, so the
		// point is (10, 352), the middle of the lower of the two buttons, the second pane's.
		Message click = Message.Create(designed.Handle, 0x0201, IntPtr.Zero, (IntPtr)((368 - 16) << 16 | 10));
		object[] args = new object[] { click };
		designer.GetType().GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(designer, args);
		Assert.Same(second, designed.SelectedPane);
		Assert.Same(second, selection.PrimarySelection);

		// Removing the selected second pane leaves the first selected.
		verbs[1].Invoke();
		Assert.Equal(1, designed.Panes.Count);
		Assert.Equal(0, designed.SelectedIndex);
		// the pane's own designer frames the selected pane and removes it
		selection.SetSelectedComponents(new object[] { designed.Panes[0] });
		Assert.True(designed.Panes[0].paintAdornments);
		host.GetDesigner(designed.Panes[0]).Verbs[0].Invoke();
		Assert.Equal(0, designed.Panes.Count);
		surface.Dispose();
	}

	[Fact]
	public void TheColorSchemeReachesAMatchParentHeaderPanel()
	{
		OutlookPaneHeaderPanel header = new OutlookPaneHeaderPanel();
		header.TopLineColor = Color.Red;
		a.Controls.Add(header);
		// The private field is read directly, to see which colour the scheme actually applied.
		FieldInfo topLine = typeof(OutlookPaneHeaderPanel).GetField("topLineColor", BindingFlags.NonPublic | BindingFlags.Instance);
		control.ColorScheme = ColorScheme.Custom;
		Assert.Equal(Color.Red, topLine.GetValue(header));
		control.ColorScheme = ColorScheme.Automatic;
		Assert.NotEqual(Color.Red, topLine.GetValue(header));
		// A header with its own Custom scheme keeps Red through both scheme changes on the
		// control.
		header.ColorScheme = OutlookPaneHeaderPanelColorScheme.Custom;
		control.ColorScheme = ColorScheme.Custom;
		control.ColorScheme = ColorScheme.Automatic;
		Assert.Equal(Color.Red, topLine.GetValue(header));
		Assert.Throws<ArgumentException>(() => header.HeaderHeight = 0);
		Assert.Throws<ArgumentException>(() => header.ImageIndex = -2);
	}

	// Under Mono the header is drawn and the client area moved through X, in events that come back later
	static bool Eventually(Func<bool> condition)
	{
		// Polls up to 100 times, 20 ms apart (about two seconds), pumping messages between tries.
		for(int i = 0; i < 100 && !condition(); i++)
		{
			System.Threading.Thread.Sleep(20);
			Application.DoEvents();
		}
		return condition();
	}

	[Fact]
	public void TheHeaderPanelDrawsItsHeaderAboveItsClientArea()
	{
		OutlookPaneHeaderPanel header = new OutlookPaneHeaderPanel();
		header.Bounds = new Rectangle(200, 0, 100, 100);
		header.ColorScheme = OutlookPaneHeaderPanelColorScheme.Custom;
		header.HeaderType = HeaderType.SingleLine;
		header.SingleLineColor = Color.Red;
		form.Controls.Add(header);
		Application.DoEvents();
		header.HeaderHeight = 40;
		// A 40-pixel header leaves 60 of the 100 pixels as client area, which begins at (200, 40)
		// in form coordinates.
		Assert.True(Eventually(() => header.ClientSize.Height == 60));
		Assert.Equal(new Point(200, 40), form.PointToClient(header.PointToScreen(Point.Empty)));
		using(Bitmap screen = new Bitmap(1, 1))
		using(Graphics g = Graphics.FromImage(screen))
		{
			Func<bool> headerIsColor = delegate
			{
				// Form point (250, 20) lies inside the 40-pixel header band.
				g.CopyFromScreen(form.PointToScreen(new Point(250, 20)), Point.Empty, screen.Size);
				return screen.GetPixel(0, 0).ToArgb() == header.SingleLineColor.ToArgb();
			};
			Assert.True(Eventually(headerIsColor));
			header.SingleLineColor = Color.Blue;
			Assert.True(Eventually(headerIsColor));
		}
	}

	[Fact]
	public void TheTypeConverterBuildsIconTrayOptionsFromTheGrid()
	{
		TypeConverter converter = TypeDescriptor.GetConverter(typeof(IconTrayOptions));
		Assert.Equal("(Icontray options)", converter.ConvertTo(control.IconTrayOptions, typeof(string)));
		PropertyDescriptorCollection properties = converter.GetProperties(control.IconTrayOptions);
		Assert.Equal("EnablePopupMenu", properties[0].Name);
		Assert.Equal("SelectedColor", properties[9].Name);
		Hashtable values = new Hashtable();
		foreach(PropertyDescriptor property in properties)
			values[property.Name] = property.GetValue(control.IconTrayOptions);
		values["ShowHints"] = false;
		values["ShowMoreButtonsMenuitemText"] = "More";
		// Every value comes from the grid except the two overridden, so the Fewer text keeps its
		// default.
		IconTrayOptions options = (IconTrayOptions)converter.CreateInstance(values);
		Assert.False(options.ShowHints);
		Assert.Equal("More", options.ShowMoreButtonsMenuitemText);
		Assert.Equal("Show Fewer Buttons", options.ShowFewerButtonsMenuitemText);
	}

	[Fact]
	public void TheChevronMenuShowsMoreOrFewerButtonsAndTogglesPanes()
	{
		control.IconTrayOptions.EnablePopupMenu = false;
		// (190, 380) is the chevron at the right end of the tray; with the popup menu disabled no
		// menu is built.
		Mouse(control, "Down", 190, 380);
		Assert.Null(control.iconTrayMenu);

		control.IconTrayOptions.EnablePopupMenu = true;
		control.IconTrayOptions.ShowOptionsMenuItem = false;
		Mouse(control, "Down", 190, 380);
		ToolStripItemCollection items = control.iconTrayMenu.Items;
		Assert.Equal(new string[] { "Show More Buttons", "Show Fewer Buttons", "Add or Remove Buttons" },
			new string[] { items[0].Text, items[1].Text, items[2].Text });
		// Show More is disabled because all four panes already have buttons; Show Fewer then takes
		// D's button away.
		Assert.False(items[0].Enabled); // all four buttons shown
		items[1].PerformClick();
		Assert.Equal(new object[] { a, b, c }, Panes(PaintedRectangleKind.Clickable).ToArray());

		ToolStripMenuItem addOrRemove = (ToolStripMenuItem)items[2];
		// Entry 1 of Add or Remove is B; unchecking it hides B.
		Assert.True(((ToolStripMenuItem)addOrRemove.DropDownItems[1]).Checked);
		addOrRemove.DropDownItems[1].PerformClick();
		Assert.False(b.Visible);
		Assert.Equal(new object[] { a, c, d }, Panes(PaintedRectangleKind.Clickable).ToArray());

		control.SetLargeButtonCount(0);
		control.IconTrayOptions.ShowOptionsMenuItem = true;
		Mouse(control, "Down", 190, 380);
		items = control.iconTrayMenu.Items;
		Assert.False(items[1].Enabled);
		// With the options item shown it takes index 2, which moves Add or Remove to index 3.
		Assert.Equal("Navigation Pane Options...", items[2].Text);
		Assert.False(((ToolStripMenuItem)((ToolStripMenuItem)items[3]).DropDownItems[1]).Checked);
	}

	[Fact]
	public void TheOptionsDialogReordersAndHidesPanesOnOkOnly()
	{
		using(NavigationPaneOptionsDialog dialog = new NavigationPaneOptionsDialog(control))
		{
			dialog.Show();
			dialog.paneList.SelectedIndex = 2;
			dialog.moveUpButton.PerformClick();
			dialog.paneList.SetItemChecked(0, false);
			dialog.cancelButton.PerformClick();
		}
		// Cancel throws away the move and the uncheck, so order and visibility stay as they were.
		Assert.Equal(new object[] { a, b, c, d }, control.GetPanes());
		Assert.True(a.Visible);

		using(NavigationPaneOptionsDialog dialog = new NavigationPaneOptionsDialog(control))
		{
			dialog.Show();
			dialog.paneList.SelectedIndex = 2;
			// Moving C up gives A, C, B, D; then moving A down gives C, A, B, D, and unchecking
			// index 2 hides B.
			dialog.moveUpButton.PerformClick();
			dialog.paneList.SelectedIndex = 0;
			dialog.moveDownButton.PerformClick();
			dialog.paneList.SetItemChecked(2, false);
			dialog.okButton.PerformClick();
		}
		Assert.Equal(new object[] { c, a, b, d }, control.GetPanes());
		Assert.False(b.Visible);
		Assert.Equal(new object[] { c, a, d }, Panes(PaintedRectangleKind.Clickable).ToArray());
	}

	[Fact]
	public void HintsNameTheTrayIconsAndTheChevron()
	{
		control.SetLargeButtonCount(2);
		Mouse(control, "Move", 10, 380);
		// With two buttons, C and D go to the tray, and the icon at x 10 is C's.
		Assert.Equal("C", control.toolTip.GetToolTip(control));
		Mouse(control, "Move", 190, 380);
		Assert.Equal("Configure buttons", control.toolTip.GetToolTip(control));
		control.IconTrayOptions.ShowHints = false;
		Mouse(control, "Move", 10, 380);
		Assert.Equal("", control.toolTip.GetToolTip(control));
	}

	[Fact]
	public void ANewIconTrayOptionsRepaintsWithItsColors()
	{
		int invalidated = 0;
		control.Invalidated += delegate { invalidated++; };
		IconTrayOptions options = new IconTrayOptions();
		options.SelectedColor = Color.Blue;
		options.HighlightColor = Color.Red;
		control.IconTrayOptions = options;
		Assert.True(invalidated > 0);
		// y 314 is C's button, so C is hovered; A's button at 240-272 is the selected one.
		Mouse(control, "Move", 100, 250 + 64);
		using(Bitmap bitmap = new Bitmap(200, 400))
		{
			control.DrawToBitmap(bitmap, new Rectangle(0, 0, 200, 400));
			Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(190, 250).ToArgb());
			Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(190, 250 + 64).ToArgb());
			// B's button at 282 is neither hovered nor selected, so it must not show the hover
			// colour.
			Assert.NotEqual(Color.Red.ToArgb(), bitmap.GetPixel(190, 250 + 32).ToArgb());
		}
	}
}
