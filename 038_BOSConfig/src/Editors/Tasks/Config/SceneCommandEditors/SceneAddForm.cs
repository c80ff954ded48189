using BOSCommon.Helpers;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Tasks.Config.TaskCommandEditors;
using RenriLia.Tasks.Common.Scene;

namespace BOSConfig.Editors.Tasks.Config.SceneCommandEditors
{
    /// <summary>
    /// Edits one member of a scene: its name, the value it sets when the scene runs and the value
    /// it sets it to. The member is changed on OK.
    /// </summary>
    public class SceneAddForm : ReferenceValueForm
    {
        private readonly NodeHost mScene;
        private readonly TextBox mName = new TextBox { Name = "textBoxName" };
        private SceneValue mValue;

        public SceneAddForm(NodeHost scene) : base("Scene Value")
        {
            mScene = scene;
            AddRow("Name", mName);
            AddRow("Value", ValueEditor);
        }

        public void Edit(SceneValue value, IConfig config, NodeHost parentNode)
        {
            mValue = value;
            mName.Text = value.DisplayName;
            ShowReference(config, parentNode, value.Reference, ShowFilter.WritableValue, value.Value);
        }

        protected override bool Accept()
        {
            if (!CheckReference()
                || !Check(Selector.ValueReference.ObjectName != mScene?.Path, "A scene cannot set its own values.")
                || !Check(ValueEditor.Value != null, "Field Value was not set."))
            {
                return false;
            }

            mValue.DisplayName = mName.Text;
            mValue.Reference = Selector.ValueReference;
            mValue.Value = ValueEditor.Value;
            return true;
        }
    }
}
