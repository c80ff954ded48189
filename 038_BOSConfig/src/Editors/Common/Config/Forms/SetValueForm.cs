using BOSCommon.Node.Attributes;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.Common.Config.Helpers;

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
            MinimizeBox = false;
            MaximizeBox = false;
            Controls.Add(mEditor);
            DialogButtons.Add(this);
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
