using System.Threading;
using BOSCommon.Node.Common;

namespace BOSConfig
{
    /// <summary>The IConfig members the theme designer (Editors/Theme/Config/ThemeEditorWeb) calls.</summary>
    public partial class ConfigPanel
    {
        /// <summary>Back to the node selected before.</summary>
        public void GoBack()
        {
            TreeView.GoBack();
        }

        /// <summary>Forward again to the node left by GoBack.</summary>
        public void GoFwd()
        {
            TreeView.GoFwd();
        }

        /// <summary>Sets the node's setting on the server and in the configurator's copy; returns the setting as the copy then holds it.</summary>
        public Task<object> SetSettingAsync(NodeHost host, string name, object value, CancellationToken token, bool restart = true)
        {
            return Task.Run(() => host.SetSetting(name, value, restart), token);
        }
    }
}
