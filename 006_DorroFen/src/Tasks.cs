using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System.Runtime.Serialization;

namespace DorroFen
{
    /// <summary>
    /// The tasks folder of an area: holds the task, variable and program nodes, whose Parents name
    /// "DorroFen.Tasks, DorroFen".
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Tasks", Icon = "Tasks.svg", Info = "Contains tasks, variables and programs.", FolderNode = true, SystemNode = true)]
    public class Tasks : NodeBase
    {
        public Tasks()
        {
        }

        public Tasks(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }
    }
}
