/*
 * Tracks an on/off state for one IR-controlled device and turns requests to change it into IR
 * sends through the parent IRDevice. Setting State sends either a discrete on or off command or a
 * single toggle command, chosen by UseDescreteCommands. The stored state changes only when the
 * send is acknowledged through AckReceived, or when the receiver reports a matching command
 * through CommandReceived. CurrentState overwrites the stored value without sending anything.
 * OnInit must run before State is set, because it looks up the parent device used for every send
 * and restores the saved state.
 */
using System;
using System.Runtime.Serialization;
using RenriLia.IRTrans.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.IRTrans.Devices;
using RenriLia.IRTrans.Driver.Common;
using RenriLia.IRTrans.Driver.Commands;

namespace RenriLia.IRTrans.Commands;

[Serializable]
[NodeInfo(DisplayName = "Boolean", Icon = "DeviceBoolean.svg", Info = "Manages boolean state of the controlled IR device (i.e power state of a TV).", Parents = "RenriLia.IRTrans.Devices.IRDevice, RenriLia.IRTrans")]
public class IRDeviceBooleanState : NodeBase, IIRCommand
{
    /// <summary>
    /// When true, on and off use separate commands; when false, ToggleCommand is sent for both
    /// directions.
    /// </summary>
    private bool useDescCom;
    private bool mCurrentState;
    private string tc;
    private string doncom;
    private string doffcom;
    private IRDevice mIRDevice;

    [NodeSetting(DisplayName = "Use Descrete Commands", Description = "This property should be set to true if the controlled device uses two discrete IR commands (i.e. different commands for power on and power off). It should be set to false if the controlled device uses a single IR command to toggle between states.")]
    public bool UseDescreteCommands
    {
        set
        {
            useDescCom = value;
            OnPropertyChanged("UseDescreteCommands");
        }
        get => useDescCom;
    }

    [NodeSetting(DisplayName = "Toggle Command", Description = "Command which toggles the controlled device's power state.")]
    public string ToggleCommand
    {
        set
        {
            tc = value;
            OnPropertyChanged("ToggleCommand");
        }
        get => tc;
    }

    [NodeSetting(DisplayName = "Discrete On Command", Description = "Command for power on.")]
    public string DiscreteOnCommand
    {
        set
        {
            doncom = value;
            OnPropertyChanged("DiscreteOnCommand");
        }
        get => doncom;
    }

    [NodeSetting(DisplayName = "Discrete Off Commands", Description = "Command for power off.")]
    public string DiscreteOffCommands
    {
        set
        {
            doffcom = value;
            OnPropertyChanged("DiscreteOffCommands");
        }
        get => doffcom;
    }

    [NodeValue(DisplayName = "State", Description = "Value representing the current state. Setting this value sends the IR code and switches to the wanted state.")]
    public bool State
    {
        set
        {
            // While setter actions are disabled, the value is stored and both change notifications
            // are raised, but no IR is sent.
            if (!PropertiesSetterActionEnabled)
            {
                mCurrentState = value;
                OnPropertyChanged("CurrentState");
                OnPropertyChanged("State");
            }
            else if (mIRDevice.DemoMode)
            {
                // In demo mode nothing is sent; the state switches at once through CurrentState,
                // which also forces a State refresh.
                CurrentState = value;
            }
            else
            {
                // Otherwise an IR command is queued, and mCurrentState stays unchanged until
                // AckReceived applies the state carried by the Asnd.
                GetStateCommands(value);
            }
        }
        get => mCurrentState;
    }
    
    [NodeValue(DisplayName = "Current State", Description = "Setting this value resets the current state without sending the IR code. Used to fix the internal device state if the controlled device is manipulated externally via a remote control, AC power malfunction,... .")]
    public bool CurrentState
    {
        set
        {
            mCurrentState = value;
            OnPropertyChanged("CurrentState");

            if (PropertiesSetterActionEnabled)
            {
                // Forcing State keeps the State value in step with CurrentState; this is skipped
                // while setter actions are disabled.
                Host.ForcePropertyChange("State");
            }
        }
        get => mCurrentState;
    }
    
    public IRDeviceBooleanState()
    {
    }

    public IRDeviceBooleanState(SerializationInfo info, StreamingContext ctxt)
        : base(info, ctxt)
    {
    }

    protected override void OnInit()
    {
        base.OnInit();
        // The node must sit under an IRDevice, because every send goes through this reference.
        mIRDevice = (IRDevice)Host.GetParentObject(typeof(IRDevice));
        // Restores the saved CurrentState and falls back to the field's present value when nothing
        // is saved.
        mCurrentState = (bool) Host.GetSavedValue("CurrentState", mCurrentState);
    }
    public void GetStateCommands(bool wantedState)
    {
        // Nothing is sent when the device is already believed to be in the wanted state, so a
        // toggle command cannot flip it the wrong way.
        if (wantedState == CurrentState)
        {
            return;
        }
        if (UseDescreteCommands)
        {
            if (wantedState)
            {
                // The Asnd carries the state to apply on acknowledgement: true for the on command
                // and false for the off command.
                var asnd = new Asnd(new ConnectorAddress(mIRDevice.Remote, DiscreteOnCommand), this, true);
                mIRDevice.Send(asnd);
            }
            else
            {
                var asnd = new Asnd(new ConnectorAddress(mIRDevice.Remote, DiscreteOffCommands), this, false);
                mIRDevice.Send(asnd);
            }
        }
        else
        {
            // The toggle carries the negation of the state at send time; for example, CurrentState
            // false gives a stateAfterComplete of true.
            var asnd = new Asnd(new ConnectorAddress(mIRDevice.Remote, ToggleCommand), this, !CurrentState);
            mIRDevice.Send(asnd);
        }
    }

    public void AckReceived(object stateAfterComplete)
    {
        // Called through Asnd.OnAckAsync with the value stored in the Asnd, so the cast depends on
        // every Asnd from this class carrying a bool.
        CurrentState = (bool)stateAfterComplete;
    }

    public void CommandReceived(string command)
    {
        // Received commands update the state without sending, so the stored value follows an
        // external remote; a command that matches none of the names leaves it unchanged.
        if (UseDescreteCommands)
        {
            if (command == DiscreteOnCommand)
            {
                CurrentState = true;
            }
            else if (command == DiscreteOffCommands)
            {
                CurrentState = false;
            }
        }
        else if(command == ToggleCommand)
        {
            // Each received toggle flips the state once; a repeat of the same reception line is
            // dropped by the driver until its filter timer clears it.
            CurrentState =! CurrentState;
        }
    }
}
