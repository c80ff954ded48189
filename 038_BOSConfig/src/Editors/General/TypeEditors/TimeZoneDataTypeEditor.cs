/*
 * A drop-down editor lists the SupportedTimeZones of a TimeZoneData value in a sorted list box. It
 * sets WantedTimeZone to the item picked, changing the object in place, and returns the same
 * object.
 */
using System.Drawing.Design;
using System.ComponentModel;
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DorroFen.Helpers;
using BOSCommon.Node.Attributes;

namespace BOSConfig.Editors.General.TypeEditors;

public class TimeZoneDataTypeEditor : UITypeEditor
{
    private IWindowsFormsEditorService wfes;

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext? context)
    {
        return UITypeEditorEditStyle.DropDown;
    }

    public override object EditValue(ITypeDescriptorContext? context, IServiceProvider? provider, object? value)
    {
        // get the editor service from the service provider
        wfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

        if (wfes != null)
        {
            ListBox comboBoxLanguage = new ListBox();
            comboBoxLanguage.SelectedIndexChanged += comboBoxLanguage_SelectedIndexChanged;
            comboBoxLanguage.DisplayMember = "DisplayString";

            GetTimeZones((TimeZoneData)value, comboBoxLanguage);

            wfes.DropDownControl(comboBoxLanguage);

            // If the drop-down closes without a pick, SelectedItem stays null and WantedTimeZone
            // keeps its old value.
            if (comboBoxLanguage.SelectedItem != null)
            {
                ((TimeZoneData)value).WantedTimeZone = (DorroFen.Helpers.TimeZone)comboBoxLanguage.SelectedItem;
            }
            
        }

        return value;
    }

    /// <summary>
    /// Any selection change closes the drop-down at once, so a first arrow key press already
    /// commits the item it reaches.
    /// </summary>
    private void comboBoxLanguage_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (wfes != null)
            wfes.CloseDropDown();
    }

    private void GetTimeZones(TimeZoneData tzd, ListBox comboBoxLanguage)
    {
        comboBoxLanguage.Items.Clear();
        foreach (var tz in tzd.SupportedTimeZones)
        {
            comboBoxLanguage.Items.Add(tz);
        }
        // Sorted is set after the list is filled, which sorts the items that were just added.
        comboBoxLanguage.Sorted = true;
    }
}
