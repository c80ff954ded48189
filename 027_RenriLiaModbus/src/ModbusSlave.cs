/*
 * Models one Modbus slave device as a node with an enable flag, a slave address and a read-only
 * communication-error value. Each setter raises OnPropertyChanged with the property's name.
 * SetCommunicationError is the path for updating the error flag so that connected clients also see
 * the value.
 */
using System;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace RenriLia.Modbus
{
    [Serializable]
    [NodeInfo(DisplayName = "Slave", Icon = "Slave.svg", Info = "Modbus slave.", Parents = "RenriLia.Modbus.Modbus, RenriLia.Modbus")]
    public class ModbusSlave : NodeBase
    {
        #region Members
        private bool mEnabled = true;
        /// <summary>
        /// A byte, so the type itself keeps the address within 0 to 255; new slaves start at
        /// address 1.
        /// </summary>
        private byte mSlaveAddress = 1;
        /// <summary>
        /// Starts false and changes only through the CommunicationError setter or
        /// SetCommunicationError.
        /// </summary>
        private bool mCommunicationError;
        #endregion

        #region Public methods
        public ModbusSlave() { }

        public ModbusSlave(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }


        [NodeSetting(DisplayName = "Enabled", Description = "If a slave device is disabled, communication with that slave is stopped.")]
        public bool Enabled
        {
            get => mEnabled;
            set
            {
                mEnabled = value;
                OnPropertyChanged(nameof(Enabled));
            }
        }

        [NodeSetting(DisplayName = "Slave Address", Description = "Slave address (0-255). Use default (1) if no slave addressing is used.")]
        public byte SlaveAddress
        {
            get => mSlaveAddress;
            set
            {
                mSlaveAddress = value;
                OnPropertyChanged(nameof(SlaveAddress));
            }
        }

        [NodeValue(DisplayName = "Communication Error", ReadOnly = true, Description = "Value is true when there is communication error or time out.")]
        public bool CommunicationError
        {
            get => mCommunicationError;
            set
            {
                mCommunicationError = value;
                OnPropertyChanged(nameof(CommunicationError));
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Assigns through the property, so OnPropertyChanged runs first, and then also calls
        /// Host.ForcePropertyChange for the same name.
        /// </summary>
        public void SetCommunicationError(bool isError)
        {
            CommunicationError = isError;

            // Refresh value on the client.
            Host.ForcePropertyChange(nameof(CommunicationError));
        }
        #endregion
    }

}
