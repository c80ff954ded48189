using System.ComponentModel;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;

namespace BOSConfig.Editors.Common.Config.SettingsAdapters
{
    /// <summary>
    /// The settings of a theme control (not a node) in a property grid: the given settings of the
    /// control, edited on the control itself; the editors read the control, its panel, node and
    /// configurator.
    /// </summary>
    public class ControlSettingsInfoGridAdapter : GenericSettingsInfoGridAdapter
    {
        /// <summary>Raised after a setting's value was written to the control.</summary>
        public event UpdateDelegate ValueChanged;

        /// <summary>The settings of obj (a control of type controlType) shown, with the node and panel that hold it.</summary>
        public ControlSettingsInfoGridAdapter(NodeHost host, List<SettingData> settings, Type controlType, object obj, IThemePanel panel = null)
            : base(obj, host)
        {
            SettingList = settings;
            ControlType = controlType;
            Object = obj;
            ThemePanel = panel;
            Config = host?.Config;
            Update += () => ValueChanged?.Invoke();
        }

        /// <summary>The control's type, whose settings are shown.</summary>
        public Type ControlType { get; }

        public object Object { get; set; }

        public IThemePanel ThemePanel { get; set; }

        public IConfig Config { get; set; }
    }
}
