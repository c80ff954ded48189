using System;
using System.Runtime.Serialization;
using RenriLia.Tasks.Common;

namespace RenriLia.Tasks.TaskCommands
{
    /// <summary>
    /// Ends the program's run here: the commands after it are not executed. It has nothing to
    /// set, so the command tree adds it without an editor.
    /// </summary>
    [Serializable]
    public class Exit : TaskCommandBase
    {
        public Exit()
        {
        }

        public Exit(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        public override string ConfigEditorType => null;

        public override string ToString()
        {
            return "Exit";
        }

        public override ExecuteResult Execute()
        {
            return ExecuteResult.Exit;
        }
    }
}
