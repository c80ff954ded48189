/*
 * Decodes the six-byte DALI emergency-lighting test report into separate read-only node values.
 * The raw telegram bytes pass through GetReceivedValue unchanged, and DataChanged then splits them
 * into packed fields. Each field is written through its property setter, so every one raises its
 * own change notification. Nothing in the class builds outgoing data; these values are only filled
 * from received bytes.
 */
namespace RenriLia.EIB.DPT
{
    using System;
    using System.Runtime.Serialization;
    using BOSCommon.Node.Attributes;
    using RenriLia.EIB.Common;
    using static RenriLia.EIB.DPT.Enums.DPT245600;

    /// <summary>
    /// <para> DPT 245.600 DALI convertors test result </para>
    /// <para> Last function test result                </para>
    /// <para> Last duration test result                </para>
    /// <para> Last partial duration test result        </para>
    /// <para> Start method of last function test       </para>
    /// <para> Start method of last duration test       </para>
    /// <para> Start method of last partial duration test</para>
    /// <para> Battery discharge time                   </para>
    /// <para> Last partial duration test result        </para>
    /// </summary>
    [Serializable]
    [NodeInfo(
        DisplayName = "245.600 DALI Converter Test Result",
        Icon = "DeviceInteger.svg",
        Info = "DPT for DALI emergency lighting.",
        Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPT6OctetConverterTestResult : EIBDataPoint
    {
        /// <summary>
        /// These backing fields hold the fields of the most recent telegram. Only DataChanged fills
        /// them, and they keep their values until the next telegram replaces all of them together.
        /// </summary>
        private LastTestResult lastTestResultFt;
        private LastTestResult lastTestResultDt;
        private LastTestResult lastTestResultPdt;
        private StartMethod startMethodOfLastFt;
        private StartMethod startMethodOfLastDt;
        private StartMethod startMethodOfLastPdt;
        private int batteryDischargeTime;
        private int lastPdtResult;

        public DPT6OctetConverterTestResult()
        {
        }

        public DPT6OctetConverterTestResult(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>
        /// Each setter here only stores the value and raises a change notification; none of them
        /// sends anything, and the property is marked ReadOnly for the node view.
        /// </summary>
        [NodeValue(DisplayName = "Last Test Result FT", Description = "Test result of last function test", ReadOnly = true)]
        public LastTestResult LastTestResultFt
        {
            get
            {
                return lastTestResultFt;
            }

            set
            {
                lastTestResultFt = value;
                this.OnPropertyChanged("LastTestResultFt");
            }
        }

        [NodeValue(DisplayName = "Last Test Result DT", Description = "Test result of last duration test", ReadOnly = true)]
        public LastTestResult LastTestResultDt
        {
            get
            {
                return lastTestResultDt;
            }

            set
            {
                lastTestResultDt = value;
                this.OnPropertyChanged("LastTestResultDt");
            }
        }

        [NodeValue(DisplayName = "Last Test Result PDT", Description = "Test result of last partial duration test", ReadOnly = true)]
        public LastTestResult LastTestResultPdt
        {
            get
            {
                return lastTestResultPdt;
            }

            set
            {
                lastTestResultPdt = value;
                this.OnPropertyChanged("LastTestResultPdt");
            }
        }

        [NodeValue(DisplayName = "Start Method of Last FT", ReadOnly = true)]
        public StartMethod StartMethodOfLastFt
        {
            get
            {
                return startMethodOfLastFt;
            }

            set
            {
                startMethodOfLastFt = value;
                this.OnPropertyChanged("StartMethodOfLastFt");
            }
        }

        [NodeValue(DisplayName = "Start Method of Last DT", ReadOnly = true)]
        public StartMethod StartMethodOfLastDt
        {
            get
            {
                return startMethodOfLastDt;
            }

            set
            {
                startMethodOfLastDt = value;
                this.OnPropertyChanged("StartMethodOfLastDt");
            }
        }

        [NodeValue(DisplayName = "Start Method of Last PDT", ReadOnly = true)]
        public StartMethod StartMethodOfLastPdt
        {
            get
            {
                return startMethodOfLastPdt;
            }

            set
            {
                startMethodOfLastPdt = value;
                this.OnPropertyChanged("StartMethodOfLastPdt");
            }
        }

        [NodeValue(DisplayName = "Battery Discharge Time", Description = "Contains the battery discharge time as the result of the last successful duration test (DT). According DALI Cmd. 243", ReadOnly = true)]
        public int BatteryDischargeTime
        {
            get
            {
                return batteryDischargeTime;
            }

            set
            {
                batteryDischargeTime = value;
                this.OnPropertyChanged("BatteryDischargeTime");
            }
        }

        [NodeValue(DisplayName = "Last PDT Result", Description = "Provides the remaining Battery Charge Level after the last PDT", ReadOnly = true)]
        public int LastPdtResult
        {
            get { return lastPdtResult; }
            set { lastPdtResult = value; this.OnPropertyChanged("LastPdtResult"); } }

            /// <summary>
            /// The bytes are returned as they are. DataChanged casts its argument back to byte[]
            /// and does all of the bit unpacking itself.
            /// </summary>
            public override object GetReceivedValue(byte[] data)
        {
            return data;
        }

        public override void DataChanged(object newValue)
        {
            // The array must hold at least six bytes, because indexes 0 to 5 are read. A shorter
            // array makes the indexing throw IndexOutOfRangeException before any later field is
            // set.
            byte[] value = (byte[])newValue;
            // Byte 0 carries two 4-bit results: the high nibble for the function test and the low
            // nibble for the duration test. For example, 0x12 gives FT = 1 and DT = 2. Only the
            // high nibble of byte 1 is read.
            LastTestResultFt = (LastTestResult)(value[0] >> 4);
            LastTestResultDt = (LastTestResult)(value[0] & 0x0F);
            LastTestResultPdt = (LastTestResult)(value[1] >> 4);
            // Byte 2 packs three 2-bit start methods in bits 7-6, 5-4 and 3-2. For example,
            // 0b10_01_11_00 gives FT = 2, DT = 1 and PDT = 3. Bits 1-0 are not read.
            StartMethodOfLastFt = (StartMethod)(value[2] >> 6);
            StartMethodOfLastDt = (StartMethod)((value[2] & 0x30) >> 4);
            StartMethodOfLastPdt = (StartMethod)((value[2] & 0x0C) >> 2);
            // Bytes 3 and 4 form a big-endian 16-bit value. For example, 0x01 and 0x2C give 256 +
            // 44 = 300.
            BatteryDischargeTime = value[4] + (value[3] << 8);
            LastPdtResult = value[5];
            // The base handler runs only after all six fields are set, so it sees a fully updated
            // object.
            base.DataChanged(newValue);
        }

        /// <summary>
        /// No value subtype applies here, so any typeNumber is ignored.
        /// </summary>
        public override void SetValueType(int typeNumber)
        {
        }
    }
}
