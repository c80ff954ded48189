/*
 * Represents a one-bit KNX switch value, held as a bool in ValueObject and converted to and from a
 * single byte. Writing Value with setter actions enabled sends the new value. If a status address
 * is configured and the value differs, it also restarts a one-shot three-second timer. If the
 * timer fires, it requests a read from the status address; StatusValueReceived stops it first. The
 * timer exists only between OnInit and OnStopAsync, and every other use goes through a
 * null-conditional call.
 */
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;
using Knx.Falcon;
using System;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Timers;

namespace RenriLia.EIB.DPT
{
    [Serializable]
    [NodeInfo(DisplayName = "001.000 1Bit", Icon = "DeviceBoolean.svg", Info = "Object for exchanging data with values of type DPTBooleanType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPTBoolean : EIBDataPoint
    {
        #region Private fields

        private System.Timers.Timer mStatusRequestTimer;
        DPTBooleanType valueType_;

        #endregion

        #region Override properties
        public override bool ShortData
        {
            get { return true; }
        }
        #endregion


        #region Ctor
        public DPTBoolean()
            : base()
        {
            this.ValueObject = false;
        }

        public DPTBoolean(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        #endregion


        #region OnLoaded
        protected override void OnCreate()
        {
            this.ValueObject = false;
            this.ValueType = DPTBooleanType.Switch;
            base.OnCreate();
        }

        #endregion


        #region Public properties

        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPTBooleanType ValueType
        {
            get
            {
                return this.valueType_;
            }
            set
            {
                this.valueType_ = value;
                OnPropertyChanged(nameof(this.ValueType));
            }
        }

        [NodeValue(DisplayName = "Value", Description = "Current object's value.")]
        public bool Value
        {
            get
            {
                return (bool)this.ValueObject;
            }
            // With setter actions disabled the value is only stored: no telegram is sent and no
            // timer starts. The comparison with this.Value runs after OnDataSend, against whatever
            // ValueObject holds once that call returns.
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    this.ValueObject = value;
                    return;
                }

                OnDataSend(value);

                if (!string.IsNullOrEmpty(this.StatusAddress) && this.Value != value)
                {
                    // Stop followed by Start restarts the three-second countdown from zero rather
                    // than letting an earlier countdown finish.
                    mStatusRequestTimer?.Stop();
                    mStatusRequestTimer?.Start();
                }
            }
        }
        #endregion



        #region Public methods

        public override object GetReceivedValue(byte[] data)
        {
            // Any non-zero first byte reads as true; bytes after the first are ignored.
            return Convert.ToBoolean(data[0]);
        }

        /// <summary>
        /// Convert.ToByte turns true into 1 and false into 0, so sending true produces the one-byte
        /// frame 0x01.
        /// </summary>
        public override byte[] GetSendData(object value)
        {
            return new byte[] { Convert.ToByte(value) };
        }

        public override void StatusValueReceived()
        {
            mStatusRequestTimer?.Stop();
        }

        public override GroupValue GetGroupValue(object value)
        {
            var dataValue = GetSendData(value);
            return new GroupValue(Convert.ToBoolean(dataValue[0]));
        }

        protected override void OnInit()
        {
            base.OnInit();

            // With AutoReset false the timer fires once per Start, so at most one status read
            // follows each restart.
            this.mStatusRequestTimer = new System.Timers.Timer(3000) { AutoReset = false };
            this.mStatusRequestTimer.Elapsed += StatusRequestTimer_Elapsed;
        }
        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            // Detaches the handler, stops and disposes the timer, and clears the field so later
            // setter calls skip it through the null-conditional operators.
            if (this.mStatusRequestTimer != null)
            {
                this.mStatusRequestTimer.Elapsed -= StatusRequestTimer_Elapsed;
                this.mStatusRequestTimer.Stop();
                this.mStatusRequestTimer.Dispose();
                this.mStatusRequestTimer = null;
            }
        }

        private void StatusRequestTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            ReadValueFromStatusAddress();
        }


        /// <summary>
        /// Only defined DPTBooleanType numbers change the sub-type; other numbers are ignored.
        /// </summary>
        public override void SetValueType(int typeNumber)
        {
            if (Enum.IsDefined(typeof(DPTBooleanType), typeNumber))
            {
                this.ValueType = (DPTBooleanType)typeNumber;
            }
        }

        #endregion
    }
}
