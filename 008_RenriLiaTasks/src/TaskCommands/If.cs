/*
 * Runs a block of commands only when a condition holds, and pairs each Else in that block with the
 * If right before it. A condition is either one comparison or a left-to-right fold of
 * SubConditions. A comparison sets the value read through Reference against a constant Value or a
 * ValueReference. Each sub-condition is itself an If that can hold further sub-conditions. Execute
 * stores the outcome in LastExecutionCondition, which Else.ExecuteElse reads to decide whether to
 * run. Abort and ResetAbort walk the command tree from another thread, flagging and waking blocked
 * commands, while ExecuteCommands checks IsAborting between steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.Json.Serialization;
using System.Threading;
using BOSCommon;
using BOSCommon.Helpers;
using BOSCommon.Log;
using BOSCommon.Log.Common;
using BOSCommon.Object;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using RenriLia.Tasks.Common;

namespace RenriLia.Tasks.TaskCommands;

/// <summary>
/// Task command for conditionally executing commands
/// </summary>
[Serializable]
public class If : TaskCommandHolderBase
{
    #region AutoSerialized
    #endregion AutoSerialized
    private ValueReference reference;
    private ValueReference valueReference;
    private bool valueFromReference;
    private ConditionTypes condition;
    /// <summary>
    /// Each entry is an If used only for its condition. Its FirstCommand and SubConditionOperation
    /// decide how its result joins the fold in EvaluateCondition.
    /// </summary>
    private List<If> subConditions;
    private bool isSubCondition;
    private SubConditionOperationTypes subConditionOperation;
    private bool firstCommand;
    private object value;
    /// <summary>
    /// Holds the result of the latest evaluation. Else.ExecuteElse reads it on the preceding
    /// sibling If, so it must be set before a following Else runs.
    /// </summary>
    private bool lastExecutionCondition;

    /// <summary>
    /// Written by Abort and ResetAbort, possibly from another thread, and checked before and
    /// between commands in ExecuteCommands.
    /// </summary>
    public volatile bool IsAborting = false;

    /// <summary>
    /// Constructor
    /// </summary>
    public If()
    {
        
    }

    public If(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
    {
        
    }

    /// <summary>
    /// Gives the reference settings and the sub-condition list empty instances, so CheckCondition,
    /// ToString and OnInit find them set on a newly created command.
    /// </summary>
    protected override void OnCreate()
    {
        base.OnCreate();
        
        Reference = new ValueReference();
        ValueReference = new ValueReference();
        SubConditions = new List<If>();
    }

    #region Auto serialized settings
    /// <summary>
    /// Value reference 
    /// </summary>
    [SettingInfo(OldSerName = "PropertyPath")]
    public ValueReference Reference { get => reference; set { reference = value; OnPropertyChanged("Reference");}}
    /// <summary>
    /// Value reference
    /// </summary>
    [SettingInfo]
    public ValueReference ValueReference { get => valueReference; set { valueReference = value; OnPropertyChanged("ValueReference");}}
    /// <summary>
    /// Indicates whether value is from reference.
    /// </summary>
    [SettingInfo]
    public bool ValueFromReference { get => valueFromReference; set { valueFromReference = value; OnPropertyChanged("ValueFromReference");}}
    /// <summary>
    /// Condition to evaluate
    /// </summary>
    [SettingInfo(OldSerName = "mCondition")]
    public ConditionTypes Condition { get => condition; set { condition = value; OnPropertyChanged("Condition");}}
    /// <summary>
    /// Holds list of conditional sub statements (like condition1 AND condition 2)
    /// </summary>
    [SettingInfo]
    public List<If> SubConditions { get => subConditions; set { subConditions = value; OnPropertyChanged("SubConditions");}}
    /// <summary>
    /// Indicates whether this command is a sub condition
    /// </summary>
    [SettingInfo]
    public bool IsSubCondition { get => isSubCondition; set { isSubCondition = value; OnPropertyChanged("IsSubCondition");}}
    /// <summary>
    /// Operation to use on sub command
    /// </summary>
    [SettingInfo]
    public SubConditionOperationTypes SubConditionOperation { get => subConditionOperation; set { subConditionOperation = value; OnPropertyChanged("SubConditionOperation");}}
    /// <summary>
    /// Indicates whether this command is first command
    /// </summary>
    [SettingInfo]
    public bool FirstCommand { get => firstCommand; set { firstCommand = value; OnPropertyChanged("FirstCommand");}}
    /// <summary>
    /// Constant condition value 
    /// </summary>
    [JsonIgnore]
    [SettingInfo(OldSerName = "mValue")]
    public object Value { get => value; set { this.value = value; OnPropertyChanged("Value");}}
    /// <summary>
    /// Last result of evaluation of the condition
    /// </summary>
    [JsonIgnore]
    public bool LastExecutionCondition { get => lastExecutionCondition; set { lastExecutionCondition = value; OnPropertyChanged("LastExecutionCondition");}}
    #endregion Auto serialized settings

    /// <summary>
    /// Determines if condition evaluation is met
    /// </summary>
    public bool EvaluateCondition()
    {
        // When sub-conditions exist, this If's own Reference, Condition and Value are ignored. The
        // results fold left to right, with no AND-before-OR precedence. Example: A (first) true, B
        // OR false, C AND false gives true, then true | false = true, then true & false = false,
        // so A OR B AND C acts as (A OR B) AND C.
        if (SubConditions != null && SubConditions.Count > 0)
        {
            bool condition = false;
            foreach(var subCondition in SubConditions)
            {
                // Each sub-condition's own call also stores its result in its
                // LastExecutionCondition, so nested Ifs keep their last outcome too.
                bool conditionResult = subCondition.EvaluateCondition();

                // A first entry replaces the running result instead of combining with it. OnInit
                // flags SubConditions[0]; without that flag the fold starts from false, so a
                // leading AND always yields false.
                if (subCondition.FirstCommand)
                {
                    condition = conditionResult;
                }
                else if (subCondition.SubConditionOperation == SubConditionOperationTypes.OR)
                {
                    condition |= conditionResult;
                }
                else if (subCondition.SubConditionOperation == SubConditionOperationTypes.AND)
                {
                    condition &= conditionResult;
                }
            }
            LastExecutionCondition = condition;
        }
        else
        {
            LastExecutionCondition = CheckCondition();
        }
        return LastExecutionCondition;
    }

    public override string ToString()
    {
        string condition;
        if (SubConditions != null && SubConditions.Count > 0)
        {
            condition = string.Join(" ", SubConditions);
        }
        else
        {
            var conditionText = EnumHelper.GetEnumDescription(Condition);
            // A missing constant prints as 'null'. With ValueFromReference set, the reference text
            // is shown instead of Value.
            var valueText = ValueFromReference ? ValueReference.ToString() : Value?.ToString() ?? "null";
            condition = $"{Reference} {conditionText} {valueText}";
        }

        if (!IsSubCondition)
        {
            return "If (" + condition + ")";
        }
        else
        {
            // The first sub-condition gets no operator prefix, so subs joined with spaces read
            // like 'Temp > 20 AND Hum < 50'. Nested groups are wrapped in parentheses.
            var operation = FirstCommand ? "" : $"{SubConditionOperation} ";
            if (SubConditions != null && SubConditions.Count > 0)
            {
                operation += "(" + condition + ")";
            }
            else
            {
                operation += condition;
            }

            return operation;
        }
    }

    public override string ConfigEditorType
    {
        get
        {
            return "Tasks.Config.TaskCommandEditors.IfForm";
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
        // Passes the stored constant through Reference.ConvertValue, so CheckCondition later
        // compares against the converted result rather than the raw stored object.
        Value = Reference.ConvertValue(Value);
        if (SubConditions != null && SubConditions.Count > 0)
        {
            SubConditions[0].FirstCommand = true;
        }
    }
    
    /// <summary>
    /// Condition evaluation types
    /// </summary>
    public enum ConditionTypes
    {
        /// <summary>
        /// These descriptions are the symbols ToString prints for each condition.
        /// </summary>
        [Description("=")]
        Equals,

        [Description("!=")] 
        Differs,

        [Description(">")]
        IsGreaterThan,
        
        [Description("=>")]
        EqualsOrIsGreaterThan,

        [Description("<")]
        IsSmallerThan,

        [Description("=<")]
        EqualsOrIsSmallerThan
    }

    /// <summary>
    /// Operation types for sub structures
    /// </summary>
    public enum SubConditionOperationTypes
    {
        /// <summary>
        /// Logical or
        /// </summary>
        OR,

        /// <summary>
        /// Logical and
        /// </summary>
        AND
    }
    
    #region Abort

    /// <summary>
    /// Flags this If and walks its commands. Nested holders abort recursively, and Delay and
    /// Restart get IsAborting set and their monitor pulsed under its lock to cut a running wait
    /// short. Run gets its own Abort, and other commands are left alone.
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
            else if(cmd is Run)
            {
                ((Run)cmd).Abort();
            }
        }
    }

    #endregion Abort

    #region ResetAbort
    /// <summary>
    /// Clears the flags that Abort set on this If, on nested holders and on Delay and Restart, so
    /// the block can run again. Run is not touched here.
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
    #endregion ResetAbort

    #region CheckCondition

    /// <summary>
    /// Checks if condition is met.
    /// </summary>
    public bool CheckCondition()
    {
        var leftValue = Reference.Value;

        // The right side comes from the second reference when ValueFromReference is set, and
        // otherwise from the constant converted in OnInit.
        object rightValue = ValueFromReference ? ValueReference.Value : Value;

        return CheckCondition(leftValue, Condition, rightValue);
    }

    /// <summary>
    /// Checks whether condition value is set at all.
    /// </summary>
    public static bool IsConstantValueSet(object value)
    {
        // Any non-null value, including 0 or false, counts as set.
        return value != null;
    }

    /// <summary>
    /// Checks if condition is met for specified values
    /// </summary>
    /// <param name="value">Property value</param>
    /// <param name="type">Condition type</param>
    /// <param name="cvalue">Constant value</param>
    public static bool CheckCondition(object value, ConditionTypes type, object cvalue)
    {
        // A null on either side fails every condition type, Differs included.
        if(value == null || cvalue == null)
        {
            return false;
        }

        // If either side is not numeric, only object.Equals is used. Equals is true when the
        // values are equal, and every other type, IsGreaterThan included, is true when they are
        // not. Example: 'on' against 'off' with IsSmallerThan returns true.
        if (!ConversionHelpers.CanConvertToDouble(value) || !ConversionHelpers.CanConvertToDouble(cvalue))
        {
            // We use string fallback, as the fallback. All other conditions needs double to work.
            if(type == ConditionTypes.Equals)
            {
                if(value.Equals(cvalue))
                {
                    return true;
                }
            }
            else
            {
                if(!value.Equals(cvalue))
                {
                    return true;
                }
            }

            return false;
        }

        double dblValue = ConversionHelpers.ConvertToDouble(value);
        double cdblValue = ConversionHelpers.ConvertToDouble(cvalue);

        if (type == ConditionTypes.Equals)
        {
            // double.Epsilon is the smallest positive double, so this holds only when the two
            // doubles are exactly equal; 0.1 + 0.2 against 0.3 is therefore not Equals. A NaN on
            // either side makes both Equals and Differs false.
            if (Math.Abs(dblValue - cdblValue) < double.Epsilon)
            {
                return true;
            }
        }

        if (type == ConditionTypes.Differs)
        {
            if (Math.Abs(dblValue - cdblValue) > double.Epsilon)
            {
                return true;
            }
        }

        // Each remaining type compares directly. When a check does not pass, control falls through
        // to false at the end.
        if (type == ConditionTypes.IsGreaterThan)
        {
            if (dblValue > cdblValue)
            {
                return true;
            }
        }

        if (type == ConditionTypes.IsSmallerThan)
        {
            if (dblValue < cdblValue)
            {
                return true;
            }
        }

        if (type == ConditionTypes.EqualsOrIsGreaterThan)
        {
            if (dblValue >= cdblValue)
            {
                return true;
            }
        }

        if (type == ConditionTypes.EqualsOrIsSmallerThan)
        {
            if (dblValue <= cdblValue)
            {
                return true;
            }
        }

        return false;
    }

    #endregion CheckCondition

    #region ExecuteCommand

    public override ExecuteResult Execute()
    {
        // EvaluateCondition already stores the result. A non-Continue result from the block,
        // Restart included, is passed straight to the caller rather than rerun here.
        LastExecutionCondition = EvaluateCondition();

        if (LastExecutionCondition)
        {
            return ExecuteCommands();
        }
        return ExecuteResult.Continue;
    }

    /// <summary>
    /// Immediately executes commands without testing conditions.
    /// </summary>
    /// <returns>Result of execution of if associated commands (which can include following else commands)</returns>
    public ExecuteResult ExecuteWithoutConditions()
    {
        ExecuteResult result = ExecuteCommands();
        // Reruns the whole block from its first command for as long as it reports Restart, so this
        // returns the first result that is not Restart.
        while (result == ExecuteResult.Restart)
        {
            result = ExecuteCommands();
        }

        return result;
    }
    
    
    /// <summary>
    /// Executes commands associated with If command.
    /// </summary>
    /// <returns>Result of execution of if associated commands (which can include following else commands)</returns>
    private ExecuteResult ExecuteCommands()
    {
        if (IsAborting)
        {
            return ExecuteResult.Abort;
        }

        // Tracks the previous sibling so that an Else pairs with the command right before it.
        // Example: with [If x > 5, Else, Delay] and x = 3, If.Execute runs and stores false, then
        // the Else runs its block, then the Delay runs.
        TaskCommandBase lastExecutedCommand = null;

        foreach (TaskCommandBase command in CommandList)
        {
            // execute command or associate nested else command with previous if
            Else elseCommand = command as Else;
            if (elseCommand != null)
            {
                // execute nested Else if preceding condition was not met otherwise continue
                if (lastExecutedCommand is If i)
                {
                    ExecuteResult result = elseCommand.ExecuteElse(i);
                    if (result != ExecuteResult.Continue)
                    {
                        return result;
                    }
                }
                else
                {
                    // An Else that is first in the block, or that follows a non-If sibling such as
                    // another Else, is skipped with only this warning.
                    Host.Server.LogDeviceMessage(MessageType.Warning, "RenriLia.Tasks", Host.Path,
                        "Else command can not be executed without preceding If command.");
                }
            }
            else
            {
                // Execute command
                ExecuteResult result = command.Execute();
                // Abort, Restart or any other non-Continue result stops the remaining commands and
                // goes up to the caller.
                if (result != ExecuteResult.Continue)
                {
                    return result;
                }
            }

            lastExecutedCommand = command;
            
            // Catches an abort flag set while the last command ran, even when that command
            // returned Continue.
            if (IsAborting)
            {
                return ExecuteResult.Abort;
            }

        }

        return ExecuteResult.Continue;
    }
    
    #endregion ExecuteCommand
}
