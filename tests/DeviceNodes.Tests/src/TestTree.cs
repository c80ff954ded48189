using System;
using System.IO;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCommon.Node.Common;

namespace DeviceNodes.Tests
{
    /// <summary>A plain node standing for the building and its devices folder.</summary>
    [Serializable]
    public class TestFolder : NodeBase
    {
        public TestFolder()
        {
        }

        public TestFolder(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }
    }

    /// <summary>
    /// A tree "Building\Devices" without a server: nodes are added and set before it is
    /// initialised and started, as a loaded configuration would be.
    /// </summary>
    public sealed class TestTree : IDisposable
    {
        public TestTree()
        {
            Root = NodeHost.CreateRoot("Building", new TestFolder(), null, Path.GetTempPath());
            Devices = Root.AddSubnode("Devices", new TestFolder());
        }

        public NodeHost Root { get; }

        public NodeHost Devices { get; }

        public async Task StartAsync()
        {
            Root.InitTree();
            await Root.StartTreeAsync();
        }

        public void Dispose()
        {
            Root.StopTreeAsync().GetAwaiter().GetResult();
        }
    }
}
