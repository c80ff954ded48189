/*
 * Reads a thermostat's operating state, such as heating or cooling, as read-only text. Requests,
 * polls and unsolicited frames whose first byte is Report all go to OnReport. OnReport keeps the
 * low four bits, names the state through ThermostatOperatingStates and
 * NameCapitalizer.SplitCamelCase, stores the text and marks the class configured.
 */
using BOSCommon.Helpers;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Zwave.Common;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Zwave.Commands.Application
{
    [Serializable]
    [NodeInfo(DisplayName = "Thermostat Mode", PreventDelete = true,
            Icon = "DeviceMode.svg",
    Info = "Thermostat Operating State Command Class (Version 2).")]
    public class ThermostatOperatingState : CommandClassValue
    {
        #region Configuration Command Class
        private enum ThermostatOperatingStateCmd
        {
            Get = 0x02,
            Report,
            LoggingSupportedGet = 0x04,
            LoggingSupportedReport,
            LoggingGet = 0x04,
            LoggingReport,
        }

        public enum ThermostatOperatingStates
        {
            /// <summary>
            /// Report values 0-11 map to these members in order. Values 12-15 pass the mask in
            /// OnReport but have no member.
            /// </summary>
            Idle = 00,
            Heating,
            Cooling,
            FanOnly,
            PendingHeat,
            PendingCool,
            VentEconomizer,
            AuxHeating,
            SecondStageHeating,
            SecondStageCooling,
            SecondStageAuxHeat,
            ThirdStageAuxHeat
        }

        #endregion Configuration Command Class

        #region Variables

        /// <summary>
        /// Holds display text rather than the numeric state, and is restored from saved values in
        /// OnInit.
        /// </summary>
        private string mOperatingState;

        #endregion Variables

        #region Constructors

        public ThermostatOperatingState()
        {
        }

        public ThermostatOperatingState(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        #endregion Constructors

        #region Properties

        public override byte CommandClassId
        {
            get { return (byte)CommandClasses.THERMOSTAT_OPERATING_STATE; }
        }

        /// <summary>
        /// Thermostat Operating State
        /// </summary>
        [NodeValue(DisplayName = "Thermostat OperatingState",
            Description = "Current thermostat operating state.")]
        public string OperatingState
        {
            get { return this.mOperatingState; }
            set
            {
                mOperatingState = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Base Override

        protected override void OnInit()
        {
            base.OnInit();
            // The unset property is its own fallback, and ?.ToString keeps a missing saved value
            // as null.
            OperatingState = Host.GetSavedValue("OperatingState", OperatingState)?.ToString();
        }

        public override void RequestValue()
        {
            GetCommand(ThermostatOperatingStateCmd.Get, ThermostatOperatingStateCmd.Report, OnReport);
        }

        public override void PollValue()
        {
            PollCommand(ThermostatOperatingStateCmd.Get, ThermostatOperatingStateCmd.Report, OnReport);
        }

        public override void OnStatusReceived(byte[] data)
        {
            // Only Report frames are handled. The first byte is the command, so an empty array
            // would fail here.
            switch (data[0])
            {
                case (byte)ThermostatOperatingStateCmd.Report:
                    OnReport(data);
                    break;
            }
        }

        private bool OnReport(byte[] data)
        {
            // A frame holding only the command byte changes nothing and leaves the class
            // unconfigured.
            if(data.Length > 1)
            {
                // Example: 0x21 & 0x0F = 1, which is Heating.
                int operatingState = data[1] & 0x0F; // without the odd bits

                UpdateValue((byte)operatingState);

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
                // The cast accepts any byte, so an undefined value such as 13 reaches ToString as
                // digits rather than as a name.
                ThermostatOperatingStates newState = (ThermostatOperatingStates)state;
                OperatingState = NameCapitalizer.SplitCamelCase(newState.ToString());
            }
        }

        #endregion
    }
}
