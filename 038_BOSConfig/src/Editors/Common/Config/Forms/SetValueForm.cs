using BOSCommon.Node.Attributes;
using BOSConfig.Editors.Common.Config.Controls;

namespace BOSConfig.Editors.Common.Config.Forms
{
    /// <summary>Asks for one value (of a setting or a value) for all the selected rows; Value holds it after OK.</summary>
    public class SetValueForm : Form
    {
        private readonly GenericValueEditor mEditor = new GenericValueEditor { Dock = DockStyle.Top, Height = 24, Name = "valueEditor" };

        public SetValueForm()
        {
            Name = "SetValueForm";
            Text = "Set value";
            ClientSize = new Size(360, 90);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(mEditor);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            Padding = new Padding(8);
        }

        /// <summary>The value entered.</summary>
        public object Value => mEditor.Value;

        /// <summary>Starts from the value; for a setting, its own editor (NodeSetting Editor) is used.</summary>
        public void ShowValue(object value, NodeSettingData setting = null)
        {
            mEditor.EditedType = value?.GetType() ?? setting?.ValueType;
            if (setting?.GetEditor() is System.Drawing.Design.UITypeEditor editor)
            {
                mEditor.Editor = editor;
            }

            mEditor.Value = value;
        }
    }
}
