using System.Reflection;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.Object.Attributes;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using RenriLia.Tasks.Common;

namespace BOSConfig.Editors.Tasks.Config.TaskCommandEditors
{
    /// <summary>
    /// Edits a program command's settings (its [SettingInfo] properties) in a property grid, on a copy that OK
    /// writes back: the form HttpRequest, RunProgram and WakeUpOnLAN name, and under the names Comment and Delay
    /// give (CommentForm, DelayForm).
    /// </summary>
    public class TaskCommandForm : Form, ICommandEditor
    {
        private readonly PropertyGrid mGrid = new PropertyGrid { Dock = DockStyle.Fill, Name = "propertyGrid", ToolbarVisible = false };
        private TaskCommandBase mCommand;
        private TaskCommandBase mCopy;

        public TaskCommandForm()
        {
            Name = GetType().Name;
            ClientSize = new Size(420, 360);
            ShowIcon = false;
            ShowInTaskbar = false;
            Controls.Add(mGrid);
            DialogButtons.Add(this).Click += (s, e) => Apply();
        }

        public void Edit(TaskCommandBase command, IConfig configuration, NodeHost parentTask)
        {
            mCommand = command;
            Text = command.GetType().Name;
            mCopy = (TaskCommandBase)command.Clone();
            mCopy.Init(parentTask, null);
            mGrid.SelectedObject = new GenericSettingsInfoGridAdapter(mCopy, parentTask);
        }

        private void Apply()
        {
            foreach (PropertyInfo property in mCommand.GetType().GetProperties().Where(p => p.CanWrite && p.IsDefined(typeof(SettingInfoAttribute), true)))
            {
                property.SetValue(mCommand, property.GetValue(mCopy));
            }
        }
    }
}
