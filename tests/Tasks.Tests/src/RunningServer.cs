using System;
using System.Threading;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSCommon.Services.Params;
using BOSServer;
using BOSServer.Tests;

namespace Tasks.Tests
{
    /// <summary>
    /// A server on a temporary data folder. Nodes are added and set up in the running tree, then
    /// Reload saves it and starts the server again from the saved file, so every node runs its
    /// whole lifecycle (load, OnInit with resolved references, OnStartAsync) as after a restart.
    /// </summary>
    public sealed class RunningServer : IDisposable
    {
        private readonly TestDataFolder mData = new TestDataFolder();

        public RunningServer()
        {
            Main = mData.Start();
        }

        public BOSServerMain Main { get; private set; }

        public NodeHost Root => Main.Server.Root;

        /// <summary>The root's Tasks folder, where programs, schedules, scenes and variables go.</summary>
        public NodeHost Tasks => Root.GetNode("Tasks");

        public void Reload()
        {
            Main.Close();
            Main = mData.Start();
        }

        /// <summary>
        /// Adds the node under parent as the configurator does: it runs OnCreate in the configurator's
        /// copy of the tree, goes to the server serialized, and the server adds a copy of what it read
        /// (the API's node/add).
        /// </summary>
        public static NodeHost AddAsConfigurator(NodeHost parent, string name, NodeBase node)
        {
            NodeHost sent = new NodeHost(parent.Name, new NodeBase()).AddSubnode(name, node);
            return parent.AddSubnodeCopy(BosSerializer.Deserialize<NodeHost>(BosSerializer.Serialize(sent)));
        }

        /// <summary>Sets a setting as the configurator does: the value goes to the server serialized (the API's node/setting).</summary>
        public static void SetAsConfigurator(NodeHost host, string name, object value)
        {
            host.SetSetting(name, BosSerializer.Deserialize<ConfigValue>(BosSerializer.Serialize(new ConfigValue { Value = value })).Value);
        }

        /// <summary>A reference to a node's value by the node's path.</summary>
        public static ValueReference ValueOf(NodeHost host, string valueName = "Value")
        {
            return new ValueReference { ObjectName = host.Path, PropertyName = valueName };
        }

        /// <summary>Waits up to the timeout for the condition; true when it came.</summary>
        public static bool WaitFor(Func<bool> condition, int timeoutMs = 10000)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (DateTime.UtcNow < end)
            {
                if (condition())
                {
                    return true;
                }
                Thread.Sleep(50);
            }
            return condition();
        }

        public void Dispose()
        {
            try
            {
                Main?.Close();
            }
            finally
            {
                mData.Dispose();
            }
        }
    }
}
