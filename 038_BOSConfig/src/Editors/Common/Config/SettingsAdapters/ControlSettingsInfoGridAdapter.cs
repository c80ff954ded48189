using BOSCommon.Interfaces;
using BOSCommon.Node.Common;

namespace BOSConfig.Editors.Common.Config.SettingsAdapters
{
    /// <summary>What an editor reads of a theme control's settings in the grid: the control, its panel, node and configurator.</summary>
    public class ControlSettingsInfoGridAdapter
    {
        public object Object { get; set; }

        public IThemePanel ThemePanel { get; set; }

        public NodeHost Host { get; set; }

        public IConfig Config { get; set; }
    }
}
