using System.ComponentModel;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.SettingsAdapters;

namespace BOSConfig.Editors.Common.Config.Helpers
{
    /// <summary>
    /// The context the settings grid hands a setting's editor: the node's settings adapter as the
    /// instance (SettingsInfoGridAdapterHelpers reads the node and the configurator from it) and
    /// the setting's descriptor.
    /// </summary>
    public class SettingEditorContext : ITypeDescriptorContext
    {
        public SettingEditorContext(NodeHost host, NodeSettingData setting)
        {
            var adapter = new SettingsInfoGridAdapter(host, host.NodeObject.NodeSettings, null);
            Instance = adapter;
            PropertyDescriptor = adapter.GetProperties(new Attribute[0]).Find(setting.Name, false);
        }

        public IContainer Container => null;

        public object Instance { get; }

        public PropertyDescriptor PropertyDescriptor { get; }

        public void OnComponentChanged()
        {
        }

        public bool OnComponentChanging()
        {
            return true;
        }

        public object GetService(Type serviceType)
        {
            return null;
        }
    }
}
