/*
 * A task command that holds a Message setting, shows it through ToString and a named editor form,
 * and does nothing when executed except return Continue.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Object.Attributes;
using DorroFen;
using RenriLia.Tasks.Common;

namespace RenriLia.Tasks.TaskCommands
{
  [Serializable]
  public class Comment : TaskCommandBase
  {
    string message;

    public Comment()
      : base()
    {
    }

    public Comment(SerializationInfo info, StreamingContext ctxt)
      : base(info, ctxt)
    {
    }


    public override string ToString()
    {
      return "Comment: " + Message;
    }

    #region IBODisplayable
    public override string ConfigEditorType
    {
      get { return "Tasks.Config.TaskCommandEditors.CommentForm"; }
    }
    #endregion
    

    [SettingInfo]
    public string Message
    {
      get { return message; }
      // The field is assigned before OnPropertyChanged runs, so listeners reading Message see the
      // new value.
      set { message = value; OnPropertyChanged("Message"); }
    }

    #region ITaskCommand Members
    public override ExecuteResult Execute()
    {
      // No side effects here; the command only reports Continue.
      return ExecuteResult.Continue;
    }
    #endregion
  }
}
