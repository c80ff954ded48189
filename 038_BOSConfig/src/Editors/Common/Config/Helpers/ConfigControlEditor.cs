using System.ComponentModel;
using System.Drawing.Design;
using BOSCommon.Node.Attributes;
using BOSConfig.Editors.Common.Config.Editors;
using BOSConfig.Editors.Common.Config.Interfaces;

namespace BOSConfig.Editors.Common.Config.Helpers
{
    /// <summary>
    /// Opens a setting's panel ([NodeSetting] ConfigControl) from the settings grid: a window
    /// holding the panel, loaded with the node and the setting. The panel writes its changes to
    /// the node itself (ConfigControlBase.OnAfterNodeEdited).
    /// </summary>
    public class ConfigControlEditor : EditorBase
    {
        private readonly ConfigControlBase mPanel;
        private readonly NodeSettingData mSetting;

        public ConfigControlEditor(ConfigControlBase panel, NodeSettingData setting)
        {
            mPanel = panel;
            mSetting = setting;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => UITypeEditorEditStyle.Modal;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var host = Host ?? mSetting.NodeObject?.Host;
            using (var form = new Form { Text = mSetting.DisplayName, StartPosition = FormStartPosition.CenterParent, Size = new Size(500, 360) })
            {
                mPanel.Dock = DockStyle.Fill;
                form.Controls.Add(mPanel);
                mPanel.LoadControl(host?.Config, host, mSetting);
                form.ShowDialog();
                form.Controls.Remove(mPanel);
            }

            return mSetting.Value;
        }
    }
}
