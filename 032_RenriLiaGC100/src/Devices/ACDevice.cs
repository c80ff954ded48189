/*
 * Drives an air conditioner through IR codes, keeping power, setpoint and heating/cooling mode as
 * node values. When setter actions are enabled, writing Power, Temperature or Mode does not change
 * the stored state. Instead it picks an IR code and sends a SendCode that carries an
 * ACStateFeedBack snapshot of the requested state. Only AckReceived, through StateFeedback, then
 * writes the fields and forces the property changes. When setter actions are disabled, the setters
 * just store and announce the value. ConvertValues and ConvertSettings turn a Mode stored as an
 * int and a RemoteData stored as an ArrayList into the current types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;

using BOSCommon;
using BOSCommon.Node.Object;
using BOSCommon.ValueTypes;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Obsolete;


namespace RenriLia.GC100.Devices
{
    [NodeInfo(DisplayName = "AC Device", Icon = "ACDevice.svg", Info = "Controls AC device with IR commands.", 
        Parents = "RenriLia.GC100.GC100, RenriLia.GC100", ConfigPanel = "Devices.GC100.ACDevicePanel")]
    [Serializable]
    public class ACDevice : Common.GCDeviceBase, Driver.Commands.ISendCodeAck, IConvertSettings, IConvertValues
    {
        /// <summary>
        /// Besides OnInit, this changes only in the Power setter while setter actions are off and
        /// in StateFeedback.
        /// </summary>
        bool mPower;
        int mTemperature;
        BOSEnum mMode;
        /// <summary>
        /// Setpoint remembered for each mode, indexed by the enum's Mode number. The Mode setter
        /// saves the current setpoint into the old mode's slot and reuses the new mode's slot when
        /// it switches while the unit is on.
        /// </summary>
        int[] mDefaultModeTemp;
        /// <summary>
        /// Table that FindAndSend searches; each entry pairs a mode number and a temperature with
        /// the IR code to send.
        /// </summary>
        List<Common.ACIRCommand> mRemoteData;
        int mMaxTemperature;
        int mMinTemperature;
        string mToggleIRCode;
        string mOffIRCode;
        bool mPowerButtonIsToggle;

        #region Initialisation Functions

        public ACDevice()
        {
            // The two names give the mode enum its choices; ConvertValues rebuilds the same list,
            // so both must stay in step.
            List<string> modes = new List<string>(2) { "Heating", "Cooling" };
            mMode = new BOSEnum(modes);
        }

        public ACDevice(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
            List<string> modes = new List<string>(2) { "Heating", "Cooling" };
            mMode = new BOSEnum(modes);
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            // Every mode slot starts with a remembered setpoint of 22.
            mDefaultModeTemp = new[] { 22, 22, 22, 22 };
            RemoteData = new List<Common.ACIRCommand>();
            MaxTemperature = 30;
            MinTemperature = 15;
        }
        #endregion

        #region Settings

        [NodeSetting(DisplayName = "Remote Data", Category = "Settings", Description =
            "List of IR codes used for controlling the AC device. IR codes are configured on the ACDevice's panel in BOSConfig.")]
        public List<Common.ACIRCommand> RemoteData
        {
            get { return mRemoteData; }
            set { mRemoteData = value; OnPropertyChanged("RemoteData"); }
        }

        [NodeSetting(DisplayName = "Max Temperature", Category = "Settings", Description = 
            "Maximum setpoint temperature.")]
        public int MaxTemperature
        {
            get { return mMaxTemperature; }
            set { mMaxTemperature = value; OnPropertyChanged("MaxTemperature"); }
        }

        [NodeSetting(DisplayName = "Min Temperature", Category = "Settings", Description = 
            "Minimum setpoint temperature.")]
        public int MinTemperature
        {
            get { return mMinTemperature; }
            set { mMinTemperature = value; OnPropertyChanged("MinTemperature"); }
        }

        [NodeSetting(DisplayName = "Toggle IR Code", Category = "Settings", Description = 
            "IR code that toggles the AC's power state.")]
        public string ToggleIRCode
        {
            get { return mToggleIRCode; }
            set { mToggleIRCode = value; OnPropertyChanged("ToggleIRCode"); }
        }

        [NodeSetting(DisplayName = "Off IR Code", Category = "Settings", Description =
            "IR code that powers off the device.")]
        public string OffIRCode
        {
            get { return mOffIRCode; }
            set { mOffIRCode = value; OnPropertyChanged("OffIRCode"); }
        }

        [NodeSetting(DisplayName = "Power Button Is Toggle", Category = "Settings", Description =
            "If the AC device uses only one IR code for power on and power off this property should be set to true. " +
            "This property should be false if the AC device uses separate IR codes for power on and power off.")]
        public bool PowerButtonIsToggle
        {
            get { return mPowerButtonIsToggle; }
            set { mPowerButtonIsToggle = value; OnPropertyChanged("PowerButtonIsToggle"); }
        }
        #endregion Settings

        #region Values
        [NodeValue(DisplayName = "Power", Description = "AC device's power state.", Template = "Device")]
		public bool Power
        {
			get { return mPower; }
			set
			{
                if (PropertiesSetterActionEnabled)
				{
                    if (PowerButtonIsToggle)
                    {
                        // A toggle code flips the unit, so it is sent only when the requested
                        // state differs; sending it for an equal value would invert the real
                        // power. The feedback carries the requested value, which becomes mPower on
                        // ack.
                        if (mPower != value)
                        {
                            Driver.Commands.SendCode gcSendCode = new Driver.Commands.SendCode(new Driver.Common.ConnectorAddress(Module, Relay),
                                 ToggleIRCode, this, new ACStateFeedBack(Mode, Temperature, value));
                            SendIR(gcSendCode);
                        }
                    }
                    else
                    {
                        if (value)  //Power is on. Find the correct IR code.
                        {
                            // Power-on has no code of its own here: the code for the current mode
                            // and setpoint is sent, and its feedback reports Power as true.
                            FindAndSend(mMode, mTemperature);
                        }
                        else        //Power is off. Send 'Off IR Code'
                        {
                            // Off has its own code; the feedback keeps the mode and setpoint and
                            // reports Power as false.
                            Driver.Commands.SendCode gcSendCode = new Driver.Commands.SendCode(new Driver.Common.ConnectorAddress(Module, Relay),
                                OffIRCode, this, new ACStateFeedBack(Mode, Temperature, false));
                            SendIR(gcSendCode);
                        }
                    }
				}
				else
				{
                    // Without setter actions the value is stored directly and no IR is sent.
                    mPower = value;
					OnPropertyChanged("Power");
				}
			}
        }

        [NodeValue(DisplayName = "Temperature", Description = "Setpoint temperature.", DefaultValue = 20, Template = "Setpoint")]
		public int Temperature
		{
			get { return mTemperature; }
			set
			{
                if (PropertiesSetterActionEnabled)
				{
                    // Out-of-range setpoints are dropped with no IR and no error; e.g. with limits
                    // 15 and 30, writing 31 leaves Temperature unchanged. An in-range value is not
                    // stored here; it arrives through the ack feedback, which also reports Power
                    // as true.
                    if (value >= MinTemperature && value <= MaxTemperature)
                    {
                        FindAndSend(mMode, value);
                    }
				}
				else
				{
					mTemperature = value;
					OnPropertyChanged("Temperature");
				}
			}
		}

        [NodeValue(DisplayName = "Mode", Description = "AC's heating or cooling mode selection.", Template = "Setter")]
		public BOSEnum Mode
		{
			get { return mMode; }
			set
			{
                if (PropertiesSetterActionEnabled)
				{
                    // Saved before the switch so that returning to this mode later restores its
                    // setpoint; e.g. heating at 24, then switching to cooling, stores 24 in the
                    // heating slot.
                    mDefaultModeTemp[mMode.Mode] = mTemperature;

                    if (mPower)     //Already ON. Send IR for new mode.
                    {
                        // While the unit is on, the new mode is sent at its remembered setpoint,
                        // and mMode changes only when the ack arrives. If RemoteData has no
                        // matching entry, the mode stays as it was.
                        FindAndSend(value, mDefaultModeTemp[value.Mode]);
                    }
                    else            //Not ON. User doesn't want the aircon to turn on, so don't turn it on, but change the mode setting.
                    {
                        // While the unit is off, only the setting changes; the next non-toggle
                        // power-on sends the code for this mode.
                        mMode = value;
                        OnPropertyChanged("Mode");
                    }
				}
				else
				{
					mMode = value;
					OnPropertyChanged("Mode");
				}
			}
		}

        /// <summary>
        /// Write-only entry for acknowledged state. It assigns the fields directly, bypassing the
        /// setters so no further IR is sent, then forces change notifications for all three values.
        /// </summary>
        public ACStateFeedBack StateFeedback
        {
            set
			{
                mMode = value.Mode;
                mTemperature = value.Tempearture;
                mPower = value.Power;

                Host.ForcePropertyChange("Mode");
				Host.ForcePropertyChange("Temperature");
                Host.ForcePropertyChange("Power");
            }
        }
        
        #endregion Values

        protected override void OnInit()
        {
            base.OnInit();

            // Each saved value falls back to the current field when nothing was saved, so the
            // constructor's mode enum is kept if no Mode was stored.
            mPower = (bool)Host.GetSavedValue("Power", mPower);
            mTemperature = (int)Host.GetSavedValue("Temperature", mTemperature);
            mMode = (BOSEnum)Host.GetSavedValue("Mode", mMode);
        }

        void FindAndSend(BOSEnum wantedMode, int wantedTempearture)
        {
            
            // The first matching entry wins, so any later entry for the same mode and temperature
            // is never sent.
            foreach (Common.ACIRCommand CurrentState in RemoteData)
            {
                if ((int)CurrentState.Mode == wantedMode.Mode && CurrentState.Temperature == wantedTempearture)
				{
                    Driver.Commands.SendCode gcSendCode = new Driver.Commands.SendCode(new Driver.Common.ConnectorAddress(Module, Relay),
                        CurrentState.Code, this, new ACStateFeedBack(wantedMode, wantedTempearture, true));
                    SendIR(gcSendCode);
                    return;
                }
            }

            // No entry matched: nothing is sent and no feedback will arrive, so the stored state
            // stays as it was.
            Host.Exception("IR code for this state does not exsist.", null);
        }

        void SendIR(Driver.Commands.SendCode recData)
        {
            Driver.SendCommand(recData);
        }

        public void AckReceived (object stateAfterComplete)
        {
            // Every SendCode built by this class carries an ACStateFeedBack, so the cast holds for
            // this class's own commands.
            StateFeedback = (ACStateFeedBack)stateAfterComplete;
        }

        #region Conversions
        public List<NodeValueData> ConvertValues(List<NodeValueData> input)
        {
            foreach (NodeValueData value in input)
            {
                // A Mode saved as a plain int is rebuilt as a BOSEnum with that number and the
                // Heating/Cooling names. Other entries pass through, and the list is changed in
                // place and returned.
                if (value.Name == "Mode" && value.Value is int)
                {
                    BOSEnum convertedEnum = new BOSEnum {Mode = (int) value.Value};
                    convertedEnum.CreateFromList(new List<string> { "Heating", "Cooling"});
                    value.Value = convertedEnum;
                }
            }
            return input;
        }

        public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
        {
            // Single throws unless exactly one RemoteData setting exists; an old ArrayList is
            // copied into a typed list and then emptied, a typed list is kept as stored.
            ArrayList convertedRemoteData = input.Single(x => x.Name == "RemoteData").Value as ArrayList;
            if (convertedRemoteData == null)
                return input;
            List<Common.ACIRCommand> newRemoteData = new List<Common.ACIRCommand>();
            newRemoteData.AddRange(convertedRemoteData.Cast<Common.ACIRCommand>());
            // Applied through the property so that a change notification is raised; the input
            // entry itself is not replaced.
            RemoteData = newRemoteData;
            convertedRemoteData.Clear();
            return input;
        }

        #endregion Conversions
    }

    /// <summary>
    /// Snapshot of the requested mode, setpoint and power. It travels with a SendCode and is
    /// written back through StateFeedback once the send is acknowledged.
    /// </summary>
    public class ACStateFeedBack
    {
        public BOSEnum Mode { get; set;}
        public int Tempearture {get; set; }
        public bool Power {get; set;}

        public ACStateFeedBack(BOSEnum mode, int tempearture, bool power)
        {
            Mode = mode;
            Tempearture = tempearture;
            Power = power;
        }
    }
}
