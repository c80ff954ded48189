/*
 * Extends the task command base with a list of child commands and abstract Abort and ResetAbort
 * hooks for subclasses. The list starts empty in OnCreate. It is skipped by System.Text.Json
 * through JsonIgnore, and SettingInfo links it to the older serialized name "mCommandList".
 */
using System.Text.Json.Serialization;
using BOSCommon.Node.Object;
using BOSCommon.Object.Attributes;
using RenriLia.Tasks.TaskCommands;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RenriLia.Tasks.Common
{
    public abstract class TaskCommandHolderBase : TaskCommandBase
    {
        #region variables
        private List<TaskCommandBase> commandList;
        #endregion

        #region constructor
        protected TaskCommandHolderBase() { }

        protected TaskCommandHolderBase(SerializationInfo info, StreamingContext contex) : base(info, contex) { }
        #endregion

        protected override void OnCreate()
        {
            base.OnCreate();
            // New objects start with an empty, non-null list, so subclasses can add commands
            // without a null check.
            CommandList = new List<TaskCommandBase>();
        }


        #region properties
        [JsonIgnore]//Ignore because RenriLia.Tasks.dll contains TaskCommands and causes a possible infinite loop.
        [SettingInfo(OldSerName = "mCommandList")]
        public List<TaskCommandBase> CommandList
        {
            get => commandList;
            set
            {
                commandList = value;
                OnPropertyChanged("CommandList");
            }
        }
        #endregion

        public abstract void Abort();
        public abstract void ResetAbort();
    }
}
