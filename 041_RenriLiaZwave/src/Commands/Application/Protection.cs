/*
 * Models the Z-Wave Protection command class as two BOSEnum values, the local protection state and
 * the RF protection state. Reads send Get, and OnReport copies the two report bytes into the
 * enums' Mode. Writes go through the property setters. While PropertiesSetterActionEnabled is
 * false they just store the value, and otherwise they send a Set that carries the new state
 * together with the other current state. A sent value reaches the stored enums only afterwards,
 * through a Report or UpdateValue. OnInit has to run before any setter is used, since each setter
 * reads the other state's Mode.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Zwave.Common;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Zwave.Commands.Application
{
    [Serializable]
    [NodeInfo( DisplayName = "Protection", 
        Info = "Protection Command Class", Icon = "DeviceLock.svg", 
        Description = "The Protection Command Class is used to protect a device against unintentional control by e.g. a child.",
        PreventDelete = true)]
    public class Protection : CommandClassValueSet
    {
        #region Enums

        /// <summary>
        /// Member numbers are the local state byte, read from data[1] of a report and sent as the
        /// first byte of a Set.
        /// </summary>
        public enum LocalProtectionStates
        {
            Unprotected = 0x00,
            ProtectionBySequence = 0x01,
            NoOperationPossible = 0x02
        }

        /// <summary>
        /// Member numbers are the RF state byte, read from data[2] of a report and sent as the
        /// second byte of a Set.
        /// </summary>
        public enum RFProtectionStates
        {
            Unprotected = 0x00,
            NoRFControl = 0x01,
            NoRFResponseAtAll = 0x02
        }

        #endregion

        public override byte CommandClassId
        {
            get { return (byte)CommandClasses.PROTECTION; } // 117
        }

        #region Node Values

        /// <summary>
        /// Command bytes of this class. OnStatusReceived compares data[0] with Report.
        /// </summary>
        private enum ProtectionCmd
        {
            Set = 0x01,
            Get = 0x02,
            Report = 0x03
        }

        private BOSCommon.ValueTypes.BOSEnum mLocalProtectionState;

        [NodeValue(DisplayName = "Local Protection State", Template = "Label")]
        public BOSCommon.ValueTypes.BOSEnum LocalProtectionState
        {
            get { return mLocalProtectionState; }
            set
            {
                // The field changes only while setter actions are disabled. Otherwise the new Mode
                // is sent together with the current RF Mode, and the field keeps its old value
                // until a report or UpdateValue writes it.
                if (PropertiesSetterActionEnabled == false)
                {
                    mLocalProtectionState = value;
                    OnPropertyChanged("LocalProtectionState");
                }
                else
                    SetValue(value.Mode, RFProtectionState.Mode);
            }
        }

        private BOSCommon.ValueTypes.BOSEnum mRFProtectionState;
        [NodeValue(DisplayName = "RF Protection State", Template = "Label")]
        public BOSCommon.ValueTypes.BOSEnum RFProtectionState
        {
            get { return mRFProtectionState; }
            set
            {
                // Mirror of the local setter. When actions are enabled, the current local Mode is
                // sent with the new RF Mode and the field is not assigned.
                if (PropertiesSetterActionEnabled == false)
                {
                    mRFProtectionState = value;
                    OnPropertyChanged("RFProtectionState");
                }
                else
                    SetValue(LocalProtectionState.Mode, value.Mode);
            }
        }
        #endregion

        public Protection() : base()
        {
        }

        /// <summary>
        /// Deserialisation constructor.
        /// </summary>
        public Protection( SerializationInfo info, StreamingContext ctxt )
            : base( info, ctxt )
        {
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Restores both enums from saved values, or creates fresh ones from the state enums
            // when nothing is saved.
            mLocalProtectionState = Host.GetSavedValue("LocalProtectionState", new BOSCommon.ValueTypes.BOSEnum(typeof(LocalProtectionStates))) as BOSCommon.ValueTypes.BOSEnum;
            mRFProtectionState = Host.GetSavedValue("RFProtectionState", new BOSCommon.ValueTypes.BOSEnum(typeof(RFProtectionStates))) as BOSCommon.ValueTypes.BOSEnum;
            // Rebuilds the member lists from the enum types, so restored values always list the
            // current states.
            mLocalProtectionState.CreateFromEnum(typeof(LocalProtectionStates));
            mRFProtectionState.CreateFromEnum(typeof(RFProtectionStates));
        }

        /// <summary>
        /// Get carries no payload; the reply is parsed by OnReport.
        /// </summary>
        public override void RequestValue()
        {
            GetCommand(ProtectionCmd.Get, ProtectionCmd.Report, new StatusHandlerDelegate(OnReport), null);
        }

        /// <summary>
        /// data[0] is the command byte, data[1] the local state and data[2] the RF state. A shorter
        /// frame updates only the bytes it has, and the instance is marked configured in every
        /// case.
        /// </summary>
        private bool OnReport(byte[] data)
        {
            if (data.Length > 1)
            {
                LocalProtectionState.Mode = data[1];
                Host.ForcePropertyChange("LocalProtectionState");
            }
            if (data.Length > 2)
            {
                RFProtectionState.Mode = data[2];
                Host.ForcePropertyChange("RFProtectionState");
            }
            
            SetConfigured();

            return true;
        }

        /// <summary>
        /// Both numbers are truncated to a byte and masked to their low four bits. For local 2 and
        /// rf 1 the payload is {0x02, 0x01}, and a Mode of 0x12 would be sent as 0x02. The same
        /// array is passed as both the payload and the second argument.
        /// </summary>
        private void SetValue(int local, int rfvalue)
        {
            byte lValue = (byte) local;
            byte rfValue = (byte) rfvalue;

            byte[] lpData = new byte[] { (byte)(lValue & 0x0f), (byte)(rfValue & 0x0f) };
            SetValue(ProtectionCmd.Set, lpData, lpData);
        }

        /// <summary>
        /// Only Report frames are parsed; any other command byte is ignored. data must hold at
        /// least one byte.
        /// </summary>
        public override void OnStatusReceived(byte[] data)
        {
            if (data[0] == (byte)ProtectionCmd.Report)
            {
                OnReport(data);
            }
        }
        /// <summary>
        /// Same request as RequestValue, sent through PollCommand for periodic reads.
        /// </summary>
        public override void PollValue()
        {
            PollCommand(ProtectionCmd.Get, ProtectionCmd.Report, new StatusHandlerDelegate(OnReport), null);
        }

        /// <summary>
        /// Takes a byte array laid out like SetValue's payload, with no command byte: element 0 is
        /// local and element 1 is RF. Missing elements are skipped, and a value of any other type
        /// is ignored.
        /// </summary>
        protected override void UpdateValue(object value)
        {
            if (value is byte[])
            {
                byte[] nvalue = (byte[])value;
                if (nvalue.Length > 0)
                {
                    LocalProtectionState.Mode = nvalue[0];
                    Host.ForcePropertyChange("LocalProtectionState");
                }
                if (nvalue.Length > 1)
                {
                    RFProtectionState.Mode = nvalue[1];
                    Host.ForcePropertyChange("RFProtectionState");
                }
            }
        }
    }
}
