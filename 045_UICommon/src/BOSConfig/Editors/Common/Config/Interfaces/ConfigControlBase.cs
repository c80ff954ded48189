using System.Windows.Forms;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace BOSConfig.Editors.Common.Config.Interfaces
{
    /// <summary>
    /// Base of a setting's own panel ([NodeSetting] ConfigControl): the settings grid creates it,
    /// calls LoadControl with the node and the setting, and shows it. The panel edits the
    /// setting's value and wraps each change in OnBeforeNodeEdited / OnAfterNodeEdited; by default
    /// the change is then written to the node (and so to the server).
    /// </summary>
    public class ConfigControlBase : UserControl
    {
        /// <summary>The configurator the panel works in.</summary>
        public IConfig Config { get; set; }

        /// <summary>The node whose setting the panel edits.</summary>
        public NodeHost Host { get; set; }

        /// <summary>The edited setting (its name and value).</summary>
        public NodeSettingData Setting { get; set; }

        /// <summary>The edited setting as the panel changes it (the one LoadControl was given).</summary>
        public NodeSettingData NewObjectState => Setting;

        /// <summary>The panel fills the space it is shown in.</summary>
        public virtual bool Docked => false;

        public virtual void LoadControl(IConfig configuration, NodeHost selectedObject, NodeSettingData value)
        {
            Config = configuration;
            Host = selectedObject;
            Setting = value;
        }

        /// <summary>Called before the panel changes the setting's value.</summary>
        public virtual void OnBeforeNodeEdited()
        {
        }

        /// <summary>Called after the panel changed the setting's value: sets the node's setting to it.</summary>
        public virtual void OnAfterNodeEdited()
        {
            if (Host != null && Setting != null)
            {
                Host.SetSetting(Setting.Name, Setting.Value, false);
                Host.ForcePropertyChange(Setting.Name);
            }
        }
    }
}
