/*
 * A dialog for editing a CMString. Show fills the text box from the string's text and loads the
 * result of GetObjectClone on its references into the reference list editor. Every text edit is
 * mirrored into TextValue and raises TextStringChanged. The edited list is exposed through
 * References instead of being written back into the CMString. Window bounds are restored on
 * construction and saved on closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BOSCommon.Helpers;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSCommon;
using BOSCommon.References;
using BOSCommon.ValueTypes;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;

namespace BOSConfig.Editors.Tasks.Config.TaskCommandEditors
{
    public partial class CMStringTypeEditorForm : Form
    {
        public delegate void TextChangedDelegate();
        /// <summary>
        /// Raised after each text box change, once TextValue already holds the new text.
        /// </summary>
        public event TextChangedDelegate? TextStringChanged;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TextValue { get; set; }

        public CMStringTypeEditorForm()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the stored bounds replace the designer's
            // ClientSize.
            AppDataStorage.ApplyFormBounds(this);
        }

        public List<ValueReference> References => propertyReferenceListEditorReportedProperties.CMObjectReferenceList;

        public void Show(IConfig config, NodeHost icmobject, CMString cmstring)
        {
            textBox1.Text = cmstring.Text ?? "";

            // Replaces null with an empty list, so GetObjectClone and the editor never receive
            // null.
            cmstring.References ??= new List<ValueReference>();

            propertyReferenceListEditorReportedProperties.ShowCMObjectReferences(config, (List<ValueReference>)ByteArrayUtil.GetObjectClone(cmstring.References), icmobject, null, ShowFilter.Instances);
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            // Also runs when Show assigns a text that differs from the box's current one.
            TextValue = textBox1.Text;
            TextStringChanged?.Invoke();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // DialogResult is set before Close, so a ShowDialog caller sees OK.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+A selects all text; Handled stops any further processing of the key.
            if (e.Control && e.KeyCode == Keys.A)
            {
                ((TextBox)sender)?.SelectAll();
                e.Handled = true;
            }
        }

        private void CMStringTypeEditorForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Saves the bounds that ApplyFormBounds restores the next time the form is
            // constructed.
            AppDataStorage.SaveFormBounds(this);
        }
    }
}
