/*
 * A drop-down property editor lets the user pick a region and stores the region's English name.
 * The offered regions are those whose cultures use the language in the sibling
 * "LanguageEnglishName" setting. EditValue builds a search box over a list box and blocks in
 * DropDownControl until a click, Enter or Escape closes it. The handlers record the choice in
 * _selectedRegion, which EditValue reads once the drop-down returns. If no language can be
 * resolved, the list is empty and the value comes back unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BOSCommon.Node.Attributes;
using BOSConfig.Editors.Common.Config.SettingsAdapters;

namespace BOSConfig.Editors.General.TypeEditors;

public class RegionTypeEditor : UITypeEditor
{
   /// <summary>
   /// These are kept as fields because the click lambda and HandleSearchBoxKeyDown must both close
   /// the drop-down and record the pick for EditValue.
   /// </summary>
   private IWindowsFormsEditorService _wfes;
   private RegionInfo _selectedRegion;
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext? context)
    {
        return UITypeEditorEditStyle.DropDown;
    }

    public override object EditValue(ITypeDescriptorContext? context, IServiceProvider? provider, object? value)
    {
         _wfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
        if (_wfes == null)
            return value;

        // The field is cleared before each edit so that a region picked in an earlier edit is not
        // returned again.
        _selectedRegion = null;
        // cache all available regions for the given language
        var allRegions = GetAvailableRegions(GetSelectedLanguage(context));

        // DisplayMember shows RegionInfo.EnglishName, the same string that EditValue returns and
        // that SelectCurrentValue matches against.
        var listBox = new ListBox
        {
            DisplayMember = "EnglishName",
            Height = 300,
            BorderStyle = BorderStyle.None
        };

        var searchBox = new TextBox
        {
            Dock = DockStyle.Top,
            BorderStyle = BorderStyle.FixedSingle
        };

        var panel = new Panel
        {
            Width = 250,
            Height = 330
        };
        panel.Controls.Add(listBox);
        panel.Controls.Add(searchBox);

        // The list is placed by hand under the docked search box and fills the rest of the panel,
        // for example 330 minus the search box height.
        listBox.Top = searchBox.Height;
        listBox.Left = 0;
        listBox.Width = panel.Width;
        listBox.Height = panel.Height - searchBox.Height;
        listBox.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;

        PopulateRegions(listBox, allRegions, "");
        // The current value is preselected; only a mouse click on an item or Enter commits a
        // region and closes the drop-down.
        SelectCurrentValue(listBox, value as string);

        // Each keystroke rebuilds the list from the cached allRegions, which drops the current
        // selection. Typing "ger", for example, keeps only names starting with "Ger" in any letter
        // case.
        searchBox.TextChanged += (s, e) => PopulateRegions(listBox, allRegions, searchBox.Text);
        searchBox.KeyDown += (s, e) => HandleSearchBoxKeyDown(e, listBox);
        listBox.MouseClick += (s, e) => 
        {
            // IndexFromPoint rejects clicks on empty space below the last item, so such a click
            // does not commit an item that was highlighted by the arrow keys.
            if (listBox.IndexFromPoint(e.Location) != ListBox.NoMatches &&
                listBox.SelectedItem is RegionInfo selectedRegion)
            {
                _selectedRegion = selectedRegion;
                _wfes?.CloseDropDown();
            }
        };

        panel.VisibleChanged += (s, e) =>
        {
            if (panel.Visible)
            {
                // BeginInvoke defers the focus call until the drop-down has finished showing, so
                // typing lands in the search box.
                panel.BeginInvoke(new Action(() => searchBox.Focus()));
            }
        };

        _wfes.DropDownControl(panel);

        // This returns a string, the English name. When the drop-down closes any other way, such
        // as with Escape, the original value is returned.
        return _selectedRegion != null ? _selectedRegion.EnglishName : value;
    }

    /// <summary>
    /// Up and Down move the list selection while focus stays in the search box. Handled and
    /// SuppressKeyPress keep the text box from also acting on these keys. Enter commits only when
    /// an item is selected.
    /// </summary>
    private  void HandleSearchBoxKeyDown(KeyEventArgs e, ListBox listBox)
    {
        switch (e.KeyCode)
        {
            case Keys.Enter:
                if (listBox.SelectedItem is RegionInfo selectedRegion)
                {
                    _selectedRegion = selectedRegion;
                    _wfes?.CloseDropDown();
                }
                e.Handled = true; // Prevent the event from propagating further
                e.SuppressKeyPress = true; // Also prevent the key press event from being handled further
                break;
            case Keys.Escape:
                _selectedRegion = null;
                _wfes?.CloseDropDown();
                break;
            case Keys.Down:
                if (listBox.Items.Count > 0)  // Only move down if there are items to select
                {
                    // With 5 items, Down from no selection (-1) goes to 0, and at index 4 it stays
                    // at 4. Up clamps at 0, so Up from -1 also lands on 0.
                    listBox.SelectedIndex = Math.Min(listBox.SelectedIndex + 1, listBox.Items.Count - 1);
                }
                e.Handled = true;
                e.SuppressKeyPress = true;
                break;
            case Keys.Up:
                if (listBox.Items.Count > 0)  // Only move up if there are items to select
                {
                    listBox.SelectedIndex = Math.Max(listBox.SelectedIndex - 1, 0);
                }
                e.Handled = true;
                e.SuppressKeyPress = true;
                break;
        }
    }

    /// <summary>
    /// Returns null when the context does not belong to a SettingsInfoGridAdapter, or when no
    /// string-valued setting is named "LanguageEnglishName" in any letter case.
    /// </summary>
    private static string GetSelectedLanguage(ITypeDescriptorContext? context)
    {
        // get awareness of what is in the object area
        var infoGridAdapter = context?.Instance as SettingsInfoGridAdapter;
        if (infoGridAdapter == null)
            return null;

        // check what language is selected
        var selectedLanguage = infoGridAdapter.SettingList
            .FirstOrDefault(p => p.Name.Equals("LanguageEnglishName", StringComparison.OrdinalIgnoreCase) &&
                                                        p.Value is string)
            ?.Value as string;

        // return null if selected langauge is null
        return selectedLanguage;
    }

    /// <summary>
    /// The language name is mapped to a two-letter code, such as "English" to "en". Every specific
    /// culture with that code, such as en-US or en-GB, is turned into its RegionInfo. The result
    /// keeps one entry per region code and is sorted by English name.
    /// </summary>
    private static List<RegionInfo> GetAvailableRegions(string selectedLanguage)
    {
        if (selectedLanguage == null)
        {
            return new List<RegionInfo>();
        }

        // Convert the selected language into a culture-specific region
        var langCode = GetLanguageCode(selectedLanguage);
        if (string.IsNullOrEmpty(langCode))
        {
            return new List<RegionInfo>();
        }

        // Find all available regions for the language
        return CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                          .Where(ci => ci.TwoLetterISOLanguageName.Equals(langCode, StringComparison.OrdinalIgnoreCase))
                          .Select(ci =>
                          {
                              try
                              {
                                  // Cultures whose name cannot build a RegionInfo are mapped to
                                  // null and removed by the next Where.
                                  return new RegionInfo(ci.Name);
                              }
                              catch
                              {
                                  return null;
                              }
                          })
                          .Where(r => r != null)
                          .DistinctBy(r => r.TwoLetterISORegionName)
                          .OrderBy(r => r.EnglishName)
                          .Cast<RegionInfo>()
                          .ToList();
    }

    /// <summary>
    /// The match ignores letter case. A null or empty value, or a name that is not in the list,
    /// leaves nothing preselected.
    /// </summary>
    private static void SelectCurrentValue(ListBox listBox, string currentValue)
    {
        if (string.IsNullOrEmpty(currentValue))
            return;

        foreach (RegionInfo item in listBox.Items)
        {
            if (item.EnglishName.Equals(currentValue, StringComparison.OrdinalIgnoreCase))
            {
                listBox.SelectedItem = item;
                break;
            }
        }
    }

    /// <summary>
    /// BeginUpdate and EndUpdate batch the clear-and-refill into one redraw. The filter is a
    /// case-insensitive prefix match on the English name, and an empty filter shows every region.
    /// </summary>
    private static void PopulateRegions(ListBox listBox, List<RegionInfo> regions, string filter)
    {
        listBox.BeginUpdate();
        listBox.Items.Clear();

        IEnumerable<RegionInfo> filteredRegions;
        if (!string.IsNullOrEmpty(filter))
        {
            filteredRegions = regions.Where(r => r.EnglishName.StartsWith(filter, StringComparison.OrdinalIgnoreCase));
        }
        else
        {
            filteredRegions = regions;
        }

        foreach (var region in filteredRegions)
        {
            listBox.Items.Add(region);
        }

        listBox.EndUpdate();
    }

    /// <summary>
    /// Looks for a neutral culture by English or native name, so both "German" and "Deutsch" give
    /// "de". Returns null when nothing matches.
    /// </summary>
    private static string GetLanguageCode(string languageName)
    {
        if (string.IsNullOrWhiteSpace(languageName))
            return null;

        var cultureInfo = CultureInfo.GetCultures(CultureTypes.NeutralCultures)
                              .FirstOrDefault(c => c.EnglishName.Equals(languageName, StringComparison.OrdinalIgnoreCase) ||
                                                   c.NativeName.Equals(languageName, StringComparison.OrdinalIgnoreCase));

        return cultureInfo?.TwoLetterISOLanguageName;
    }
}
