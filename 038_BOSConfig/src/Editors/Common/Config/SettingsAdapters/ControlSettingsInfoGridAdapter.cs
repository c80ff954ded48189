using System.ComponentModel;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;

namespace BOSConfig.Editors.Common.Config.SettingsAdapters
{
    /// <summary>
    /// A theme control's settings in the grid (the theme designer's property grid): the control's
    /// [SettingInfo] entries, written to the control when edited, and what an editor reads of them:
    /// the control, its panel, node and configurator.
    /// </summary>
    public class ControlSettingsInfoGridAdapter : GenericSettingsInfoGridAdapter, ICustomTypeDescriptor
    {
        public ControlSettingsInfoGridAdapter(NodeHost host, List<SettingData> settings, Type controlType, object control, IThemePanel panel = null)
            : base(control, host)
        {
            SettingList = settings;
            ControlType = controlType;
            Object = control;
            ThemePanel = panel;
            Config = host?.Config;
        }

        /// <summary>The control's type, whose settings are shown.</summary>
        public Type ControlType { get; }

        public object Object { get; set; }

        public IThemePanel ThemePanel { get; set; }

        public IConfig Config { get; set; }

        /// <summary>
        /// The adapter owns its entries: the theme type editors find it as their context's instance, and
        /// Mono's grid, which puts the owner in place of the selected object, still shows it after a Refresh.
        /// </summary>
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }
    }
}
