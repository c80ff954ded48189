/*
 * A modal editor for a PlaySound value opens SoundsEditor on the current sound. On OK it writes
 * the chosen sound back into the same PlaySound object, or an empty string if nothing is
 * highlighted. The incoming value must be a PlaySound. Cancel leaves it untouched.
 */
using System.Drawing.Design;
using System.ComponentModel;
using System;
using BOSConfig.Editors.Common.Config.Media;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using BOSCommon.Client.Actions;

namespace BOSConfig.Editors.General.TypeEditors;

public class SoundPathTypeEditor : UITypeEditor
{
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext? context)
    {
        return UITypeEditorEditStyle.Modal;
    }

    public override object EditValue(ITypeDescriptorContext? context, IServiceProvider? provider, object? value)
    {
        var config = SettingsInfoGridAdapterHelpers.GetIConfigFromContext(context);

        SoundsEditor soundsEditor = new SoundsEditor();

        string currentSound = ((PlaySound)value).Sound;
        // display current value
        soundsEditor.ShowData(currentSound, config);

        var dialogResult = soundsEditor.ShowDialog();
        if (dialogResult == System.Windows.Forms.DialogResult.OK)
        {
            // if something new selected
            if (soundsEditor.SelectedItem != null)
            {
                ((PlaySound)value).Sound = soundsEditor.SelectedItem;
            }
            // if nothing is highlighted but okay is pressed
            else
            {
                ((PlaySound)value).Sound = "";
            }
            // reset value
            if (context != null && context.Instance != null)
            {
                // Because the object is changed in place, the same reference is returned. SetValue
                // assigns it to the instance again so that the owner receives the updated sound.
                context.PropertyDescriptor.SetValue(context.Instance, value);
            }
            return value;
        }
        return value;
    }
}
