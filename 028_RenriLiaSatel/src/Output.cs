/*
 * Represents one alarm output of the panel as a node. OutputNumber selects the output, Active
 * mirrors the state the panel reports, and the node functions send activate, deactivate or toggle
 * requests through the owning Satel node. That Satel reference is taken from the grandparent node
 * in OnInit, so the commands and the Active setter need OnInit to have run first. Requests are
 * refused with a host exception unless OutputFunction is one of the two switch types. Active is
 * not written locally on a request; it changes only when OnStatusReceived or OnAckReceived
 * delivers the panel's reported state.
 */
#region using

using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using BOSCommon.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.Satel.Driver.Data;
using BOSCommon.Drivers.Exceptions;

#endregion

namespace RenriLia.Satel
{
    [Serializable]
    [NodeInfo(Info = "Alarm output.",
        DisplayName = "Output", Icon = "DeviceBinaryOutput.svg", Parents =
            "RenriLia.Satel.Outputs, RenriLia.Satel",
        Description = "Enables control of outputs, defined by the OutputNumber property.")]
    public class Output : NodeBase
    {
        /// <summary>
        /// Owning panel node, assigned in OnInit and null until then.
        /// </summary>
        private Satel mSatel;
        private bool mActive;
        private int mOutputNumber;
        /// <summary>
        /// Function the output is configured with; IsConfiguredAsSwitch reads it to decide whether
        /// control is allowed, and nothing in this class assigns it.
        /// </summary>
        public OutputFunction OutputFunction;

        public Output()
        { }

        public Output(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            // Default output number for a newly created node.
            OutputNumber = 1;
        }

        #region Attribute properties
        [NodeSetting(DisplayName = "Output Number",
            Description = "Number of the controlled output.")]
        public int OutputNumber
        {
            get => mOutputNumber;
            set
            {
                // Asks the panel about the new output number only when the panel node is already
                // known; the null-conditional skips the call before OnInit has set mSatel, and the
                // number is stored either way.
                mSatel?.GetOutputInfo(value);
                mOutputNumber = value;
                OnPropertyChanged("OutputNumber");
            }
        }

        [NodeValue(DisplayName = "Active", Template = "Device", Description = "")]
        public bool Active
        {
            get { return mActive; }
            private set
            {
                // Any assignment while disconnected throws, even when the value would not change.
                if ( mSatel.Connected )
                {
                    // Only a change sends a request; mActive itself is not updated here and waits
                    // for the panel's status or acknowledgement.
                    if ( mActive != value )
                    {
                        if ( IsConfiguredAsSwitch() )
                        {
                            if ( value )
                            {
                                ActivateOutput();
                            }
                            else
                            {
                                DeactivateOutput();
                            }
                        }
                        else
                        {
                            // Re-queries the output before reporting that it cannot be controlled.
                            mSatel.GetOutputInfo(OutputNumber);
                            Host.Exception("Output cannot be set, not configured as controllable in DXLOAD.");
                        }
                    }
                }
                else
                    throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");

                // Raised on every accepted assignment, including when no request was sent.
                OnPropertyChanged("Active");
            }
        }
        #endregion

        #region Node functions
        [NodeFunction(DisplayName = "Toggle Output", Description = "Toggle output based on current state.")]
        public void ToggleOutput()
        {
            if ( IsConfiguredAsSwitch() )
            {
                mSatel.ToggleOutput(OutputNumber);
            }
            else
            {
                Host.Exception("Output cannot be toggled, not configured as controllable in DXLOAD.");
            }
        }

        [NodeFunction(DisplayName = "Activate Output")]
        public void ActivateOutput()
        {
            if ( IsConfiguredAsSwitch() )
            {
                mSatel.SetOneOutput(true, this);
            }
            else
            {
                Host.Exception("Output cannot be activated, not configured as controllable in DXLOAD.");
            }
        }

        [NodeFunction(DisplayName = "Deactivate Output")]
        public void DeactivateOutput()
        {
            if ( IsConfiguredAsSwitch() )
            {
                mSatel.SetOneOutput(false, this);
            }
            else
            {
                Host.Exception("Output cannot be deactivated, not configured as controllable in DXLOAD.");
            }
        }

        /// <summary>
        /// True only for the mono and bi switch functions; every other function value blocks
        /// toggle, activate and deactivate.
        /// </summary>
        public bool IsConfiguredAsSwitch()
        {
            switch ( OutputFunction )
            {
                case OutputFunction.OUT_TYPE_MONO_SWITCH:
                case OutputFunction.OUT_TYPE_BI_SWITCH:
                    return true;
                default:
                    return false;

            }
        }

        #endregion

        protected override void OnInit()
        {
            base.OnInit();
            // The output sits under the Outputs folder, whose parent is the Satel panel node; any
            // other tree layout makes this cast fail.
            mSatel = (Satel) Host.Parent.Parent.NodeObject;
        }

        /// <summary>
        /// The command code is ignored: any status report for this output just stores the state and
        /// forces the Active change notification.
        /// </summary>
        public void OnStatusReceived(int command, bool state)
        {
            mActive = state;
            Host.ForcePropertyChange("Active");
        }

        /// <summary>
        /// Stores the acknowledged state exactly as OnStatusReceived does.
        /// </summary>
        public void OnAckReceived(bool state)
        {
            mActive = state;
            Host.ForcePropertyChange("Active");
        }
    }
}
