/*
 * Abstract base for task commands: a HostObject whose subclasses supply an editor type string and
 * an Execute method returning an ExecuteResult.
 */
using BOSCommon.Node.Object;
using BOSCommon.Object.Attributes;
using RenriLia.Tasks.TaskCommands;
using System.Runtime.Serialization;

namespace RenriLia.Tasks.Common
{
    public abstract class TaskCommandBase : HostObject
    {
        #region properties
        public abstract string ConfigEditorType { get; }
        #endregion

        #region constructor
        protected TaskCommandBase() { }

        protected TaskCommandBase(SerializationInfo info, StreamingContext contex) : base(info, contex) { }
        #endregion

        #region methods
        public abstract ExecuteResult Execute();
        #endregion
    }
}
