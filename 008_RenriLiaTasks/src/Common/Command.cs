/*
 * Defines the results a task command can return from Execute, and the contract for an editor that
 * edits a command in a configuration and parent task.
 */
using BOSCommon.Interfaces;
using BOSCommon.Node;
using BOSCommon.Node.Common;
using TelvaZo.Common;

namespace RenriLia.Tasks.Common
{
    public enum ExecuteResult
    {
        Continue,
        Restart,
        Exit,
        Abort
    }


    public interface ICommandEditor
    {
        void Edit(TaskCommandBase command, IConfig configuration, NodeHost parentTask);
    }
}
