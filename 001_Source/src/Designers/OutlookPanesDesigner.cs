/*
 * Design-time behaviour for OutlookPanesControl: two verbs add or remove OutlookPane children,
 * left clicks on painted pane areas select a pane, and the design-surface selection is kept in
 * step with the control's SelectedPane. Initialize subscribes to component-change and selection
 * events, and Dispose removes the same handlers. Changes reported on the control's "Panes" member
 * are raised again as changes to "Controls", so the designer sees both. The designer host,
 * selection and toolbox services are fetched on first use and then cached.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using ZendeTro.OutlookPanes.Drawing;

namespace ZendeTro.OutlookPanes.Designers
{
	/// <summary>
	/// Designer for the OutlookPanesControl.
	/// </summary>
	class OutlookPanesDesigner : ParentControlDesigner
	{
		/// <summary>
		/// Windows message for a left mouse button press, checked in WndProc.
		/// </summary>
		private const int WM_LBUTTONDOWN = 0x0201;

		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize (component);

			IComponentChangeService changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
			// These two handlers forward changes on the "Panes" member to "Controls".
			changeService.ComponentChanging += new ComponentChangingEventHandler(OnComponentChanging);
			changeService.ComponentChanged += new ComponentChangedEventHandler(OnComponentChanged);
			SelectionService.SelectionChanged += new EventHandler(OnSelectionChanged);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				IComponentChangeService changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
				changeService.ComponentChanging -= new ComponentChangingEventHandler(OnComponentChanging);
				changeService.ComponentChanged -= new ComponentChangedEventHandler(OnComponentChanged);
				SelectionService.SelectionChanged -= new EventHandler(OnSelectionChanged);
			}

			base.Dispose (disposing);
		}

		/// <summary>
		/// Only OutlookPane instances may be placed on the control; any other control is refused as
		/// a child.
		/// </summary>
		public override bool CanParent(Control control)
		{
			return control is OutlookPane;
		}

		/// <summary>
		/// Cached on first access; if GetService returns null, the lookup runs again on the next
		/// read.
		/// </summary>
		private IDesignerHost designerHost = null;
		/// <summary>
		/// Gets the IDesignerHost service
		/// </summary>
		public IDesignerHost DesignerHost
		{
			get
			{
				if (designerHost == null)
				{
					designerHost = (IDesignerHost)GetService(typeof(IDesignerHost));
				}
				return designerHost; 
			}
		}

		/// <summary>
		/// Returns the OutlookPane containing the specified component, if any.
		/// </summary>
		private OutlookPane GetPaneOfComponent(object component)
		{
			// Anything that is not a Control cannot sit inside a pane.
			if (!(component is Control))
			{
				return null;
			}

			Control ctrl = (Control)component;
			// Walks up the Parent chain and returns the first OutlookPane, which may be the
			// control itself, or null when no ancestor is a pane.
			while (ctrl != null && !(ctrl is OutlookPane))
			{
				ctrl = ctrl.Parent;
			}
			return (OutlookPane)ctrl;
		}
	

		#region Verbs

		/// <summary>
		/// Gets the design-time actions that are displayed in the Commands submenu.
		/// </summary>
		public override DesignerVerbCollection Verbs
		{
			get 
			{
				// A new collection with two verbs is built each time the property is read.
				DesignerVerb addPaneVerb      = new DesignerVerb("&Add Pane",                new EventHandler(OnVerbAddPane));
				DesignerVerb removePaneVerb   = new DesignerVerb("R&emove Pane",             new EventHandler(OnVerbRemovePane));
				return new DesignerVerbCollection(new DesignerVerb[] { addPaneVerb, removePaneVerb });
			}
		}


		private void OnVerbAddPane(object sender, EventArgs e)
		{
			OutlookPanesControl panesControl = (OutlookPanesControl)this.Component;
			MemberDescriptor memberDescriptor = TypeDescriptor.GetProperties(Component)["Controls"]; 
			DesignerTransaction t = null;
			if (DesignerHost != null)
			{
				try
				{
					string componentSiteName;
					try
					{
						componentSiteName = Component.Site.Name;
						// The transaction groups the new component and the Controls change into
						// one designer operation.
						t = DesignerHost.CreateTransaction(string.Format("Add Pane onto {0}", componentSiteName));
						this.RaiseComponentChanging(memberDescriptor);
					}
					catch (CheckoutException checkoutException)
					{
						// Only a cancelled checkout aborts the add; any other CheckoutException is
						// ignored and the pane is still created.
						if (checkoutException == CheckoutException.Canceled) 
						{
							throw checkoutException;
						}
					}

					OutlookPane pane = (OutlookPane)DesignerHost.CreateComponent(typeof(OutlookPane));
					// The descriptor is taken from the control's properties and read from the new
					// pane; a string result becomes the pane's Title.
					PropertyDescriptor namePropertyDescriptor = TypeDescriptor.GetProperties(Component)["Name"];
					string name = null;
					if ((namePropertyDescriptor!=null) && (namePropertyDescriptor.PropertyType==typeof(string)))
					{
						name = (string)namePropertyDescriptor.GetValue(pane);
					}
					if (name!=null)
					{
						pane.Title = name;
					}

					panesControl.Controls.Add(pane);

					this.RaiseComponentChanged(memberDescriptor, null, null);
				}
				finally
				{
					// Committed in finally, so the transaction is closed even if creating or
					// adding the pane throws.
					if (t != null)
						t.Commit();
				}
			}
		}

		private void OnVerbRemovePane(object sender, EventArgs e)
		{
			// Destroys whichever pane is currently selected; with no selected pane, the
			// transaction is committed with no change.
			DesignerTransaction t = DesignerHost.CreateTransaction("Remove Pane");

			OutlookPanesControl control = (OutlookPanesControl)Control;
			if (control.SelectedPane != null)
				DesignerHost.DestroyComponent(control.SelectedPane);
			
			t.Commit();
		}
		#endregion


		/// <summary>
		/// The empty body means no adornments are drawn over the control at design time.
		/// </summary>
		protected override void OnPaintAdornments(PaintEventArgs pe)
		{
		}



		protected override void PostFilterProperties(System.Collections.IDictionary properties)
		{
			base.PostFilterProperties (properties);

			// Hides these two properties from the property grid for this control.
			properties.Remove("BackgroundImage");
			properties.Remove("Text");
		}


		#region SelectionService
		private ISelectionService selectionService = null;
		/// <summary>
		/// Gets the ISelectionService service
		/// </summary>
		public ISelectionService SelectionService
		{
			get
			{
				if (selectionService == null)
				{
					selectionService = (ISelectionService)GetService(typeof(ISelectionService));
				}
				return selectionService; 
			}
		}
		#endregion

		#region ToolboxService
		private IToolboxService toolboxService = null;
		/// <summary>
		/// Gets the IToolboxService service
		/// </summary>
		public IToolboxService ToolboxService
		{
			get
			{
				if (toolboxService == null)
				{
					toolboxService = (IToolboxService)GetService(typeof(IToolboxService));
				}
				return toolboxService; 
			}
		}
		#endregion

		protected override void WndProc(ref Message m)
		{
			// The base designer handles the message first. Point(int) splits LParam into a
			// low-word x and a high-word y; for example, 0x00140032 gives (50, 20).
			base.WndProc (ref m);
			if (m.Msg==WM_LBUTTONDOWN)
			{
				OutlookPanesControl ctrl = SelectionService.PrimarySelection as OutlookPanesControl;
				if (ctrl!=null)
				{
					object obj;
					// A hit on a Clickable area whose state is set selects that pane, both on the
					// control and in the selection service. The state is cast to OutlookPane.
					if (ctrl.HitTest(PaintedRectangleKind.Clickable, new Point((int)m.LParam), out obj)){
						if (obj!=null)
						{
							ctrl.SelectedIndex = ctrl.Controls.IndexOf((OutlookPane)obj);
							SelectionService.SetSelectedComponents(new object[] {(OutlookPane)obj});
						}
					}
					// Collapsed areas are tested as well, with the same effect as a Clickable hit.
					if (ctrl.HitTest(PaintedRectangleKind.Collapsed, new Point((int)m.LParam), out obj)){
						if (obj!=null)
						{
							ctrl.SelectedIndex = ctrl.Controls.IndexOf((OutlookPane)obj);
							SelectionService.SetSelectedComponents(new object[] {(OutlookPane)obj});
						}
					}
				}
			}

		}

		private void OnComponentChanging(object sender, ComponentChangingEventArgs e)
		{
			// Only this control's own "Panes" member is forwarded. It is raised again against the
			// Controls property descriptor.
			if (e.Component == Component && e.Member != null && e.Member.Name == "Panes")
			{
				PropertyDescriptor controlsProperty = TypeDescriptor.GetProperties(Component)["Controls"];
				RaiseComponentChanging(controlsProperty); 
			}
		}

		private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			if (e.Component == Component && e.Member != null && e.Member.Name == "Panes")
			{
				MemberDescriptor memberDescriptor = TypeDescriptor.GetProperties(Component)["Controls"]; 
				RaiseComponentChanged(memberDescriptor, null, null);
			}
		}

		private void OnSelectionChanged(object sender, EventArgs e)
		{
			// For each selected component, the containing pane is found; if it belongs to this
			// control and is not already selected, it becomes SelectedPane. When several panes
			// match, the last one wins.
			ICollection itms = SelectionService.GetSelectedComponents();
			foreach(IComponent selt in itms)
			{
				OutlookPanesControl ctrl = (OutlookPanesControl)this.Control;
				OutlookPane pane = this.GetPaneOfComponent(selt);
				if (pane != null && pane.Parent == ctrl)
				{
					if (pane != null && ctrl.SelectedPane != pane)
						ctrl.SelectedPane = pane;
				}
			}

		}
	}
}
