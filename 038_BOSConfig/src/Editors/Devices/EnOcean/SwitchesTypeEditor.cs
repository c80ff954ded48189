/*
 * Opens SwitchesEditorForm from the property grid to edit an EnOcean switch array on a copy.
 * EditValue deep-copies the current value with a BinaryFormatter round trip that uses the shared
 * surrogate selector, then passes the copy to the form. It returns the form's Switches only when
 * the dialog ends with OK; otherwise the original value comes back untouched.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BOSCommon.Client.Helpers;
using RenriLia.EnOcean.Common;

namespace BOSConfig.Editors.Devices.EnOcean.TypeEditors
{
    /// <summary>
    /// Property editor for EnOcean switches in EnOceanDevice
    /// </summary>
    public class SwitchesTypeEditor : UITypeEditor
    {
        #region Variable
        /// <summary>
        /// Looked up from the provider in EditValue; the dialog is shown only when this service is
        /// found.
        /// </summary>
        private IWindowsFormsEditorService mWfes;
        #endregion


        #region PublicMembers
        /// <summary>
        /// Gets the editor style used by the EditValue method.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Edits the specified object's value using the editor style indicated by GetEditStyle.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="provider"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (provider != null)
                mWfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

            if (mWfes != null)
            {
                object newValue;
                using (Stream stream = new MemoryStream())
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    // Serialize and Deserialize share this selector, so both directions use the
                    // same surrogates.
                    bf.SurrogateSelector = ConfigurationConverterHelper.SurrogateSelector;
                    if (value != null)
                    {
                        // Serializing and then reading back from position 0 yields a separate
                        // copy, so edits cancelled in the form never reach the original value.
                        bf.Serialize(stream, value);
                        stream.Position = 0;
                        newValue = bf.Deserialize(stream);
                    }
                    else
                        newValue = new EnOceanSwitch[0];
                }

                // The cast requires the copied value to be an EnOceanSwitch array.
                SwitchesEditorForm form = new SwitchesEditorForm((EnOceanSwitch[])newValue);
                form.ShowDialog();
                if (form.DialogResult == System.Windows.Forms.DialogResult.OK)
                    value = form.Switches;
            }
            return value;
        }
        #endregion
    }
}
