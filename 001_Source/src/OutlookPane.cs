using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZendeTro.OutlookPanes.Designers;

namespace ZendeTro.OutlookPanes
{
  /// <summary>
  /// OutlookPane is the actual Pane for the OutlookPanes-Control
  /// </summary>
  [DesignerAttribute(typeof(OutlookPaneDesigner))]
  [ToolboxItem(false)]
  public class OutlookPane : Panel
  {        
    private string title=null;
    /// <summary>
    /// Must match DefaultValue(40) on MinimumHeight, or the designer will serialize the default as
    /// a change.
    /// </summary>
    private int minimumHeight=40;
    private int smallImageIndex=-1;
    private int largeImageIndex=-1;
    private bool resourcesDisposed=false;
    private Icon smallIcon=null;
    private Icon largeIcon=null;
    internal bool paintAdornments=false;
    /// <summary>
    /// Separate from Control.Visible, which is hidden below: setting this never hides the control
    /// itself but notifies the owner through PropertyChange.
    /// </summary>
    private bool visible=true;

    #region Constructors
    public OutlookPane() 
    {
      OutlookPaneConstructor(null,null,null);
    }

    public OutlookPane(string title) 
    {
      OutlookPaneConstructor(title,null,null);
    }    
    public OutlookPane(Icon smallIcon, Icon largeIcon) 
    {
      OutlookPaneConstructor(null,smallIcon,largeIcon);
    }
    public OutlookPane(string title, Icon smallicon,Icon largeIcon) 
    {
      OutlookPaneConstructor(title,smallicon,largeIcon);
    }
    
    private void OutlookPaneConstructor(string title, Icon smallicon, Icon largeIcon) {
      // Initial height only; MinimumHeight stays 40 independently.
      this.Height=100;
      this.title=title;
      // Assigned through the setters, but nothing can be subscribed to PropertyChange yet, so no
      // notification is raised.
      SmallIcon=smallicon;
      LargeIcon=largeIcon;
    }
    #endregion

    #region Finalizer
    /// <summary>
    /// Runs only if Dispose was not called; the flag in DisposeResources keeps the icons from being
    /// disposed twice.
    /// </summary>
    ~OutlookPane() {
      DisposeResources();
    }

    protected override void Dispose(bool disposing) {
      base.Dispose (disposing);
      if(disposing) {
        DisposeResources();
      }
    }
    private void DisposeResources() {
      if(!resourcesDisposed) {
        if(smallIcon!=null)
          smallIcon.Dispose();
        if(largeIcon!=null)
          largeIcon.Dispose();
      }
      // Set even when nothing was held, so later calls are no-ops.
      resourcesDisposed=true;
    }

    #endregion

    #region Helpers
    private bool IsDesignTime() {
      // Case-insensitive match on the host executable path, so any path containing devenv.exe
      // counts as design time.
      return(Application.ExecutablePath.ToLower().IndexOf("devenv.exe")>-1);
    }
    #endregion

    #region EventDelegates
    internal event PropertyChangeEventHandler PropertyChange=null;
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    new public event EventHandler DockChanged=null;
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    new public event EventHandler LocationChanged=null;
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    new public event EventHandler Move=null;
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    new public event EventHandler ParentChanged=null;
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    new public event EventHandler Resize=null;
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    new public event EventHandler SizeChanged=null;
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    new public event EventHandler StyleChanged=null;
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    new public event EventHandler SystemColorsChanged=null;
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    new public event EventHandler TabIndexChanged=null;
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    new public event EventHandler TabStopChanged=null;
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    new public event EventHandler TextChanged=null;
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    new public event EventHandler VisibleChanged=null;
    #endregion EventDelegates
    
    #region EventHandling
    protected override void OnVisibleChanged(EventArgs e)
    {
      // Raised before the base handlers run, so the owner hears of the change first.
      if(PropertyChange!=null)
        PropertyChange(this,OutlookPaneProperty.Visible);
      base.OnVisibleChanged (e);
    }
    #endregion
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint (e);
      if(paintAdornments) {
        // draw focusingframe
        Rectangle rect1=this.ClientRectangle;
        // inflate rectangle to frame-position
        Rectangle rect2=rect1;
        // Shrinks by 7 pixels on each side; a 200x100 client area gives an inner rectangle of
        // 186x86 at (7,7), leaving a 7-pixel frame band.
        rect2.Inflate(-7,-7);
        ControlPaint.DrawSelectionFrame(e.Graphics,false,rect1,rect2,this.BackColor);
      }
    }

