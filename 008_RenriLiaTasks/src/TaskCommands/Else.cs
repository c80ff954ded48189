using System;
using System.Threading;
using BOSCommon;
using BOSCommon.Helpers;
using BOSCommon.Log;
using BOSCommon.Log.Common;
using BOSCommon.References;
using RenriLia.Tasks.Common;

namespace RenriLia.Tasks.TaskCommands;

/// <summary>
/// Task command for executing commands when the preceding If condition was not met
/// </summary>
[Serializable]
public class Else : TaskCommandHolderBase
{

    public volatile bool IsAborting = false;

    /// <summary>
    /// Constructor
    /// </summary>
    public Else()
    {
        
    }

    public Else(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
    {
        
    }

    public override string ToString()
    {
        return "Else";
    }

    public override string ConfigEditorType
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// Sets the abort flag here and in each direct child. Holders recurse, and Delay and Restart
    /// are woken from their monitor wait. Other command types only stop at the next flag check.
    /// </summary>
    public override void Abort()
    {
        IsAborting = true;
        foreach (var cmd in CommandList)
        {
            var holder = cmd as TaskCommandHolderBase;
            if (holder != null)
            {
                holder.Abort();
            }
            else if (cmd is Delay)
            {
                // The flag is set inside the lock before Pulse, so a Delay that is waiting sees it
                // set when it wakes.
                lock (((Delay)cmd).MonitorObj)
                {
                    ((Delay)cmd).IsAborting = true;
                    Monitor.Pulse(((Delay)cmd).MonitorObj);
                }
            }
            else if (cmd is Restart)
            {
                lock (((Restart)cmd).MonitorObj)
                {
                    ((Restart)cmd).IsAborting = true;
                    Monitor.Pulse(((Restart)cmd).MonitorObj);
                }
            }
            else if (cmd is Run)
            {
                ((Run)cmd).Abort();
            }
        }
    }

    /// <summary>
    /// Clears the flags set by Abort on the same children, but Run children are left alone.
    /// </summary>
    public override void ResetAbort()
    {
        IsAborting = false;
        foreach (var cmd in CommandList)
        {
            var holder = cmd as TaskCommandHolderBase;
            if (holder != null)
            {
                holder.ResetAbort();
            }
            else if (cmd is Delay)
            {
                ((Delay)cmd).IsAborting = false;
            }
            else if (cmd is Restart)
            {
                ((Restart)cmd).IsAborting = false;
            }
        }
    }

    #region ExecuteCommand

    // Command should not be executed directly. Command is executed from If command .
    public override ExecuteResult Execute()
    {
        // Returns Continue without running the children. The block runs only through ExecuteElse,
        // called by the If or Else that holds it.
        return ExecuteResult.Continue;
    }


    /// <summary>
    /// Executes Else command.
    /// </summary>
    /// <param name="lastIfCommand">The last if command to evaluate its condition.</param>
    public ExecuteResult ExecuteElse(If lastIfCommand)
    {
        if (IsAborting)
        {
            return ExecuteResult.Abort;
        }

        // execute else command if last if condition was not met
        if (!lastIfCommand.LastExecutionCondition)
        {

            // Execute or associate nested else command with previous if
            TaskCommandBase lastExecutedIfCommand = null;
            foreach (TaskCommandBase command in CommandList)
            {
                // execute command or associate nested else command with previous if
                Else elseCommand = command as Else;
                if (elseCommand != null)
                {
                    // execute nested Else if preceding condition was not met otherwise continue
                    if (lastExecutedIfCommand is If i)
                    {
                        ExecuteResult result = elseCommand.ExecuteElse(i);
                        // Any result other than Continue, such as Abort or Restart, stops this
                        // block and is passed up to the caller.
                        if (result != ExecuteResult.Continue)
                        {
                            return result;
                        }
                    }
                    else
                    {
                        Host.Server.LogDeviceMessage(MessageType.Warning, "RenriLia.Tasks", Host.Path,
                            "Else command can not be execuited without preceding If command.");
                    }
                }
                else
                {
                    // Execute command
                    ExecuteResult result = command.Execute();
                    if (result != ExecuteResult.Continue)
                    {
                        return result;
                    }
                }

                // Kept after every child, including an Else, so a second Else in a row finds no If
                // before it.
                lastExecutedIfCommand = command;
                
                // Checked after every child, so an abort ends the block at the next boundary
                // between commands.
                if (IsAborting)
                {
                    return ExecuteResult.Abort;
                }
            }
        }

        return ExecuteResult.Continue;
    }
    

    #endregion ExecuteCommand
}
