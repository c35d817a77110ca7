/*
 * Turns a Panel into a control with a header strip drawn above its client area, in the window's
 * non-client region. WndProc enlarges the non-client area by HeaderHeight when Windows asks for
 * frame sizes, and on non-client paint it hands that strip to DrawHeader. The public color
 * properties store only the custom* fields, and RefreshColorScheme copies either those or theme-
 * or system-derived colors into the effective fields that DrawHeader reads. Setters and system
 * notifications call RefreshColorScheme and then ForceRedraw, which invalidates the frame so the
 * header repaints. The file also defines event data that carries an old index, a new index and a
 * settable Abort flag.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Runtime.InteropServices;
namespace ZendeTro.OutlookPanes
{
	#region OutlookPaneHeaderPanel
	/// <summary>
	/// Represents a OutlookPaneHeaderPanel.
	/// </summary>
	[DefaultEvent("Click")]

	[Description("OutlookPaneHeaderPanel Control")]
	public class OutlookPaneHeaderPanel : Panel
	{
		/// <summary>
		/// Sets defaults, sizes the non-client header and subscribes to system preference changes;
		/// Dispose removes that subscription.
		/// </summary>
		public OutlookPaneHeaderPanel()
		{
			// Set this control's required styles and disables flicker
			this.SetStyle(ControlStyles.UserPaint, true);
			// These styles affect only client-area painting; the header itself is painted from
			// WndProc on WM_NCPAINT and not in OnPaint.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);

			// Initialize properties
			headerType = HeaderType.Gradient;
			headerHeight = 19;
			customTopLineColor = Color.FromArgb(158,190,245);
			customBottomLineColor = Color.FromArgb(0,45,150);

			customSingleLineColor = Color.FromArgb(123,164,224);
			customHeaderGradientColors = new ZendeTro.Drawing.GradientColors(Color.FromArgb(196,218,250),Color.FromArgb(160,191,245));
			BackColor = SystemColors.Window;
			title = null;
			titleFont = new Font("Tahoma",8.25f);
			customTitleForeColor = Color.Black;
			subTitle = "";
			subTitleFont = new Font("Tahoma",8.25f);
			customSubTitleForeColor = Color.Black;
			icon = null;
			imageList = null;
			imageIndex = -1;
			this.Size = new Size(100,40);
			// Starting the clock now means UserPreferenceChanged ignores any notification that
			// arrives within 2.5 seconds of construction.
			lastUserPreferenceChange = DateTime.Now;
			this.colorScheme = OutlookPaneHeaderPanelColorScheme.MatchParent;

			// AutoSetHeaderHeight reads Handle, which creates the window handle right away if it
			// does not exist yet, so the frame is sized before the panel is shown.
			AutoSetHeaderHeight(headerType);
			Microsoft.Win32.SystemEvents.UserPreferenceChanged += new Microsoft.Win32.UserPreferenceChangedEventHandler(UserPreferenceChanged);
			// Parent is still null at this point, so MatchParent resolves to Automatic here;
			// OnParentChanged resolves it again once the panel is placed in a parent.
			RefreshColorScheme(colorScheme);
		}

		#region Privates
		private HeaderType headerType;
		private int headerHeight;
		/// <summary>
		/// Each custom* field holds what the public property returns, while the matching field
		/// without the prefix holds the color that is actually painted; RefreshColorScheme copies
		/// custom to effective only when the resolved scheme is Custom.
		/// </summary>
		private Color customTopLineColor;
		private Color topLineColor;
		private Color customBottomLineColor;
		private Color bottomLineColor;
		private Color customSingleLineColor;
		private Color singleLineColor;
		private ZendeTro.Drawing.GradientColors headerGradientColors;
		private ZendeTro.Drawing.GradientColors customHeaderGradientColors;
		private string title;
		private Font titleFont;
		private Color customTitleForeColor;
		private Color titleForeColor;
		private string subTitle;
		private Font subTitleFont;
		private Color customSubTitleForeColor;
		private Color subTitleForeColor;
		private Icon icon=null;
		private ImageList imageList=null;
		private int imageIndex=-1;
		/// <summary>
		/// Time of the last preference-driven refresh, used by UserPreferenceChanged to run at most
		/// one refresh per 2.5 seconds.
		/// </summary>
		private DateTime lastUserPreferenceChange;
		/// <summary>
		/// The scheme exactly as the user set it, MatchParent included; it is resolved anew on
		/// every RefreshColorScheme call and is never overwritten by the resolved value.
		/// </summary>
		private OutlookPaneHeaderPanelColorScheme colorScheme;
		#endregion Privates


		/// <summary>
		/// Paints the header into rect, which starts at the window's own top-left corner because
		/// the caller draws on a window DC. The gradient types get a vertical gradient plus text
		/// and an icon, with Gradient also drawing edge lines; SingleLine only fills the strip with
		/// singleLineColor.
		/// </summary>
		private void DrawHeader(Graphics g, Rectangle rect)
		{
			// Create the header background
			if(headerType == HeaderType.Gradient)
			{
				// An angle of 90 degrees runs the gradient from top to bottom, Color1 at the top
				// edge and Color2 at the bottom.
				using(LinearGradientBrush b = new LinearGradientBrush(rect, headerGradientColors.Color1, headerGradientColors.Color2, 90))
				{
					g.FillRectangle(b, rect);
				}
				using(Pen p = new Pen(topLineColor, 1))
				{
					g.DrawLine(p, new Point(rect.X, rect.Y), new Point(rect.Right, rect.Y));
				}
				using(Pen p = new Pen(bottomLineColor, 1))
				{
					// Bottom is exclusive, so Bottom-1 is the last pixel row that lies inside the
					// header.
					g.DrawLine(p, new Point(rect.X, rect.Bottom-1), new Point(rect.Right, rect.Bottom-1));
				}
			}
			else if(headerType == HeaderType.GradientNoLines)
			{
				using(LinearGradientBrush b = new LinearGradientBrush(rect, headerGradientColors.Color1, headerGradientColors.Color2, 90))
				{
					g.FillRectangle(b, rect);
				}
			}
			else
			{
				using(Brush b = new SolidBrush(singleLineColor))
				{
					g.FillRectangle(b, rect);
				}
			}

			// Draw icon and text
			int iconWidth = 0;
			// Receives the pixel width GetMeasuredText reports for the drawn title and stays 0
			// when there is no title, which lets the subtitle use the whole width left after the
			// icon.
			int measuredTitleWide = 0;
			if(headerType == HeaderType.Gradient || headerType == HeaderType.GradientNoLines)
			{
				try
				{	
					// An Icon takes precedence over the ImageList entry. Worked example: Width
					// 100, a 16x16 icon and HeaderHeight 19 give iconX 81 and iconY 9-8=1, which
					// is raised to the minimum of 2.
					if(this.icon != null)
					{
						int iconX = Width - this.icon.Width - 3;
						int iconY = this.HeaderHeight/2 - this.icon.Height/2;
						if(iconY < 2)
						{
							iconY = 2;
						}
						if(iconX > 1)
						{
							g.DrawIconUnstretched(this.icon, new Rectangle(new Point(iconX, iconY), new Size(this.icon.Width, this.icon.Height)));
						}
						// The icon's width is reserved for the text even when iconX is 1 or less
						// and the icon itself is not drawn.
						iconWidth = this.icon.Width;
					}
					else if(imageIndex >= 0 && imageList != null && imageIndex < imageList.Images.Count)
					{
						Image img = imageList.Images[imageIndex];
						if(img != null)
						{
							int iconX = Width - img.Width - 3;
							int iconY = this.HeaderHeight/2 - img.Height/2;
							if(iconY < 2)
							{
								iconY = 2;
							}
							if(iconX > 1)
							{
								g.DrawImageUnscaled(img, iconX, iconY);
							}
							iconWidth = img.Width;
						}
					}
				}
				catch
				{
				}

				// Title falls back to the control's Name while no title has been set, so a freshly
				// created panel shows its Name.
				string measuredTitle = this.Title;
				if(measuredTitle.Length > 0)
				{
					StringFormat sf_title = (StringFormat)StringFormat.GenericTypographic.Clone();
					sf_title.FormatFlags = StringFormatFlags.NoWrap;
					sf_title.LineAlignment = StringAlignment.Center;
					Rectangle titleRect = new Rectangle(rect.Location,rect.Size);
					titleRect.X+=4;
					// Leaves 4 pixels on the left and 4 more on the right beyond the icon: Width
					// 100 with a 16-pixel icon gives a 76-pixel title box starting at x 4.
					titleRect.Width-=iconWidth+8;
					measuredTitleWide = titleRect.Width;

					// Cuts the title down to the box width with a trailing "..." if needed, and
					// writes the measured width of the drawn text back into measuredTitleWide.
					string title = this.GetMeasuredText(g, measuredTitle, titleFont, ref measuredTitleWide, true);
					using(Brush b = new SolidBrush(this.titleForeColor))
					{
						g.DrawString(title, titleFont, b, titleRect, sf_title);
					}					
					sf_title.Dispose();
				}

				if(this.subTitle.Length > 0)
				{
					// For example, Width 100, icon 16 and a measured title of 40 leave 44 pixels;
					// the subtitle box then starts at x 40 and is 40 pixels wide.
					int availSubTitleWidth = Width - iconWidth - measuredTitleWide;

					if(availSubTitleWidth > 0)
					{
						int subTitleX = Width - iconWidth - availSubTitleWidth;
						StringFormat sf = (StringFormat)StringFormat.GenericTypographic.Clone();
						sf.FormatFlags = StringFormatFlags.NoWrap;
						sf.LineAlignment = StringAlignment.Center;
						// Far alignment right-aligns the subtitle, so it sits next to the icon and
						// any shortening removes text away from that edge.
						sf.Alignment = StringAlignment.Far;
						Rectangle subTitleRect = new Rectangle(new Point(subTitleX, rect.Y), new Size(availSubTitleWidth-4, rect.Height));

						string subTitle = this.GetMeasuredText(g, this.subTitle, subTitleFont, ref availSubTitleWidth, true);
						using(Brush b = new SolidBrush(this.subTitleForeColor))
						{
							g.DrawString(subTitle, subTitleFont, b, subTitleRect, sf);
						}					
						sf.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Returns text unchanged when it fits in width; otherwise it drops one trailing character
		/// at a time until text plus "..." fits, and returns that, or an empty string if not even
		/// one character fits. Each removed character costs one MeasureString call. On return,
		/// width holds the measured pixel width of the result with the ellipsis string appended,
		/// which callers use to place following text.
		/// </summary>
		private string GetMeasuredText(Graphics g, string text, Font font, ref int width, bool drawEndEllipses)
		{
			SizeF sz = g.MeasureString(text, font);
			string ellipses = drawEndEllipses ? "..." : "";

			if(sz.Width > width && text.Length > 0)
			{
				while(g.MeasureString(text + ellipses, font).Width > width && text.Length > 0)
				{
					text = text.Substring(0, text.Length-1);
				}
			}
			else
			{
				// In the fitting branch the reported width still includes the ellipsis string,
				// even though the text is returned without it.
				width = (int)g.MeasureString(text+ellipses, font).Width;
				return text;
			}
			width = (int)g.MeasureString(text+ellipses, font).Width;
			return text.Length > 0 ? text + ellipses : "";
		}

		/// <summary>
		/// Lets other code in this assembly make the panel resolve its scheme again, for example
		/// after the surrounding control's colors change, and repaint the header immediately.
		/// </summary>
		internal void InternalRefreshColorScheme()
		{
			this.RefreshColorScheme(this.colorScheme);
			this.ForceRedraw();
		}

		/// <summary>
		/// Resolves scheme to concrete colors: MatchParent follows a grandparent
		/// OutlookPanesControl (Automatic stays Automatic and any other value maps to Custom), and
		/// with no such grandparent it becomes Automatic. Automatic uses a fixed palette when the
		/// active theme's Control and Highlight colors match one of three known pairs, and system
		/// colors otherwise. Any exception is swallowed, so the colors from the previous successful
		/// call stay in effect.
		/// </summary>
		private void RefreshColorScheme(OutlookPaneHeaderPanelColorScheme scheme)
		{
			try
			{
				bool themesSupported = OSFeature.Feature.GetVersionPresent(OSFeature.Themes) != null;

				// The grandparent is checked because the panel is expected to sit inside a
				// container that is itself hosted by OutlookPanesControl.
				if(scheme == OutlookPaneHeaderPanelColorScheme.MatchParent && this.Parent != null && this.Parent.Parent is OutlookPanesControl)
				{
					ZendeTro.OutlookPanes.OutlookPanesControl p = (OutlookPanesControl)this.Parent.Parent;
					ColorScheme osc = p.ColorScheme;
					scheme = osc == ZendeTro.OutlookPanes.ColorScheme.Automatic ? OutlookPaneHeaderPanelColorScheme.Automatic : OutlookPaneHeaderPanelColorScheme.Custom;
				}
				if(scheme == OutlookPaneHeaderPanelColorScheme.MatchParent)
					scheme = OutlookPaneHeaderPanelColorScheme.Automatic;

				// When themes are not supported, an Automatic scheme falls through to the final
				// else and uses system colors.
				if(themesSupported && scheme == OutlookPaneHeaderPanelColorScheme.Automatic)
				{
					if(ThemeFunctions.ThemeIsActive())
					{
						// Automatically determine the theme in use and set appropriate colors
						if(SystemColors.Control.ToArgb() == Color.FromArgb(236,233,216).ToArgb() && 
							SystemColors.Highlight.ToArgb() == Color.FromArgb(49,106,197).ToArgb())
						{
							//XP Theme Blue
							this.topLineColor = Color.FromArgb(158,190,245);
							this.bottomLineColor = Color.FromArgb(0,45,150);
							this.singleLineColor = Color.FromArgb(123,164,224);
							this.titleForeColor = Color.Black;
							this.subTitleForeColor = Color.Black;
							this.headerGradientColors = new ZendeTro.Drawing.GradientColors(Color.FromArgb(196,218,250),Color.FromArgb(160,191,245));
						}
						else if(SystemColors.Control.ToArgb() == Color.FromArgb(224,223,227).ToArgb() && 
							SystemColors.Highlight.ToArgb() == Color.FromArgb(178,180,191).ToArgb())
						{
							//XP Theme Silver
							this.topLineColor = Color.FromArgb(215,215,229);
							this.bottomLineColor = Color.FromArgb(124,124,148);
							this.singleLineColor = Color.FromArgb(10,10,10);
							this.titleForeColor = Color.Black;
							this.subTitleForeColor = Color.Black;
							this.headerGradientColors = new ZendeTro.Drawing.GradientColors(Color.FromArgb(243,243,247),Color.FromArgb(216,216,230));
						}
						else if(SystemColors.Control.ToArgb() == Color.FromArgb(236,233,216).ToArgb() && 
							SystemColors.Highlight.ToArgb() == Color.FromArgb(147,160,112).ToArgb())
						{
							//XP Theme Olive
							this.topLineColor = Color.FromArgb(217,217,217);
							this.bottomLineColor = Color.FromArgb(96,128,88);
							this.singleLineColor = Color.FromArgb(10,10,10);
							this.titleForeColor = Color.Black;
							this.subTitleForeColor = Color.Black;
							this.headerGradientColors = new ZendeTro.Drawing.GradientColors(Color.FromArgb(242,241,228),Color.FromArgb(218,218,170));
						}
						else
						{
							// Custom Theme
							AutoCalcColorScheme();
						}
					}
					else
					{
						// Themes are available but turned off, so the palette comes from system
						// colors.
						AutoCalcColorScheme();
					}
				}
				else if(scheme == OutlookPaneHeaderPanelColorScheme.Custom)
				{
					this.topLineColor = this.customTopLineColor;
					this.bottomLineColor = this.customBottomLineColor;
					this.singleLineColor = this.customSingleLineColor;
					this.headerGradientColors = this.customHeaderGradientColors;
					this.titleForeColor = this.customTitleForeColor;
					this.subTitleForeColor = this.customSubTitleForeColor;
				}
				else
				{
					AutoCalcColorScheme();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Builds a palette from the current system colors, so it follows the user's color
		/// settings; the gradient goes from ControlLightLight at the top to Control at the bottom.
		/// </summary>
		private void AutoCalcColorScheme()
		{
			this.topLineColor = SystemColors.Control;
			this.bottomLineColor = SystemColors.ControlDark;
			this.singleLineColor = SystemColors.ControlDark;
			this.titleForeColor = SystemColors.ControlText;
			this.subTitleForeColor = SystemColors.ControlText;

			Color c1 = SystemColors.ControlLightLight;
			Color c2 = SystemColors.Control;

			this.headerGradientColors = new ZendeTro.Drawing.GradientColors(c1, c2);
		}

		/// <summary>
		/// Intercepts non-client messages to reserve, hit-test and paint the header strip, and
		/// picks up system color changes. Only WM_NCHITTEST and WM_NCPAINT run base handling before
		/// their own work; every other message, NCCALCSIZE included, reaches base at the end.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			bool callBase = true;

			// Prevent external process from adjusting this control's dimensions
			if(m.Msg == (int)ZendeTro.InteropServices.win32.WindowMessages.WM_NCHITTEST)
			{
				callBase = false;
				base.WndProc(ref m);

				// The low word is cast to short so that negative screen coordinates, such as those
				// on a monitor left of the primary one, keep their sign.
				int x = (short)((int)m.LParam.ToInt64() & 0xFFFF);
				// Masking off the low word and shifting right as a signed int keeps the sign of
				// the y coordinate.
				int y = ((int)m.LParam.ToInt64() & ~0xFFFF) >> 16;
				Point pt = this.PointToClient(new Point(x,y));
				// A negative client y means the point is in the header strip above the client
				// area; the result base produced there is replaced with 1.
				if(pt.Y < 0)
				{
					m.Result = new IntPtr(1);
				}
			}

			// Remove normal painted borders that use costly space
			if(m.Msg == (int)ZendeTro.InteropServices.win32.WindowMessages.WM_NCCALCSIZE)
			{
				if((int)m.WParam==1)
				{
					// Wparam 1 - nccalcsize_params
					ZendeTro.InteropServices.win32.NCCALCSIZE_PARAMS CS = (ZendeTro.InteropServices.win32.NCCALCSIZE_PARAMS) Marshal.PtrToStructure(m.LParam, typeof(ZendeTro.InteropServices.win32.NCCALCSIZE_PARAMS));
					// Moving the proposed client rectangle's top edge down by HeaderHeight leaves
					// that many pixel rows of non-client space for the header; the SetWindowPos
					// calls with FRAMECHANGED make Windows send this message again after a height
					// change.
					CS.rgrc0.top += this.HeaderHeight;
					Marshal.StructureToPtr(CS,m.LParam,false);

					m.Result = new IntPtr(0);
				}
			}

			// Effect non-client painting
			if(m.Msg == (int)ZendeTro.InteropServices.win32.WindowMessages.WM_NCPAINT)
			{
				callBase = false;
				// Base draws the default frame first, so the header painted next ends up on top of
				// it.
				base.WndProc(ref m);

				if(this.IsHandleCreated)
				{
					ZendeTro.InteropServices.win32.RECT clientRect = new ZendeTro.InteropServices.win32.RECT();
					ZendeTro.InteropServices.win32.GetWindowRect(this.Handle, ref clientRect);
					// A window DC covers the whole window, non-client area included, which is why
					// the header rectangle starts at 0,0.
					IntPtr hdc = ZendeTro.InteropServices.win32.GetWindowDC(this.Handle);
					if(hdc!=IntPtr.Zero)
					{
						try
						{
							using(Graphics g = Graphics.FromHdc(hdc))
							{
								if(this.Width > 0)
								{
									Rectangle headerRect = new Rectangle(0, 0, Width, this.headerHeight);
									// Clipping to the header rectangle keeps DrawHeader from
									// painting over the client area; the old clip is put back and
									// both regions are disposed by the using block.
									using(Region oldClip = g.Clip, headerClip = new Region(headerRect))
									try
									{
										g.Clip = headerClip;
										DrawHeader(g, headerRect);
									}
									finally
									{
										g.Clip = oldClip;
									}
								}
							}
						}
						finally
						{
							// The DC obtained from GetWindowDC is released in finally, so it is
							// returned even when drawing throws.
							ZendeTro.InteropServices.win32.ReleaseDC(this.Handle, hdc);
						}
					}
				}
			}
		
			if(m.Msg == (int)ZendeTro.InteropServices.win32.WindowMessages.WM_SYSCOLORCHANGE)
			{
				// Only an explicit Automatic scheme reacts here; MatchParent and Custom are
				// refreshed through UserPreferenceChanged or the property setters instead.
				if(this.colorScheme == OutlookPaneHeaderPanelColorScheme.Automatic)
				{
					RefreshColorScheme(this.colorScheme);
					this.ForceRedraw();
					m.Result = new IntPtr(0);
				}
			}

			if(callBase)
			{
				base.WndProc(ref m);
			}
		}

		/// <summary>
		/// A new parent can change what MatchParent resolves to, so the scheme is resolved again
		/// and the header repainted.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged (e);
			this.RefreshColorScheme(this.colorScheme);
			this.ForceRedraw();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged (e);
			if(Visible)
			{
				this.RefreshColorScheme(this.colorScheme);
				this.ForceRedraw();
			}
		}

		/// <summary>
		/// The header spans the full width and the text is cut to fit, so any resize needs a full
		/// frame repaint.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			this.ForceRedraw();
		}

		/// <summary>
		/// SystemEvents is static and holds a reference to its handlers, so without this removal a
		/// disposed panel would stay reachable and keep receiving callbacks. Removing a new
		/// delegate works because delegates for the same target and method compare equal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
				Microsoft.Win32.SystemEvents.UserPreferenceChanged -= new Microsoft.Win32.UserPreferenceChangedEventHandler(UserPreferenceChanged);
			base.Dispose(disposing);
		}

		/// <summary>
		/// Applies the default height for a header type (19 pixels for both gradient types, 2 for
		/// SingleLine) and asks Windows to recalculate the frame. Reading Handle creates the window
		/// handle if it does not exist yet.
		/// </summary>
		private void AutoSetHeaderHeight(HeaderType headerType)
		{
			switch(headerType)
			{
				case HeaderType.Gradient:
					this.headerHeight = 19;
					break;
				case HeaderType.GradientNoLines:
					this.headerHeight = 19;
					break;
				case HeaderType.SingleLine:
					this.headerHeight = 2;
					break;
			}

			// Tell windows that the dimensions of the window non-client area are different
			ZendeTro.InteropServices.win32.SetWindowPos(Handle, IntPtr.Zero, 0, 0, 0, 0, (uint)(ZendeTro.InteropServices.win32.SWP.DRAWFRAME | ZendeTro.InteropServices.win32.SWP.FRAMECHANGED | 
				ZendeTro.InteropServices.win32.SWP.NOACTIVATE | ZendeTro.InteropServices.win32.SWP.NOMOVE | ZendeTro.InteropServices.win32.SWP.NOSIZE |
				ZendeTro.InteropServices.win32.SWP.NOZORDER));
		}

		/// <summary>
		/// RDW.FRAME makes Windows send WM_NCPAINT so the header is redrawn as well as the client
		/// area, and UPDATENOW paints before the call returns instead of waiting for the message
		/// queue.
		/// </summary>
		private void ForceRedraw()
		{
			ZendeTro.InteropServices.win32.RECT rect = new ZendeTro.InteropServices.win32.RECT(0,0,this.Width, this.Height);
			ZendeTro.InteropServices.win32.RedrawWindow(this.Handle, ref rect, IntPtr.Zero, (uint)(ZendeTro.InteropServices.win32.RDW.FRAME | ZendeTro.InteropServices.win32.RDW.UPDATENOW | ZendeTro.InteropServices.win32.RDW.INVALIDATE));
		}

		/// <summary>
		/// Throttled to one refresh per 2.5 seconds, because a single settings change can raise
		/// several notifications; notifications inside that window are dropped, not delayed.
		/// </summary>
		private void UserPreferenceChanged(object sender, Microsoft.Win32.UserPreferenceChangedEventArgs e)
		{
			System.TimeSpan ts = System.DateTime.Now.Subtract(this.lastUserPreferenceChange);
			if(ts.TotalMilliseconds > 2500)
			{
				this.RefreshColorScheme(this.colorScheme);
				this.ForceRedraw();
				this.lastUserPreferenceChange = System.DateTime.Now;
			}
		}

		#region Public Properties
		/// <summary>
		/// Gets the <see cref="BorderStyle"/> for this control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never),Browsable(false)]
			public new BorderStyle BorderStyle
		{
			// Hides the inherited property behind a getter only, so it cannot be set through this
			// type and is kept out of the designer.
			get
			{
				return base.BorderStyle;
			}
		}

		/// <summary>
		/// Indicates the top line color used when the header is a gradient.
		/// </summary>
		[Category("Appearance")]
			[Description("The color of the line at the top of the header when the header is a gradient.")]
			public Color TopLineColor
		{
			set
			{
				this.customTopLineColor = value;
				this.RefreshColorScheme(this.colorScheme);
				this.ForceRedraw();
			}
			get
			{
				// Returns the custom color even while an automatic scheme paints something else,
				// so the value shown here need not match the screen.
				return this.customTopLineColor;
			}
		}
		/// <summary>
		/// The designer finds private ResetXxx methods by naming convention and uses them for the
		/// property grid's Reset command; this and the other Reset methods restore the
		/// constructor's defaults.
		/// </summary>
		private void ResetTopLineColor()
		{
			this.customTopLineColor = Color.FromArgb(158,190,245);
			this.RefreshColorScheme(this.colorScheme);
			this.ForceRedraw();
		}

		/// <summary>
		/// Indicates the bottom color used when the header is a gradient.
		/// </summary>
		[Category("Appearance")]
			[Description("The color of the line at the bottom of the header when the header is a gradient.")]
			public Color BottomLineColor
		{
			set
			{
				this.customBottomLineColor = value;
				this.RefreshColorScheme(this.colorScheme);
				this.ForceRedraw();
			}
			get
			{
				return this.customBottomLineColor;
			}
		}
		private void ResetBottomLineColor()
		{
			this.customBottomLineColor = Color.FromArgb(0,45,150);
			this.RefreshColorScheme(this.colorScheme);
			this.ForceRedraw();
		}

		/// <summary>
		/// Indicates the color of the header when the header is a single line.
		/// </summary>
		[Category("Appearance")]
			[Description("The color of the header when the header is a single line.")]
			public Color SingleLineColor
		{
			set
			{
				this.customSingleLineColor = value;
				this.RefreshColorScheme(this.colorScheme);
				this.ForceRedraw();
			}
			get
			{
				return this.customSingleLineColor;
			}
		}
		private void ResetSingleLineColor()
		{
			this.customSingleLineColor = Color.FromArgb(123,164,224);
			this.RefreshColorScheme(this.colorScheme);
			this.ForceRedraw();
		}

		/// <summary>
		/// Indicates whether to use a custom colorscheme or to adapt the colorscheme automatically.
		/// </summary>
		[Category("Appearance")]
			[Description("Specifies whether to use a custom colorscheme or to use an automatic (based on theme or systemcolors) colorscheme.")]
			[DefaultValue(OutlookPaneHeaderPanelColorScheme.MatchParent)]
			public OutlookPaneHeaderPanelColorScheme ColorScheme
		{
			set
			{
				if(value != colorScheme)
				{
					this.colorScheme = value;
					this.RefreshColorScheme(this.colorScheme);
					this.RefreshColorScheme(this.colorScheme);
					this.ForceRedraw();
				}
			}
			get
			{
				return this.colorScheme;
			}
		}

		/// <summary>
		/// Gets/Sets the header of the control when the header is a gradient.
		/// </summary>
		[Category("Appearance"),
			Description("The gradient used to display the header when the header is a gradient."),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public ZendeTro.Drawing.GradientColors HeaderGradient
		{
			// Takes the caller's GradientColors instance as is; it becomes the painted gradient
			// only while the resolved scheme is Custom.
			set
			{
				this.customHeaderGradientColors = value;
				this.RefreshColorScheme(this.colorScheme);
				this.ForceRedraw();
			}
			get
			{
				return this.customHeaderGradientColors;
			}
		}
		private void ResetHeaderGradient()
		{
			this.customHeaderGradientColors = new ZendeTro.Drawing.GradientColors(Color.FromArgb(196,218,250),Color.FromArgb(160,191,245));
			this.RefreshColorScheme(this.colorScheme);
			this.ForceRedraw();
		}

		/// <summary>
		/// Gets or sets the icon to display in the header when the header is a gradient.
		/// </summary>
		[Category("Appearance")]
			[Description("The icon to display in the header when the header is a gradient.")]
			[DefaultValue(null)]
			public Icon Icon
		{
			set
			{
				if(value!=icon)
				{
					icon = value;
					this.ForceRedraw();
				}
			}
			get
			{
				return icon;
			}
		}

		/// <summary>
		/// Gets or sets the image list to get the image to display the icon in the header when the header is a gradient.
		/// </summary>
		[Category("Appearance")]
			[Description("The image list to get the image to display the icon in the header when the header is a gradient.")]
			[DefaultValue(null)]
			public ImageList ImageList
		{
			set
			{
				if(value!=imageList)
				{
					imageList = value;
					this.ForceRedraw();
				}
			}
			get
			{
				return imageList;
			}
		}

		/// <summary>
		/// Gets or sets the index of the image in the ImageList that is used to display the icon in the header when the header is a gradient.
		/// </summary>
		[Category("Appearance")]
			[Description("Specifies the index of the image in the ImageList that is used to display the icon in the header when the header is a gradient.")]
			[DefaultValue(-1)]
			public int ImageIndex
		{
			// -1 is the "no image" value; a negative value other than -1 throws, while values past
			// the end of the list are accepted and simply draw nothing.
			set
			{
				if(value!=imageIndex)
				{
					if(value < -1)
						throw new ArgumentException("ImageIndex must be -1 (no image) or higher.");
					imageIndex = value;
					this.ForceRedraw();
				}
			}
			get
			{
				return imageIndex;
			}
		}

		/// <summary>
		/// Gets or sets the height of the header.
		/// </summary>
		[Category("Appearance")]
			[Description("Specifies the height of the header.")]
			public int HeaderHeight
		{
			// The new height takes effect through the WM_NCCALCSIZE that FRAMECHANGED triggers;
			// values below 1 throw before any state changes.
			set
			{
				if(value < 1)
				{
					throw new ArgumentException("Headerheight must be greater than zero.");
				}
				headerHeight = value;

				// Tell windows that the dimensions of the window's non-client area are different
				ZendeTro.InteropServices.win32.SetWindowPos(Handle, IntPtr.Zero, 0, 0, 0, 0, (uint)(ZendeTro.InteropServices.win32.SWP.DRAWFRAME | ZendeTro.InteropServices.win32.SWP.FRAMECHANGED | 
					ZendeTro.InteropServices.win32.SWP.NOACTIVATE | ZendeTro.InteropServices.win32.SWP.NOMOVE | ZendeTro.InteropServices.win32.SWP.NOSIZE |
					ZendeTro.InteropServices.win32.SWP.NOZORDER));
			}
			get
			{
				return headerHeight;
			}
		}

		/// <summary>
		/// Resetting does not restore a fixed number but the default height of the current
		/// HeaderType.
		/// </summary>
		private void ResetHeaderHeight()
		{
			this.AutoSetHeaderHeight(this.headerType);
		}

		/// <summary>
		/// Gets/Sets the header type.
		/// </summary>
		[Category("Appearance"),
			Description("Specifies whether the header is a gradient or a single line."),
			DefaultValue(HeaderType.Gradient)]
			public HeaderType HeaderType
		{
			// The height is adjusted automatically only if it still equals the default of the old
			// type. For example, switching Gradient at 19 pixels to SingleLine sets 2, while a
			// user-chosen height of 25 is kept and the header is only repainted.
			set
			{
				if(value!=this.headerType)
				{
					bool autoAdjust = true;
					switch(headerType)
					{
						case HeaderType.Gradient:
							autoAdjust = this.headerHeight == 19;
							break;
						case HeaderType.GradientNoLines:
							autoAdjust = this.headerHeight == 19;
							break;
						case HeaderType.SingleLine:
							autoAdjust = this.headerHeight == 2;
							break;
					}
					this.headerType = value;
					if(autoAdjust)
					{
						AutoSetHeaderHeight(value);
					}
					else
					{
						this.ForceRedraw();
					}
				}
			}
			get
			{
				return this.headerType;
			}
		}

		/// <summary>
		/// Gets/Sets the title displayed inside the header when the header is a gradient.
		/// </summary>
		[Category("Appearance"), DefaultValue(""),
			Description("The title displayed inside the header when the header is a gradient.")]
			public string Title
		{
			set
			{
				title = value;
				this.ForceRedraw();
			}
			get
			{
				// A null title shows the control's Name; setting an empty string is how the title
				// text is turned off.
				return title != null ? title : this.Name;
			}
		}

		/// <summary>
		/// Gets/Sets the title font of the control when the header is a gradient.
		/// </summary>
		[Category("Appearance"),
			Description("The font used to display the title.")]
			public Font TitleFont
		{
			set
			{
				// The comparison is by reference, so assigning a different Font object with the
				// same settings still triggers a repaint.
				if(value!=titleFont)
				{
					titleFont = value;
					this.ForceRedraw();
				}
			}
			get
			{
				return titleFont;
			}
		}
		private void ResetTitleFont()
		{
			this.titleFont = new Font("Tahoma",8.25f);
			this.ForceRedraw();
		}

		/// <summary>
		/// Gets/Sets the title foreground color of the control when the header is a gradient.
		/// </summary>
		[Category("Appearance"),
			Description("The foreground color used to display the title.")]
			public Color TitleForeColor
		{
			// Stores only the custom color; under an automatic scheme the painted title color
			// stays theme- or system-derived.
			set
			{
				if(value!=customTitleForeColor)
				{
					this.customTitleForeColor = value;
					this.RefreshColorScheme(this.colorScheme);
					this.ForceRedraw();
				}
			}
			get
			{
				return customTitleForeColor;
			}
		}
		private void ResetTitleForeColor()
		{
			this.customTitleForeColor = Color.Black;
			this.RefreshColorScheme(this.colorScheme);
			this.ForceRedraw();
		}

		/// <summary>
		/// Gets/Sets the subtitle displayed inside the header when the header is a gradient.
		/// </summary>
		[Category("Appearance"), DefaultValue(""),
			Description("The subtitle displayed inside the header when the header is a gradient.")]
			public string SubTitle
		{
			// Unlike Title there is no fallback; an empty subtitle is not drawn at all.
			set
			{
				subTitle = value;
				this.ForceRedraw();
			}
			get
			{
				return subTitle;
			}
		}

		/// <summary>
		/// Gets/Sets the subtitle font of the control when the header is a gradient.
		/// </summary>
		[Category("Appearance"),
			Description("The font used to display the subtitle.")]
			public Font SubTitleFont
		{
			set
			{
				if(value!=subTitleFont)
				{
					subTitleFont = value;
					this.ForceRedraw();
				}
			}
			get
			{
				return subTitleFont;
			}
		}
		private void ResetSubTitleFont()
		{
			this.subTitleFont = new Font("Tahoma",8.25f);
			this.ForceRedraw();
		}

		/// <summary>
		/// Gets/Sets the subtitle title foreground color of the control when the header is a gradient.
		/// </summary>
		[Category("Appearance"),
			Description("The foreground color used to display the subtitle.")]
			public Color SubTitleForeColor
		{
			set
			{
				if(value!=customSubTitleForeColor)
				{
					this.customSubTitleForeColor = value;
					this.RefreshColorScheme(this.colorScheme);
					this.ForceRedraw();
				}
			}
			get
			{
				return customSubTitleForeColor;
			}
		}
		private void ResetSubTitleForeColor()
		{
			this.customSubTitleForeColor = Color.Black;
			this.RefreshColorScheme(this.colorScheme);
			this.ForceRedraw();
		}
		#endregion
	}
	#endregion OutlookPaneHeaderPanel

	#region SelectedIndexChangingEventArgs
	/// <summary>
	/// Carries the old and new index of a pending selection change and a flag that handlers can
	/// set; the object only stores the flag, and acting on it is up to the code that raises the
	/// event.
	/// </summary>
	public class SelectedIndexChangingEventArgs : System.EventArgs
	{
		/// <summary>
		/// Leaves both indexes at -1.
		/// </summary>
		public SelectedIndexChangingEventArgs()
		{
		}
		public SelectedIndexChangingEventArgs(int oldIndex, int newIndex)
		{
			this.oldIndex = oldIndex;
			this.newIndex = newIndex;
		}
		private bool abort = false;
		private int oldIndex = -1;
		private int newIndex = -1;

		public int OldIndex
		{
			get
			{
				return this.oldIndex;
			}
		}
		public int NewIndex
		{
			get
			{
				return this.newIndex;
			}
		}
		/// <summary>
		/// Starts false; handlers set it to true to request that the change not happen.
		/// </summary>
		public bool Abort
		{
			get
			{
				return this.abort;
			}
			set
			{
				this.abort = value;
			}
		}
	}
	#endregion SelectedIndexChangingEventArgs
}
