/*
 * A user control that edits a multiline text and a list of value references. It exposes the text
 * through the overridden Text property and the list through References, and raises
 * TextStringChanged on each text edit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BOSCommon;
using BOSCommon.Helpers;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.References;

namespace BOSConfig.Editors.Tasks.Config.TaskCommandEditors
{
  public partial class SetTextControl : UserControl
  {
    public delegate void TextChangedDelegate();

    public event TextChangedDelegate TextStringChanged;

    public SetTextControl()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Hidden from designer serialization so the designer does not persist the typed text.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override string Text
    {
      get { return this.textBox1.Text; }
      set { this.textBox1.Text = value; }
    }

    public List<ValueReference> References
    {
      get { return this.propertyReferenceListEditorReportedProperties.CMObjectReferenceList; }
    }

    public void Show(IConfig config, NodeHost icmobject, string text, List<ValueReference> cmObjectReferences)
    {
      this.textBox1.Text = text;
      // The editor receives the object returned by GetObjectClone, not the caller's list, so edits
      // are read back through References.
      this.propertyReferenceListEditorReportedProperties.ShowCMObjectReferences(config, (List<ValueReference>)ByteArrayUtil.GetObjectClone(cmObjectReferences), icmobject, null, ShowFilter.Normal);
    }

    private void textBox1_TextChanged(object sender, EventArgs e)
    {
      this.Text = this.textBox1.Text;

      TextStringChanged?.Invoke();
    }

    private void textBox1_KeyDown(object sender, KeyEventArgs e)
    {
      // Ctrl+A selects the whole text, and marking it handled stops further processing of the key.
      if (e.Control && e.KeyCode == Keys.A)
      {
        (sender as TextBox)?.SelectAll();
        e.Handled = true;
      }
    }
  }
}
