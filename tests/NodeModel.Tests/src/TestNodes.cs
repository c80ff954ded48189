/*
 * Defines node-model types used by tests. Person is a settings object whose marked properties are
 * stored. Addresses is a host object that holds a list of Person and counts its OnInit calls.
 * TestNode appends a word to Log on each lifecycle call, rewrites stored settings and values, and
 * exposes two node functions. UnresolvedTestNode takes the place of nodes whose type cannot be
 * loaded. Each serializable type has a parameterless constructor and one that passes
 * SerializationInfo and StreamingContext to its base, so it can be built fresh or restored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.Object;
using BOSCommon.Object.Attributes;
using BOSCommon.Obsolete;

namespace NodeModel.Tests
{
    /// <summary>
    /// Three values for the Mode node setting; a new TestNode gets A, the first member, as the enum
    /// default.
    /// </summary>
    public enum Mode
    {
        A,
        B,
        C
    }

    /// <summary>A settings object stored by its [SettingInfo] properties.</summary>
    [Serializable]
    public class Person : GenericObject
    {
        public Person()
        {
        }

        public Person(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        [SettingInfo]
        public string Name { get; set; }

        [SettingInfo(OldSerName = "Years")]
        public int Age { get; set; }

        [SettingInfo]
        public object Tag { get; set; }

        [SettingInfo]
        public string TagType { get; set; }
    }

    /// <summary>A settings object living in the tree: counts its OnInit calls.</summary>
    [Serializable]
    public class Addresses : HostObject
    {
        public Addresses()
        {
            // Only the parameterless constructor creates the list, so a restored object gets
            // Persons only from what the base restores.
            Persons = new List<Person>();
        }

        public Addresses(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        [SettingInfo]
        public List<Person> Persons { get; set; }

        public int InitCount { get; private set; }

        protected override void OnInit()
        {
            // Raised once per OnInit call, so a test can tell how many times the object was
            // initialised.
            InitCount++;
        }
    }

    /// <summary>A node that records its lifecycle calls.</summary>
    [Serializable]
    [NodeInfo(DisplayName = "Test Node", Icon = "Test.svg")]
    public class TestNode : NodeBase, IConvertSettings, IConvertValues
    {
        public TestNode()
        {
        }

        public TestNode(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Each lifecycle override appends its word here in the order it is called, for example
        /// "create", then "init".
        /// </summary>
        public List<string> Log { get; } = new List<string>();

        [NodeSetting]
        public int Count { get; set; } = 5;

        [NodeSetting]
        public Mode Mode { get; set; }

        [NodeSetting]
        public TimeSpan Span { get; set; }

        [NodeSetting]
        public Addresses Addresses { get; set; } = new Addresses();

        [NodeSetting]
        public object Any { get; set; }

        [NodeSetting(Restart = false)]
        public string Label { get; set; }

        [NodeValue]
        public double Temperature { get; set; }

        [NodeValue(PersistToDatabase = false)]
        public double Volatile { get; set; }

        protected override void OnCreate()
        {
            Log.Add("create");
            Count = 7;
        }

        public override void OnConvert()
        {
            Log.Add("convert");
        }

        protected override void OnInit()
        {
            // The base runs first, so "init" is logged only after the base initialisation returns.
            base.OnInit();
            Log.Add("init");
        }

        protected override Task OnStartAsync()
        {
            Log.Add("start");
            return Task.CompletedTask;
        }

        protected override Task OnStopAsync()
        {
            Log.Add("stop");
            return Task.CompletedTask;
        }

        public override void MinuteTick(DateTime time)
        {
            Log.Add("tick");
        }

        [NodeFunction]
        public int Add(int a, int b = 10)
        {
            // b defaults to 10, so Add(3) returns 13.
            return a + b;
        }

        [NodeFunction]
        public async Task<string> HelloAsync(string name)
        {
            // The one-millisecond delay makes the call complete asynchronously; HelloAsync("x")
            // returns "hi x".
            await Task.Delay(1);
            return "hi " + name;
        }

        public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
        {
            // If any incoming setting is named Legacy, a Count setting of 99 is appended. The same
            // list is changed in place and returned, and it is unchanged when Legacy is absent.
            if (input.Any(x => x.Name == "Legacy"))
            {
                input.Add(new NodeSettingData(nameof(Count), 99));
            }

            return input;
        }

        public List<NodeValueData> ConvertValues(List<NodeValueData> input)
        {
            // Renames every value stored as OldTemperature to Temperature in place, leaves other
            // entries alone, and returns the same list.
            foreach (NodeValueData data in input.Where(x => x.Name == "OldTemperature"))
            {
                data.Name = nameof(Temperature);
            }

            return input;
        }
    }

    /// <summary>Stands in for nodes whose type can't be loaded.</summary>
    [Serializable]
    public class UnresolvedTestNode : NodeBase, IUnresolvedNode
    {
        public UnresolvedTestNode()
        {
        }

        public UnresolvedTestNode(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public string UnresolvedNodeObject { get; set; }
    }
}
