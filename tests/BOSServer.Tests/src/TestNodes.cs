/*
 * Provides two test nodes. LifecycleNode records which lifecycle steps the server ran on it, and
 * FailingNode throws from OnInit, OnStartAsync and MinuteTick. Both are Serializable and have the
 * SerializationInfo and StreamingContext constructor, which is the path a stored node takes on
 * load, while the parameterless constructor serves nodes added at run time.
 */
using System;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace BOSServer.Tests
{
    /// <summary>
    /// A node that records its lifecycle: how it was made, OnCreate (as a stored setting), OnInit,
    /// OnStartAsync and the minute ticks.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Lifecycle Recorder")]
    public class LifecycleNode : NodeBase
    {
        public LifecycleNode()
        {
        }

        /// <summary>
        /// Only this constructor sets Deserialized, so true means the node was rebuilt from stored
        /// data rather than made with new.
        /// </summary>
        public LifecycleNode(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Deserialized = true;
        }

        /// <summary>How often OnCreate ran over the node's whole life; stored with the configuration.</summary>
        [NodeSetting(DisplayName = "Create Count")]
        public int CreateCount { get; set; }

        /// <summary>
        /// Get-only, and set only by the deserialization constructor.
        /// </summary>
        public bool Deserialized { get; }

        public bool InitDone { get; private set; }

        public bool StartDone { get; private set; }

        /// <summary>
        /// Set on the first MinuteTick and never reset, so a waiter also sees a tick that came
        /// before it began waiting.
        /// </summary>
        public ManualResetEventSlim Ticked { get; } = new ManualResetEventSlim();

        protected override void OnCreate()
        {
            base.OnCreate();
            // CreateCount is a NodeSetting, so a node created once and loaded later still shows 1.
            CreateCount++;
        }

        protected override void OnInit()
        {
            base.OnInit();
            InitDone = true;
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            StartDone = true;
        }

        public override void MinuteTick(DateTime time)
        {
            base.MinuteTick(time);
            // Set only after base.MinuteTick returns, so a throw from the base would leave the
            // event unset.
            Ticked.Set();
        }
    }

    /// <summary>A node whose every lifecycle step throws.</summary>
    [Serializable]
    [NodeInfo(DisplayName = "Failing Node")]
    public class FailingNode : NodeBase
    {
        public FailingNode()
        {
        }

        public FailingNode(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        protected override void OnInit()
        {
            // Throws before any base call, so none of the base step runs for this node.
            throw new InvalidOperationException("OnInit fails on purpose.");
        }

        protected override Task OnStartAsync()
        {
            // Throws synchronously instead of returning a faulted task, so the caller meets the
            // exception at the call itself.
            throw new InvalidOperationException("OnStartAsync fails on purpose.");
        }

        public override void MinuteTick(DateTime time)
        {
            throw new InvalidOperationException("MinuteTick fails on purpose.");
        }
    }
}
