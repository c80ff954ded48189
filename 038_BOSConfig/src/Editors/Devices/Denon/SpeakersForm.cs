/*
 * Lets the user pick speakers for a SpeakersGroup from a list of names and choose which one is the
 * coordinator, shown as the group's first speaker. LoadControl must run first: it supplies the
 * group and the names, then binds them to the checked list. User edits to the list, the Select All
 * box and the coordinator button all rewrite the group's Speakers list directly.
 */
using UICommon.Controls;
using BOSCommon.References;
using RenriLia.Denon.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RenriLia.Denon.TypeEditors
{
	public partial class SpeakersForm : Form
	{
		public SpeakersGroup SpeakersList;
		private List<string> mAllSpeakers;

		public SpeakersForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Edits currentlySelectedSpeakers in place rather than a copy.
		/// </summary>
		public void LoadControl(List<string> allSpeakers, SpeakersGroup currentlySelectedSpeakers)
		{
			SpeakersList = currentlySelectedSpeakers;
			mAllSpeakers = allSpeakers;
			RefreshCheckListBox();
		}

		private void RefreshCheckListBox()
		{
			checkedListBoxAddressBook.DataSource = null;
			checkedListBoxAddressBook.DataSource = mAllSpeakers;

			// Unhooked so the SetItemChecked calls below do not run the user handler and rebuild
			// the group while it is being read.
			checkedListBoxAddressBook.ItemCheck -= checkedListBoxAddressBook_ItemCheck;
			DisplayCoordinator();

			for (int i = 0; i < SpeakersList.Speakers.Count; i++)
			{
				int index = checkedListBoxAddressBook.Items.IndexOf(SpeakersList.Speakers[i].ObjectName);

				if (index >= 0)
					checkedListBoxAddressBook.SetItemChecked(index, true);
				else
				{
					// Speakers whose name is not in the list are dropped; i-- keeps the next entry
					// from being skipped.
					SpeakersList.Speakers.RemoveAt(i);
					i--;
				}
			}

			checkedListBoxAddressBook.ItemCheck += checkedListBoxAddressBook_ItemCheck;
			SetGeneralCheckBox();
		}

		private void checkedListBoxAddressBook_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// ItemCheck fires before the item's state changes, so CheckedItems lacks the change;
			// the list is rebuilt from it, then the selected item is added or removed by NewValue.
			string coordinator = SpeakersList.Speakers.Count > 0 ? SpeakersList.Speakers[0].ObjectName : null;
			SpeakersList.Speakers.Clear();
			foreach (string x in checkedListBoxAddressBook.CheckedItems)
			{
				SpeakersList.Speakers.Add(new NodeReference(x));
			}

			if (e.NewValue == CheckState.Checked)
			{
				SpeakersList.Speakers.Add(new NodeReference((string)checkedListBoxAddressBook.SelectedItem));
			}
			else if (e.NewValue == CheckState.Unchecked)
			{
				SpeakersList.Speakers.Remove(SpeakersList.Speakers.Find(x => (x.ObjectName == (string)checkedListBoxAddressBook.SelectedItem)));
			}

			// Rebuilding loses the old first entry's position, so the previous coordinator is
			// passed back to SetMaster if it is still checked.
			if (coordinator != null && SpeakersList.Speakers.Exists(x => x.ObjectName == coordinator))
				SpeakersList.SetMaster(new NodeReference(coordinator));
			DisplayCoordinator();

			SetGeneralCheckBox();
		}

		private void checkBox1_CheckStateChanged(object sender, EventArgs e)
		{
			SpeakersList.Speakers.Clear();
			// Any state except Checked, including Indeterminate, clears every speaker.
			if (checkBox1.CheckState == CheckState.Checked)
			{
				foreach (string x in mAllSpeakers)
				{
					SpeakersList.Speakers.Add(new NodeReference(x));
				}
			}
			RefreshCheckListBox();
		}

		private void SetGeneralCheckBox()
		{
			// Unhooked so setting the state does not clear the group. With 2 of 5 checked the box
			// becomes Indeterminate; a count above the total matches no branch and leaves it
			// unchanged.
			checkBox1.CheckStateChanged -= checkBox1_CheckStateChanged;
			int checkedCount = SpeakersList.Speakers.Count;
			if (checkedCount == 0)
			{
				checkBox1.CheckState = CheckState.Unchecked;
			}
			else if (checkedCount > 0 && checkedCount < mAllSpeakers.Count)
			{
				checkBox1.CheckState = CheckState.Indeterminate;
			}
			else if (checkedCount == mAllSpeakers.Count)
			{
				checkBox1.CheckState = CheckState.Checked;
			}
			checkBox1.CheckStateChanged += checkBox1_CheckStateChanged;
		}

		private void buttonSetAsCoordinator_Click(object sender, EventArgs e)
		{
			//Set as Coordinator only selected speaker, not the one with gree check mark.
			var speakerName = (string)checkedListBoxAddressBook.SelectedItem;
			if (string.IsNullOrEmpty(speakerName))
				return;

			// Checking an unchecked item runs the ItemCheck handler, which adds it to the group
			// before SetMaster.
			if (!checkedListBoxAddressBook.GetItemChecked(checkedListBoxAddressBook.SelectedIndex))
				checkedListBoxAddressBook.SetItemChecked(checkedListBoxAddressBook.SelectedIndex, true);

			SpeakersList.SetMaster(new NodeReference(speakerName));
			DisplayCoordinator();
		}

		private void DisplayCoordinator()
		{
			if (SpeakersList.Speakers.Count > 0)
				labelCoordinator.Text = $"Coordinator: {SpeakersList.Speakers[0].ObjectName}";
			else
				labelCoordinator.Text = "";
		}
	}
}