    #region Hide properties
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public override AnchorStyles Anchor{
      // Only the getter is overridden; the inherited setter stays usable.
      get{return base.Anchor;}
    }
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    new public BorderStyle BorderStyle{
      get{return base.BorderStyle;}
    }
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public override DockStyle Dock{
      get{return base.Dock;}
    }
    /// <summary>
    /// Redeclared with 'new' and a getter only, so code typed as OutlookPane cannot assign it,
    /// while code typed as Control still can.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    new public Point Location{
      get{return base.Location;}
    }
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    new public Size Size{
      get{return base.Size;}
    }
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    new public bool TabStop{
      get{return base.TabStop;}
    }
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    new public int TabIndex{
      get{return base.TabIndex;}
    }
    #endregion

    #region Public Properties

    /// <summary>
    /// Determines the icon that will be shown in the icontray.
    /// If you leave it empty you should specify a SmallImageList on the OutlookPanesControl
    /// and a valid SmallImageIndex for this OutlookPane
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(null)]
    [Description("Specifies the icon used for the pane when it's on the icontray.")]
    public Icon SmallIcon {
      get{return smallIcon;}
      set{
        // Reference comparison: reassigning the same icon raises nothing. Whichever icon is held
        // when the pane is disposed gets disposed with it.
        if(value!=smallIcon) {
          smallIcon=value;
          if(PropertyChange!=null)
            PropertyChange.Invoke(this,OutlookPaneProperty.Image);
        }
      }
    }

    /// <summary>
    /// Determines the icon that will be shown if this OutlookPane 
    /// is visible. Usually a 32x32 icon
    /// If you leave it empty you should specify a LargeImageList on the OutlookPanesControl
    /// and a valid LargeImageIndex for this OutlookPane
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(null)]
    [Description("Specifies the icon used for the pane.")]
    public Icon LargeIcon {
      get{return largeIcon;}
      set{
        if(value!=largeIcon) {
          largeIcon=value;
          if(PropertyChange!=null)
            PropertyChange.Invoke(this,OutlookPaneProperty.Image);
        }
      }
    }


    /// <summary>
    /// Determines the index of the image in the SmallImageList of the OutlookPanes control 
    /// that is used to paint the icon of the pane when it's on the icontray.
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(-1)]
    [Description("Determines the index of the image in the SmallImageList of the OutlookPanes control that is used to paint the icon of the pane when it's on the icontray.")]
    public int SmallImageIndex {
      get{return smallImageIndex;}
      set{
        // -1 means no image. Unlike the other setters, this one notifies even when the value is
        // unchanged.
        if(value<-1)
          throw(new ArgumentException("SmallImageIndex must be -1 (no image) or higher."));
        smallImageIndex=value;
        if(PropertyChange!=null)
          PropertyChange.Invoke(this,OutlookPaneProperty.Image);
      }
    }

    /// <summary>
    /// Determines the index of the image in the LargeImageList of the OutlookPanes control 
    /// that is used to paint the icon of a visible pane.
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(-1)]
    [Description("Determines the index of the image in the LargeImageList of the OutlookPanes control that is used to paint the icon of a visible pane.")]
    public int LargeImageIndex {
      get{return largeImageIndex;}
      set{
        if(value<-1)
          throw(new ArgumentException("LargeImageIndex must be -1 (no image) or higher."));
        largeImageIndex=value;
        if(PropertyChange!=null)
          PropertyChange.Invoke(this,OutlookPaneProperty.Image);
      }
    }
    /// <summary>
    /// Specified the minimum height in pixels that the pane must have.
    /// </summary>
    [Category("Behavior")]
    [DefaultValue(40)]
    [Description("Specified the minimum height in pixels that the pane must have.")]
    public int MinimumHeight {
      get{return minimumHeight;}
      set{
        if(value!=minimumHeight) {
          // Zero is accepted; an unchanged value returns before the range check.
          if(value<0)
            throw(new ArgumentException("MinimumHeight can not be negative."));
          minimumHeight=value;
          if(PropertyChange!=null)
            PropertyChange.Invoke(this,OutlookPaneProperty.MinimumHeight);
        }
      }
    }

    /// <summary>
    /// Specifies the title for the pane. If this property is null
    /// the name of the pane will be used.
    /// </summary>
    [Category("Appearance")]
    [Description("Specifies the title for the pane.")]
    [Localizable(true)]
    public string Title {
      get{
        // Only null falls back to Name; an empty string is returned as is.
        if(this.title==null)
          return base.Name;
        return title;
      }
      set{
        if(value != title) {
          title=value;
          if(PropertyChange!=null)
            PropertyChange.Invoke(this,OutlookPaneProperty.Title);
        }
      }
    }

    /// <summary>
    /// Specifies whether a pane is visible or not.
    /// Invisble panes are shown in the contextmenu.
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(true)]
    [Description("Specifies whether a pane is visible or not. Invisble panes are shown in the contextmenu.")]
    new public bool Visible {
      get {
        return visible;
      }
      set{
        // Only the local flag changes; the control's own visibility is left to whoever handles
        // PropertyChange.
        if(value != visible) {
          visible=value;
          if(PropertyChange!=null)
            PropertyChange.Invoke(this,OutlookPaneProperty.Visible);
        }
      }
    }

    #endregion Public Properties
  }
}
