/*
 * Checks the node lifecycle with the recorder and failing nodes from TestNodes. Nodes added under
 * Devices must be created and started at once, and must survive a Close and restart by being
 * deserialized rather than created again. They must also keep running beside a node whose every
 * step throws. The minute-tick test waits on the recorder's Ticked event, so it can take up to a
 * full minute plus a margin.
 */
using System;
using BOSCommon.Node.Common;
using Xunit;

namespace BOSServer.Tests
{
    /// <summary>
    /// The nodes' lifecycle as the server runs it: OnCreate only for new nodes, the deserialization
    /// constructor for stored ones, OnInit and OnStartAsync, MinuteTick each minute, and one
    /// node's exceptions not stopping the others.
    /// </summary>
    public class LifecycleTests
    {
        [Fact]
        public void StoredNode_IsDeserialized_NotCreatedAgain_AndStartsBesideAFailingNode()
        {
            using (TestDataFolder data = new TestDataFolder())
            {
                BOSServerMain main = data.Start();
                NodeHost devices = main.Server.Root.GetNode("Devices");
                // The failing node is added first, so the recorder's steps run with a throwing
                // sibling already in the tree.
                devices.AddSubnode("Failing", new FailingNode());
                LifecycleNode added = (LifecycleNode)devices.AddSubnode("Recorder", new LifecycleNode()).NodeObject;
                Assert.Equal(1, added.CreateCount);
                Assert.True(added.InitDone && added.StartDone);
                main.Close();

                main = data.Start();
                try
                {
                    LifecycleNode loaded = (LifecycleNode)main.Server.Root.GetNode(@"Devices\Recorder").NodeObject;
                    Assert.True(loaded.Deserialized);
                    // CreateCount is a stored setting, so 1 here means OnCreate did not run again
                    // on load; a second run would have made it 2.
                    Assert.Equal(1, loaded.CreateCount);
                    Assert.True(loaded.InitDone);
                    Assert.True(loaded.StartDone);
                    // The failing node is still in the tree and still of its own type after
                    // loading, even though its OnInit and OnStartAsync threw.
                    Assert.IsType<FailingNode>(main.Server.Root.GetNode(@"Devices\Failing").NodeObject);
                }
                finally
                {
                    main.Close();
                }
            }
        }

        [Fact]
        public void MinuteTick_ReachesNodes_AfterAnotherNodeThrows()
        {
            using (TestDataFolder data = new TestDataFolder())
            {
                BOSServerMain main = data.Start();
                try
                {
                    NodeHost devices = main.Server.Root.GetNode("Devices");
                    devices.AddSubnode("Failing", new FailingNode());
                    // Both nodes then wait for the same tick; the Wait below allows 75 s, which is
                    // up to 60 s until the next whole minute plus 15 s to spare.
                    LifecycleNode recorder = (LifecycleNode)devices.AddSubnode("Recorder", new LifecycleNode()).NodeObject;

                    // The tick comes at the next whole minute.
                    Assert.True(recorder.Ticked.Wait(TimeSpan.FromSeconds(75)), "no minute tick");
                }
                finally
                {
                    main.Close();
                }
            }
        }
    }
}
