/*
 * Provides design-time behavior for a pane: it can be parented only to an OutlookPanesControl, its
 * layout and tab properties and events are hidden, it is locked in place, and it offers a verb
 * that deletes it. Selection highlighting runs through the selection service. Before the selection
 * changes, each pane designer clears its own pane's paintAdornments flag and repaints it. After
 * the change, the new primary selection, if it is a pane, gets the flag set and repaints, so its
 * OnPaint draws a selection frame. The handlers are attached in Initialize and detached in
 * Dispose.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ZendeTro.OutlookPanes;
using System.ComponentModel.Design;
using System.Collections;

namespace ZendeTro.OutlookPanes.Designers
{
	/// <summary>
	/// Designer for the OutlookPane.
	/// </summary>
	internal class OutlookPaneDesigner : ParentControlDesigner
	{
    private IDesignerHost designerHost=null;
    private ISelectionService selectionService=null;
    public OutlookPaneDesigner()
    {
    }

    #region Initialization/Disposing
    public override void Initialize(IComponent component) 
    {
      // base.Initialize runs first so that GetService can reach the component's services when
      // SelectionService is read below.
      base.Initialize (component);
      this.SelectionService.SelectionChanging +=new EventHandler(OnSelectionChanging);
      this.SelectionService.SelectionChanged+=new EventHandler(OnSelectionChanged);
    }
    
    protected override void Dispose(bool disposing) 
    {
      if(disposing) {
        // Removing a newly created delegate still detaches the handler added in Initialize,
        // because delegates compare equal by target and method.
        this.SelectionService.SelectionChanging -=new EventHandler(OnSelectionChanging);
        this.SelectionService.SelectionChanged-=new EventHandler(OnSelectionChanged);
      }
      base.Dispose (disposing);
    }
    #endregion

    #region CreateComponents fails cause our componentparents are only shown in specific situations

    public override bool CanBeParentedTo(IDesigner parentDesigner) 
    {
      // Any parent designer whose component is not an OutlookPanesControl is refused.
      return (parentDesigner.Component is OutlookPanesControl);
    }

    #endregion CreateComponents

    #region Services

    /// <summary>
    /// The IDesignerHost of our Control
    /// </summary>    
    public IDesignerHost DesignerHost{
      get{
        // The service is looked up once and cached. A null result is looked up again on the next
        // read.
        if(designerHost==null)
          designerHost = (IDesignerHost)GetService(typeof(IDesignerHost));
        return designerHost;
      }
    }
    /// <summary>
    /// The selectionservice for our control
    /// </summary>
    public ISelectionService SelectionService{
      get{
        if(selectionService==null)
          selectionService=(ISelectionService) GetService(typeof(System.ComponentModel.Design.ISelectionService));
        return selectionService;
      }
    }
    #endregion Services

    #region Selection
    /// <summary>
    /// Every pane designer receives this event, so each clears its own pane's frame before the new
    /// selection is applied.
    /// </summary>
    private void OnSelectionChanging(object sender, EventArgs e)
    {
      // very easy - if this pane was selected before,
      // uncheck it
      if(((OutlookPane)Control).paintAdornments) {
        ((OutlookPane)Control).paintAdornments=false;
        ((OutlookPane)Control).Invalidate();
      }
    }

    private void OnSelectionChanged(object sender, EventArgs e)
    {
      // Only the primary selection is highlighted. Other selected panes stay unframed, since the
      // changing handler cleared them.
      if(SelectionService.PrimarySelection is OutlookPane) {
        ((OutlookPane)SelectionService.PrimarySelection).paintAdornments=true;
        ((OutlookPane)SelectionService.PrimarySelection).Invalidate();
      }
    }

    protected override void OnPaintAdornments(PaintEventArgs pe)
    {
      base.OnPaintAdornments (pe);
    }

    #endregion Selection

    #region hide separators

    protected override void PostFilterProperties(IDictionary properties)
    {
      // This hides the same members that OutlookPane redeclares as Advanced-only, so they do not
      // appear in the property grid.
      properties.Remove("Anchor");
      properties.Remove("BorderStyle");
      properties.Remove("Dock");
      properties.Remove("Location");
      properties.Remove("Locked");
      properties.Remove("Size");
      properties.Remove("TabIndex");
      properties.Remove("TabStop");
    }
    protected override void PostFilterEvents(IDictionary events)
    {
      events.Remove("DockChanged");
      events.Remove("LocationChanged");
      events.Remove("Move");
      events.Remove("ParentChanged");
      events.Remove("Resize");
      events.Remove("SizeChanged");
      events.Remove("StyleChanged");
      events.Remove("SystemColorsChanged");
      events.Remove("TextChanged");
      events.Remove("VisibleChanged");
      events.Remove("TabIndexChanged");
      events.Remove("TabStopChanged");
    }
    public override SelectionRules SelectionRules {
      get {
        // Locked keeps the pane from being moved or resized with the mouse on the design surface.
        return  SelectionRules.Locked;
      }
    }
    #endregion

    #region verbs
    public override DesignerVerbCollection Verbs {
      get {
        return new DesignerVerbCollection(
            new DesignerVerb[] {
              new DesignerVerb("Remove Pane", new EventHandler(this.OnVerbRemovePane))
            });
      }
    }
    /// <summary>
    /// Remove the pane
    /// </summary>
    private void OnVerbRemovePane(object sender, EventArgs e) {
      // DestroyComponent removes the pane from the designer host, which deletes it from the form
      // being designed.
      this.DesignerHost.DestroyComponent(this.Component);
    }
    #endregion verbs


  }
}
