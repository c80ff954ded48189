/*
 * Reads a thermostat's current fan state as display text; there is no Set command. Requested,
 * polled and unsolicited Report frames all reach OnReport. OnReport keeps the low four bits, maps
 * them to ThermostatFanStates and stores the name after NameCapitalizer.SplitCamelCase.
 */
using System;
using BOSCommon.Node.Attributes;
using BOSCommon.Node;
using RenriLia.Zwave.Common;
using BOSCommon.Helpers;
using BOSCommon.ValueTypes;
using System.Runtime.Serialization;

namespace RenriLia.Zwave.Commands.Application 
{
    [Serializable]
    [NodeInfo(DisplayName = "Thermostat Mode", PreventDelete = true,
        Icon = "DeviceFan.svg",
    Info = "Thermostat Fan Mode Command Class (Version 1-2).")]
    public class ThermostatFanState : CommandClassValue
    {
        /// <summary>
        /// Report takes the value after Get, which is 0x03.
        /// </summary>
        private enum ThermostatFanStateCmd 
        {
            Get = 0x02,
            Report
        }

        public enum ThermostatFanStates 
        {
            IdleOff = 0x00,
            RunningLow,
            RunningHigh,
            RunningMedium,
            CirculationMode,
            HumidityCirculationMode,
            RightLeftCirculationMode,
            UpDownCirculationMode,
            QuietCirculation
        }

        /// <summary>
        /// Stores display text, not the numeric state.
        /// </summary>
        private string mFanState;

        public ThermostatFanState()
        {
        }

        public ThermostatFanState(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        public override byte CommandClassId
        {
            get { return (byte)CommandClasses.THERMOSTAT_FAN_STATE; }
        }

        [NodeValue(DisplayName = "Fan State",
            Description = "Current thermostat fan state.")]
        public string FanState
        {
            get { return this.mFanState; }
            set
            {
                mFanState = value;
                OnPropertyChanged();
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // FanState is still unset at this point, so it serves as the fallback. The ?.ToString
            // keeps a missing saved value as null.
            FanState = Host.GetSavedValue("FanState", FanState)?.ToString();
        }

        public override void RequestValue()
        {
            GetCommand(ThermostatFanStateCmd.Get, ThermostatFanStateCmd.Report, OnReport);
        }

        public override void PollValue()
        {
            PollCommand(ThermostatFanStateCmd.Get, ThermostatFanStateCmd.Report, OnReport);
        }

        public override void OnStatusReceived(byte[] data)
        {
            // Only Report frames are handled, and the first byte is the command.
            switch (data[0])
            {
                case (byte)ThermostatFanStateCmd.Report:
                    OnReport(data);
                    break;
            }
        }

        private bool OnReport(byte[] data)
        {
            if (data.Length > 1)
            {
                // Keeps values 0-15. Example: 0x12 gives 2, which is RunningHigh. Values 9-15 have
                // no named member, so the enum's ToString yields digits instead of a name.
                int fanState = data[1] & 0x0F; // without the odd bits

                UpdateValue((byte)fanState);

                SetConfigured();
            }

            return true;
        }

        /// <summary>
        ///  Incoming values to the nodes variables
        /// </summary>
        /// <param name="value"></param>
        protected void UpdateValue(object value)
        {
            if(value is byte state)
            {
                ThermostatFanStates newState = (ThermostatFanStates)state;
                FanState = NameCapitalizer.SplitCamelCase(newState.ToString());
            }
        }
    }
}
