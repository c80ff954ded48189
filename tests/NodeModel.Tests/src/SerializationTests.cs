/*
 * Round-trips NodeHost trees through BosSerializer, by stream or by JSON string, and checks what
 * comes back. The checks cover typed settings, saved values, loading hooks, renamed members and
 * converters, and nodes whose type can't be loaded. They also cover DTO lists imported under a new
 * parent, a 40-level tree, and plain values written without type names. Tests that change the
 * static BosSerializer.UnresolvedNodeType restore it in a finally block, because every
 * deserialization shares it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BOSCommon.Dtos;
using BOSCommon.Helpers;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Node.Common;
using Xunit;

namespace NodeModel.Tests
{
    /// <summary>Storing and loading a tree through BosSerializer.</summary>
    public class SerializationTests
    {
        /// <summary>
        /// Sets members of several kinds: an enum, a TimeSpan, an object holding an int, and a list
        /// of Person items. Each must come back with its own type.
        /// </summary>
        private static NodeHost CreateTree()
        {
            NodeHost root = NodeHost.CreateRoot("Building", new TestNode(), null, null);
            var node = (TestNode)root.NodeObject;
            node.Mode = Mode.C;
            node.Span = TimeSpan.FromMinutes(90);
            node.Any = 42;
            node.Temperature = 21.5;
            node.Volatile = 3;
            node.Addresses.Persons.Add(new Person { Name = "Ann", Age = 30, Tag = Mode.B, TagType = "enum" });
            root.AddSubnode("General", new TestNode()).AddSubnode("Users", new TestNode());
            return root;
        }

        private static NodeHost RoundTrip(NodeHost root)
        {
            using (var stream = new MemoryStream())
            {
                BosSerializer.SerializeStream(root, stream);
                // The stream is rewound; otherwise deserialization would start reading at its end.
                stream.Position = 0;
                return BosSerializer.DeserializeStream<NodeHost>(stream);
            }
        }

        [Fact]
        public void Tree_RoundTripsWithSettingsOfTheirOwnTypes()
        {
            NodeHost back = RoundTrip(CreateTree());
            // Makes the loaded tree a root again before its node's Host is compared.
            back.SetAsRoot(null, null);
            var node = (TestNode)back.NodeObject;

            // CreateTree never sets Count; 7 is what the loaded node reports.
            Assert.Equal(7, node.Count);
            Assert.Equal(Mode.C, node.Mode);
            Assert.Equal(TimeSpan.FromMinutes(90), node.Span);
            // The object-typed member comes back as an int, not as a long.
            Assert.IsType<int>(node.Any);
            Assert.Equal("Ann", node.Addresses.Persons.Single().Name);
            Assert.Equal(30, node.Addresses.Persons[0].Age);
            Assert.Equal(Mode.B, node.Addresses.Persons[0].Tag);
            Assert.Equal("enum", node.Addresses.Persons[0].TagType);
            Assert.Equal(new[] { "Building", "General", @"General\Users" }, back.Select(x => x.Path));
            Assert.Same(back, node.Host);
        }

        [Fact]
        public void Values_AreOfferedBackOnlyWhenPersisted()
        {
            NodeHost back = RoundTrip(CreateTree());
            var node = (TestNode)back.NodeObject;

            // Values are not written into the loaded node; they are only offered through
            // GetSavedValue, and a value that wasn't persisted gives back the default passed in.
            Assert.Equal(0, node.Temperature);
            Assert.Equal(21.5, back.GetSavedValue("Temperature", 0.0));
            Assert.Equal(-1.0, back.GetSavedValue("Volatile", -1.0));
        }

        [Fact]
        public void LoadedNodes_AreConvertedAndInitialisedButNotCreated()
        {
            NodeHost back = RoundTrip(CreateTree());
            // On a loaded tree, InitTree calls convert and init, but not create as AddSubnode
            // does.
            back.InitTree();

            Assert.Equal(new[] { "convert", "init" }, ((TestNode)back.NodeObject).Log);
        }

        [Fact]
        public void OldNamesAndConverters_AreApplied()
        {
            string json = BosSerializer.Serialize(CreateTree());

            // The old member name Years is read into Age, which takes its value 31.
            var old = BosSerializer.Deserialize<NodeHost>(json.Replace("\"Age\":30", "\"Years\":31"));
            Assert.Equal(31, ((TestNode)old.NodeObject).Addresses.Persons[0].Age);

            // A setting saved under the name Legacy is converted into Count, which then reads 99.
            var legacy = BosSerializer.Deserialize<NodeHost>(json.Replace("\"Name\":\"Count\"", "\"Name\":\"Legacy\""));
            Assert.Equal(99, ((TestNode)legacy.NodeObject).Count);

            // A value saved as OldTemperature is offered under its current name.
            var renamed = BosSerializer.Deserialize<NodeHost>(json.Replace("\"Name\":\"Temperature\"", "\"Name\":\"OldTemperature\""));
            Assert.Equal(21.5, renamed.GetSavedValue("Temperature", 0.0));
        }

        [Fact]
        public void UnresolvedNode_KeepsItsDataAndSavesItBack()
        {
            string typeName = BosSerializer.GetTypeName(typeof(TestNode));
            // Every occurrence of TestNode's type name is replaced by a name that can't be loaded.
            string json = BosSerializer.Serialize(CreateTree()).Replace(typeName, "Missing.Node, Missing");
            Type previous = BosSerializer.UnresolvedNodeType;
            BosSerializer.UnresolvedNodeType = typeof(UnresolvedTestNode);
            try
            {
                NodeHost back = BosSerializer.Deserialize<NodeHost>(json);

                Assert.IsType<UnresolvedTestNode>(back.NodeObject);
                Assert.Contains("Missing.Node, Missing", ((IUnresolvedNode)back.NodeObject).UnresolvedNodeObject);
                // The unresolved node writes back exactly the JSON it was read from.
                Assert.Equal(json, BosSerializer.Serialize(back));
            }
            finally
            {
                BosSerializer.UnresolvedNodeType = previous;
            }
        }

        [Fact]
        public void DtoList_BuildsTheSameTreeWithFreshIds()
        {
            NodeHost root = CreateTree();
            // The DTO list goes through JSON once, so the import below works from what a saved
            // file would hold.
            List<NodeItemDto> dtos = BosSerializer.Deserialize<List<NodeItemDto>>(BosSerializer.Serialize(ConfigurationHelper.BuildDtoListFromNodeTree(root)));

            NodeHost tree = ConfigurationHelper.BuildNodeTreeFromDtoList(dtos);
            var paths = new List<string>();
            var ids = new Dictionary<long, List<string>>();
            // PrepareForNewIds collects the paths below the root and their two old ids, and sets
            // each such node's Id to 0 so the import hands out new ones.
            ConfigurationHelper.PrepareForNewIds(tree, paths, ids);

            Assert.Equal(new[] { "General", @"General\Users" }, paths);
            Assert.Equal(2, ids.Count);
            Assert.All(tree.Skip(1), x => Assert.Equal(0, x.Id));

            NodeHost target = root.AddSubnode("Copy", new TestNode());
            target.ImportNode(tree);
            Assert.NotNull(root.GetNode(@"Copy\General\Users"));
            // Ids that are distinct across the whole tree show that the imported nodes got fresh
            // ones.
            Assert.Equal(root.Count(), root.Select(x => x.Id).Distinct().Count());

            // Importing again merges by name: no new nodes, and existing ones take the imported settings.
            root.GetNode(@"Copy\General").SetSetting("Count", 1);
            NodeHost again = ConfigurationHelper.BuildNodeTreeFromDtoList(dtos);
            target.ImportNode(again);
            // Six nodes: Building, General, its Users, Copy, and Copy's own General and Users.
            Assert.Equal(6, root.Count());
            // The second import puts back the saved 7 over the 1 set just before.
            Assert.Equal(7, root.GetNode(@"Copy\General").GetSetting("Count"));
        }

        [Fact]
        public void DeepTree_RoundTrips()
        {
            NodeHost root = NodeHost.CreateRoot("Building", new TestNode(), null, null);
            NodeHost host = root;
            // Forty nested levels check that a tree this deep loads back.
            for (int i = 0; i < 40; i++)
            {
                host = host.AddSubnode("Level" + i, new TestNode());
            }

            NodeHost back = RoundTrip(root);
            Assert.Equal(host.Path, back.Last().Path);

            // The same tree whose node type can't be loaded is kept as it is.
            string json = BosSerializer.Serialize(root).Replace(BosSerializer.GetTypeName(typeof(TestNode)), "Missing.Node, Missing");
            Type previous = BosSerializer.UnresolvedNodeType;
            BosSerializer.UnresolvedNodeType = typeof(UnresolvedTestNode);
            try
            {
                // Even at this depth, the unresolved tree serializes back to the same JSON.
                Assert.Equal(json, BosSerializer.Serialize(BosSerializer.Deserialize<NodeHost>(json)));
            }
            finally
            {
                BosSerializer.UnresolvedNodeType = previous;
            }
        }

        [Fact]
        public void PlainValues_AreWrittenWithoutTypeNames()
        {
            // A string array is written as plain JSON, with no type names.
            Assert.Equal("[\"a\",\"b\"]", BosSerializer.Serialize(new[] { "a", "b" }));
        }
    }
}
