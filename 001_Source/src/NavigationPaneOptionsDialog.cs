/*
 * Shows a dialog in which the user picks which of the owner's panes are visible and in what order.
 * The constructor fills a checked list from owner.Panes, with each pane's Visible value as its
 * check mark. Move Up and Move Down reorder the selected entry and keep its check mark. Only OK
 * writes anything back: it sets each pane's visibility and its position among the owner's child
 * controls from the list, then lays the owner out again. Cancel has no handler, so closing the
 * dialog that way changes nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZendeTro.OutlookPanes
{
	/// <summary>
	/// The navigation pane options: which panes show and in what order.
	/// </summary>
	internal class NavigationPaneOptionsDialog : Form
	{
		private OutlookPanesControl owner;
		internal CheckedListBox paneList = new CheckedListBox();
		internal Button moveUpButton = new Button();
		internal Button moveDownButton = new Button();
		internal Button okButton = new Button();
		internal Button cancelButton = new Button();

		public NavigationPaneOptionsDialog(OutlookPanesControl owner)
		{
			this.owner = owner;
			// The title is the menu item text without its trailing dots, so "Navigation Pane
			// Options..." becomes "Navigation Pane Options".
			Text = owner.IconTrayOptions.NavigationPaneOptionsMenuitemText.TrimEnd('.');
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(300, 200);

			paneList.Bounds = new Rectangle(8, 8, 196, 184);
			paneList.CheckOnClick = true;
			// DisplayMember makes each entry show the pane's Title property instead of the result
			// of ToString.
			paneList.DisplayMember = "Title";
			foreach(OutlookPane pane in owner.Panes)
				paneList.Items.Add(pane, pane.Visible);
			// Selecting the first entry lets Move Up and Move Down work at once. With no panes,
			// SelectedIndex stays -1 and MoveSelected does nothing.
			if(paneList.Items.Count > 0)
				paneList.SelectedIndex = 0;

			AddButton(moveUpButton, "Move &Up", 8, new EventHandler(OnMoveUp));
			AddButton(moveDownButton, "Move &Down", 38, new EventHandler(OnMoveDown));
			AddButton(okButton, "OK", 136, new EventHandler(OnOk));
			AddButton(cancelButton, "Cancel", 166, null);
			okButton.DialogResult = DialogResult.OK;
			cancelButton.DialogResult = DialogResult.Cancel;
			AcceptButton = okButton;
			CancelButton = cancelButton;
			Controls.Add(paneList);
		}

		private void AddButton(Button button, string text, int top, EventHandler click)
		{
			button.Text = text;
			button.Bounds = new Rectangle(212, top, 80, 24);
			if(click != null)
				button.Click += click;
			Controls.Add(button);
		}

		/// <summary>
		/// MoveSelected moves the selected entry by removing it and inserting it again. For
		/// example, index 2 with offset -1 gives target 1. A move past either end, such as moving
		/// the first entry up, returns without changing anything.
		/// </summary>
		private void MoveSelected(int offset)
		{
			int index = paneList.SelectedIndex;
			int target = index + offset;
			if(index < 0 || target < 0 || target >= paneList.Items.Count)
				return;
			object pane = paneList.Items[index];
			// The check state is read before RemoveAt because the removed entry loses it, and it
			// is put back on the new index below.
			bool isChecked = paneList.GetItemChecked(index);
			paneList.Items.RemoveAt(index);
			paneList.Items.Insert(target, pane);
			paneList.SetItemChecked(target, isChecked);
			paneList.SelectedIndex = target;
		}

		private void OnMoveUp(object sender, EventArgs e)
		{
			MoveSelected(-1);
		}

		private void OnMoveDown(object sender, EventArgs e)
		{
			MoveSelected(1);
		}

		private void OnOk(object sender, EventArgs e)
		{
			for(int i = 0; i < paneList.Items.Count; i++)
			{
				OutlookPane pane = (OutlookPane)paneList.Items[i];
				pane.Visible = paneList.GetItemChecked(i);
				// The pane's place in the owner's child control collection is set to its position
				// in the list.
				owner.Controls.SetChildIndex(pane, i);
			}
			// Lays the owner out again so that the new visibility and order take effect.
			owner.PerformLayout();
		}
	}
}
