/*
 * Implements, for the configurator's panel, the IConfig calls that editors use: finding a node by
 * path, calling its functions, reading its properties, and keeping a list of subnode managers that
 * are told about server values.
 */
using System.Globalization;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;

namespace BOSConfig
{
    /// <summary>The IConfig members the editors of the parts call: by-path functions and properties, subnode managers.</summary>
    public partial class ConfigPanel
    {
        private readonly List<ISubnodeManager> mSubnodeManagers = new List<ISubnodeManager>();

        public string ServerURL
        {
            get
            {
                // The profile's current URL takes precedence over its stored server address; a
                // missing profile gives null.
                string url = CurrentProfile?.CurrentUrl ?? CurrentProfile?.GetServerAddress();
                return url == null || url.EndsWith("/") ? url : url + "/";
            }
        }

        public CultureInfo UserCulture => CultureInfo.CurrentUICulture;

        public void RegisterSubnodeManager(ISubnodeManager manager)
        {
            // A manager registered twice keeps a single entry, so it is told about each change
            // only once.
            if (!mSubnodeManagers.Contains(manager))
            {
                mSubnodeManagers.Add(manager);
            }
        }

        public object CallFunction(string path, string name, params object[] args)
        {
            // An empty or null path means the root Configuration node.
            NodeHost host = string.IsNullOrEmpty(path) ? Configuration : Configuration.GetNode(path);
            return host.CallFunction(name, args);
        }

        public Task<object> CallFunctionAsync(string path, string name, params object[] args)
        {
            // Runs the synchronous call on the thread pool; an exception from it surfaces when the
            // task is awaited.
            return Task.Run(() => CallFunction(path, name, args));
        }

        public object GetProperty(string path, string name)
        {
            NodeHost host = string.IsNullOrEmpty(path) ? Configuration : Configuration.GetNode(path);
            // Values read from the server for this node path take precedence. Only names missing
            // there fall back to the node object's public property, read by reflection, which
            // gives null if there is no such property.
            if (WebClient.GetValues(host.Path).TryGetValue(name, out object value))
            {
                return value;
            }

            // A setting: the node's copy follows what the configurator set.
            return host.NodeObject?.GetType().GetProperty(name)?.GetValue(host.NodeObject, null);
        }

        /// <summary>Tells the registered managers a value read from the server; a disposed one is dropped.</summary>
        private void TellSubnodeManagers(string path, string name, object value)
        {
            mSubnodeManagers.RemoveAll(m => m is Control control && control.IsDisposed);
            // ToArray lets a manager register managers during its callback without invalidating
            // the loop.
            foreach (ISubnodeManager manager in mSubnodeManagers.ToArray())
            {
                manager.PropertyChanged(path, name, value);
            }
        }
    }
}
