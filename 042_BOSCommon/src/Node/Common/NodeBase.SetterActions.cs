namespace BOSCommon.Node.Common
{
    public partial class NodeBase
    {
        /// <summary>
        /// True once the node is initialised: a setter then acts (sends the command, switches the
        /// output); while settings and values are loaded or restored it only stores the value.
        /// </summary>
        public bool PropertiesSetterActionEnabled => Host != null && Host.Initialized;
    }
}
