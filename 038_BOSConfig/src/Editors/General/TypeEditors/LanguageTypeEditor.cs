/*
 * Offers a searchable drop-down of the cultures in NamespaceBrowser.Languages, shown and matched
 * by EnglishName. Typing in the search box rebuilds the list by prefix, arrow keys move the
 * selection, and a click or Enter stores the culture and closes the drop-down; the edited value
 * becomes that culture's EnglishName, or stays as it was when the drop-down closes without a pick.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Globalization;

using BOSCommon.Helpers.Namespace;
using BOSCommon;

namespace BOSConfig.Editors.General.TypeEditors
{
	public class LanguageTypeEditor : UITypeEditor
	{
		private IWindowsFormsEditorService _wfes;
		private CultureInfo _selectedCulture;

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			_wfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (_wfes == null) return value;

			// The editor instance keeps its fields between edits, so a culture picked last time is
			// cleared here; otherwise closing without a pick would return it again.
			_selectedCulture = null;

			// --- ListBox ---
			var listBox = new ListBox
			{
				DisplayMember = "EnglishName",
				Height = 300,
				BorderStyle = BorderStyle.None
			};

			// --- Text Box ---
			var searchBox = new TextBox
			{
				Dock = DockStyle.Top,
				BorderStyle = BorderStyle.FixedSingle
			};

			// --- Host panel ---
			var panel = new Panel { Width = 250, Height = 330 };  // reserve space for textbox on top
			panel.Controls.Add(listBox);
			panel.Controls.Add(searchBox);

			// Layout ListBox filling below the TextBox
			listBox.Top = searchBox.Height;
			listBox.Left = 0;
			listBox.Width = panel.Width;
			listBox.Height = panel.Height - searchBox.Height;
			listBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

			// Filling must come first: SelectCurrentValue only searches items already in the list.
			PopulateLanguages(listBox, string.Empty);
			SelectCurrentValue(listBox, value as string);

			// Each keystroke rebuilds the list, which drops the current selection.
			searchBox.TextChanged += (s, e) => PopulateLanguages(listBox, searchBox.Text);
			searchBox.KeyDown += (s, e) => HandleSearchBoxKeyDown(e, listBox);
			listBox.Click += (s, e) =>
			{
				if (listBox.SelectedItem is CultureInfo ci)
				{
					_selectedCulture = ci;
					_wfes?.CloseDropDown();
				}
			};

			panel.VisibleChanged += (s, e) =>
			{
				if (panel.Visible)
				{
					// Focus is deferred with BeginInvoke so it is set after the drop-down has
					// finished showing, letting typing go straight to the search box.
					panel.BeginInvoke((Action)(() => searchBox.Focus()));
				}
			};

			_wfes.DropDownControl(panel);
			return _selectedCulture != null ? _selectedCulture.EnglishName : value;
		}

		private void HandleSearchBoxKeyDown(KeyEventArgs e, ListBox listBox)
		{
			switch (e.KeyCode)
			{
				case Keys.Enter:
					if (listBox.SelectedItem is CultureInfo ci)
					{
						_selectedCulture = ci;
						_wfes?.CloseDropDown();
					}
					e.Handled = e.SuppressKeyPress = true;
					break;

				case Keys.Escape:
					_selectedCulture = null; // clear selection so no reset happens
					_wfes?.CloseDropDown();
					break;

				// With nothing selected the index is -1, so Down gives Math.Min(0, Count - 1) = 0
				// and Up gives Math.Max(-2, 0) = 0; both land on the first item.
				case Keys.Down:
					if (listBox.Items.Count > 0)
						listBox.SelectedIndex = Math.Min(listBox.SelectedIndex + 1, listBox.Items.Count - 1);
					e.Handled = e.SuppressKeyPress = true;
					break;

				case Keys.Up:
					if (listBox.Items.Count > 0)
						listBox.SelectedIndex = Math.Max(listBox.SelectedIndex - 1, 0);
					e.Handled = e.SuppressKeyPress = true;
					break;
			}
		}

		private static void SelectCurrentValue(ListBox listBox, string currentValue)
		{
			if (string.IsNullOrEmpty(currentValue)) return;

			foreach (CultureInfo ci in listBox.Items)
			{
				// Matching ignores case; when no name matches, nothing is selected.
				if (ci.EnglishName.Equals(currentValue, StringComparison.OrdinalIgnoreCase))
				{
					listBox.SelectedItem = ci;
					break;
				}
			}
		}

		private static void PopulateLanguages(ListBox listBox, string filter)
		{
			listBox.BeginUpdate();
			listBox.Items.Clear();

			// A culture is kept when the filter is empty or its EnglishName starts with the
			// filter, ignoring case: "ger" keeps "German" but not a name such as "Swiss German".
			var cultures = NamespaceBrowser.Languages
				.Where(ci => string.IsNullOrEmpty(filter) || ci.EnglishName.StartsWith(filter, StringComparison.OrdinalIgnoreCase))
				.OrderBy(ci => ci.EnglishName);

			foreach (var ci in cultures)
				listBox.Items.Add(ci);

			listBox.EndUpdate();
		}
	}
}
