namespace BOSCommon.Node.Common
{
    public partial class NodeHost
    {
        /// <summary>
        /// Where a node is in its life: created (settings set, not initialised), initialised, or
        /// started. Running and StartingPhaseDone are other names parts use for Started.
        /// </summary>
        public enum NodeObjectState
        {
            Created,
            Init,
            Started,
            Running = Started,
            StartingPhaseDone = Started,
        }

        /// <summary>The node's state; see <see cref="NodeObjectState"/>.</summary>
        public NodeObjectState State => Started ? NodeObjectState.Started : Initialized ? NodeObjectState.Init : NodeObjectState.Created;
    }
}
