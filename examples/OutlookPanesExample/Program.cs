/*
 * Builds a form with the navigation control docked on the left and a details panel filling the
 * rest. Each pane holds a header panel, which holds a list control. The selection handler reads
 * back through that nesting to show the pane's title and entry count.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZendeTro.OutlookPanes;

// A navigation pane with four panes (Tasks starts hidden: the tray's menu adds it back)
// and, on the right, a header panel that follows the selected pane.
class Program
{
	static OutlookPanesControl navigation = new OutlookPanesControl();
	static OutlookPaneHeaderPanel details = new OutlookPaneHeaderPanel();

	[STAThread]
	static void Main()
	{
		Form form = new Form();
		form.Text = "OutlookPanes example";
		form.Size = new Size(640, 480);

		navigation.Dock = DockStyle.Left;
		navigation.Width = 200;
		navigation.SmallImageList = new ImageList();
		navigation.LargeImageList = new ImageList();
		// Only the large list is set to 32 by 32 pixels; the small list keeps the ImageList
		// default of 16 by 16. The same icon goes to index i in both lists, matching image indexes
		// 0 to 3.
		navigation.LargeImageList.ImageSize = new Size(32, 32);
		foreach(Icon icon in new Icon[] { SystemIcons.Application, SystemIcons.Information, SystemIcons.Question, SystemIcons.Exclamation })
		{
			navigation.SmallImageList.Images.Add(icon);
			navigation.LargeImageList.Images.Add(icon);
		}
		AddPane("Mail", 0, new TreeView(), "Inbox", "Drafts", "Sent Items", "Deleted Items");
		AddPane("Calendar", 1, new ListBox(), "Today", "Tomorrow", "Next week");
		AddPane("Contacts", 2, new ListBox(), "Alice", "Bob");
		AddPane("Tasks", 3, new ListBox(), "Write report", "Call Bob", "Book trip").Visible = false;

		details.Dock = DockStyle.Fill;
		navigation.SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged);
		// Adding the Fill panel before the left-docked control lets the navigation take its 200
		// pixels first, and the details panel fills what remains.
		form.Controls.Add(details);
		form.Controls.Add(navigation);
		// Called once by hand so that the details panel shows the first selection before any
		// change event fires.
		OnSelectedIndexChanged(navigation, EventArgs.Empty);
		Application.Run(form);
	}

	/// <summary>
	/// Returns the pane so that the caller can change it further, as is done to hide Tasks.
	/// </summary>
	static OutlookPane AddPane(string title, int imageIndex, Control list, params string[] entries)
	{
		foreach(string entry in entries)
		{
			if(list is TreeView)
				((TreeView)list).Nodes.Add(entry);
			else
				((ListBox)list).Items.Add(entry);
		}
		list.Dock = DockStyle.Fill;
		OutlookPaneHeaderPanel header = new OutlookPaneHeaderPanel();
		header.Title = title;
		header.Dock = DockStyle.Fill;
		header.Controls.Add(list);
		OutlookPane pane = new OutlookPane(title);
		pane.SmallImageIndex = pane.LargeImageIndex = imageIndex;
		pane.Controls.Add(header);
		navigation.Panes.Add(pane);
		return pane;
	}

	static void OnSelectedIndexChanged(object sender, EventArgs e)
	{
		OutlookPane pane = navigation.SelectedPane;
		// This relies on the nesting built in AddPane: the pane's first child is the header and
		// the header's first child is the list.
		Control list = pane.Controls[0].Controls[0];
		// For a TreeView only top-level nodes are counted, so Mail shows "4 entries".
		int count = list is TreeView ? ((TreeView)list).Nodes.Count : ((ListBox)list).Items.Count;
		details.Title = pane.Title;
		details.SubTitle = count + " entries";
	}
}
