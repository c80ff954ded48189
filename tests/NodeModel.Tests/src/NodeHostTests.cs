/*
 * Builds a small tree of TestNode objects (Building; General under it; Users and Messaging under
 * General). It checks NodeHost's paths and lookups, the naming of added nodes, enumeration order,
 * tree start and stop, removal, moving, settings, values and functions by name, and property
 * change events. TestNode records each lifecycle call in Log, which most tests compare against.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BOSCommon.Node.Common;
using Xunit;

namespace NodeModel.Tests
{
    /// <summary>The tree: paths, lookups, adding, moving and removing, lifecycle and calls by name.</summary>
    public class NodeHostTests
    {
        /// <summary>
        /// Every test gets a fresh tree, so no state passes from one test to another.
        /// </summary>
        private static NodeHost CreateTree()
        {
            NodeHost root = NodeHost.CreateRoot("Building", new TestNode(), null, null);
            NodeHost general = root.AddSubnode("General", new TestNode());
            general.AddSubnode("Users", new TestNode());
            general.AddSubnode("Messaging", new TestNode());
            return root;
        }

        [Fact]
        public void Paths_ExcludeTheRootName()
        {
            NodeHost root = CreateTree();
            NodeHost users = root.GetNode(@"General\Users");

            Assert.Equal("Building", root.Path);
            Assert.Equal(@"General\Users", users.Path);
            // The root finds the users and messaging hosts by their places under General.
            Assert.Same(users, root.UsersHost);
            Assert.Same(root.GetNode(@"General\Messaging"), users.MessagesHost);
            Assert.Same(root, users.MainNode);
            Assert.Same(root, root.GetNode("Building"));
            // With true as the second argument, General finds Users by its name and by its full
            // path, but a node doesn't find itself.
            Assert.Same(users, root.GetNode("General").GetNode("Users", true));
            Assert.Null(users.GetNode("Users", true));
            Assert.Same(users, root.GetNode("General").GetNode(@"General\Users", true));
        }

        [Fact]
        public void AddSubnode_CreatesAndNumbersDuplicateNames()
        {
            NodeHost root = CreateTree();
            NodeHost second = root.GetNode("General").AddSubnode("Users", new TestNode());

            // A second Users under General is renamed Users1 rather than refused.
            Assert.Equal("Users1", second.Name);
            Assert.Equal(new[] { "create" }, ((TestNode)second.NodeObject).Log);
            // A null node object adds nothing and returns null.
            Assert.Null(root.AddSubnode("Nothing", null));
            Assert.Equal(root.Count(), root.Select(x => x.Id).Distinct().Count());
        }

        [Fact]
        public void Enumeration_IsParentsFirstAndIncludesTheHost()
        {
            NodeHost root = CreateTree();

            // The root itself comes first, then each node before its children.
            Assert.Equal(new[] { "Building", "General", @"General\Users", @"General\Messaging" }, root.Select(x => x.Path));
            // The three TestNodes below the root are counted, while General is the only direct
            // child.
            Assert.Equal(3, root.GetDescendantsNodeObjectsOfType<TestNode>().Length);
            Assert.Single(root.GetChildrensNodeObjectsOfType<TestNode>());
        }

        [Fact]
        public async Task Lifecycle_RunsInOrderAndReachesNodesAddedLater()
        {
            NodeHost root = CreateTree();
            var node = (TestNode)root.NodeObject;

            await root.StartTreeAsync();
            Assert.Equal(new[] { "create", "init", "start" }, node.Log);
            Assert.Equal(1, node.Addresses.InitCount);
            Assert.Same(root, node.Addresses.Host);
            Assert.All(root, x => Assert.True(x.Started));

            NodeHost late = root.AddSubnode("Late", new TestNode());
            // A node added after start is started without any further call; the delay gives that
            // time to happen.
            await Task.Delay(100);
            Assert.Equal(new[] { "create", "init", "start" }, ((TestNode)late.NodeObject).Log);

            // MinuteTickTree reaches the root's node as a "tick" entry.
            root.MinuteTickTree(DateTime.Now);
            Assert.Equal("tick", node.Log.Last());

            await root.StopTreeAsync();
            Assert.Equal("stop", node.Log.Last());
            Assert.All(root, x => Assert.False(x.Started));
        }

        [Fact]
        public async Task Restart_StopsAndStartsTheNodeOnce()
        {
            NodeHost root = CreateTree();
            await root.StartTreeAsync();
            var node = (TestNode)root.NodeObject;

            // Whatever order these two calls run in, they and the next restart add exactly stop,
            // start, stop to the log and leave the root stopped.
            await Task.WhenAll(root.RestartAsync(), root.StopTreeAsync());
            await root.RestartAsync();

            Assert.Equal(new[] { "create", "init", "start", "stop", "start", "stop" }, node.Log);
            Assert.False(root.Started);
        }

        [Fact]
        public async Task Remove_StopsTheSubtreeAndRaisesNodeRemoved()
        {
            NodeHost root = CreateTree();
            await root.StartTreeAsync();
            NodeHost general = root.GetNode("General");
            NodeHost removed = null;
            root.NodeRemoved += x => removed = x;

            // Removing General stops its whole subtree and raises NodeRemoved on the root with
            // General itself.
            general.Remove();

            Assert.Same(general, removed);
            Assert.Null(root.GetNode("General"));
            // The removed node still holds its children, so Users can be inspected afterwards.
            Assert.Equal("stop", ((TestNode)general.GetNode("Users", true).NodeObject).Log.Last());
        }

        [Fact]
        public void Move_PutsTheNodeAtTheIndex()
        {
            NodeHost root = CreateTree();
            NodeHost messaging = root.GetNode(@"General\Messaging");

            // Move takes the new parent's path and an index among its children; the root is named
            // by its own name.
            messaging.Move("General", 0);

            Assert.Same(messaging, root.GetNode("General").GetChild(0));
            messaging.Move("Building", -1);
            Assert.Same(messaging, root.GetNode("Messaging"));
        }

        [Fact]
        public void SettingsValuesAndFunctions_ByName()
        {
            NodeHost root = CreateTree();

            root.SetSetting("Count", 3L);
            root.SetValue("Temperature", "21.5");
            // The long 3 comes back as an int and the string "21.5" as a double, so values are
            // converted to the member's type.
            Assert.Equal(3, root.GetSetting("Count"));
            Assert.Equal(21.5, root.GetValue("Temperature"));
            // The name of a value is not accepted as a setting.
            Assert.Throws<ArgumentException>(() => root.GetSetting("Temperature"));

            Assert.Equal(12, root.CallFunction("Add", 2));
            // Function arguments are converted too: 2L and "3" give 5.
            Assert.Equal(5, root.CallFunction("Add", 2L, "3"));
            Assert.Equal("hi x", root.CallFunctionAsync("HelloAsync", "x").Result);
            // With no call matching the name and arguments, CallFunction throws
            // MissingMethodException.
            Assert.Throws<MissingMethodException>(() => root.CallFunction("Add"));
        }

        [Fact]
        public void PropertyChanges_AreRaisedOnTheRoot()
        {
            NodeHost root = CreateTree();
            string changed = null;
            root.NodePropertyChanged += (sender, e) => changed = e.Node.Path + ":" + e.PropertyName;

            // The change raised on Users reaches the root's handler, which sees Users' path.
            root.UsersHost.ForcePropertyChange("Count");

            Assert.Equal(@"General\Users:Count", changed);
        }
    }
}
