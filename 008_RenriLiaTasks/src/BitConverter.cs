/*
 * Splits a 32-bit integer read through InputValue into the boolean properties Bit0 to Bit31,
 * rebuilds the integer when those bits change, and shares the resulting 4-byte buffer with child
 * BitConverterValue nodes. Input changes flow from PropertyChanged through SetBitsFromValue, which
 * writes each differing bit through the host and then hands Bytes to every child. Edits to a bit
 * property flow through SetValueFromBits, which packs the bits and writes the integer back to
 * InputValue. Children write a bit range through SetInputValue. The flags mSettingBitsFromValue
 * and mSettingValueFromBits stop these two directions from feeding back into each other while one
 * of them is in progress.
 */
using BOSCommon.References;
using System;
using System.Collections;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Common;

namespace RenriLia.Tasks
{
    /// <summary>
    /// Node exposing each bit of a linked int, uint, ushort or byte value as a separate boolean
    /// value.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Bit Converter", Description = "Converts integer value to bits.", Icon ="BitConverter.svg",
		Info = "Converts integer number to bits.", 
		Parents="DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen", 
		Catergory="Tasks")]
    public class BitConverter : NodeBase
    {
        #region Properties
        /// <summary>
        /// Queried from the host on every access, so children added or removed at runtime are
        /// picked up by the next SetBitConverterValues.
        /// </summary>
        public IEnumerable<BitConverterValue> SubValues => Host.GetDescendantsNodeObjectsOfType<BitConverterValue>();

        /// <summary>
        /// Current 4-byte image of the value in the byte order used by System.BitConverter.
        /// SetBitsFromValue and SetInputValue replace the whole array rather than filling it, and
        /// children receive this same reference.
        /// </summary>
        public byte[] Bytes = new byte[4];

        #endregion Properties

        #region Member variables

        /// <summary>
        /// Backing fields for the bit properties. Through BitArray, index i is bit i of the byte
        /// sequence, least significant bit of Bytes[0] first. On a little-endian machine this makes
        /// Bit5 the value 32.
        /// </summary>
        private bool mBit0;
        private bool mBit1;
        private bool mBit2;
        private bool mBit3;
        private bool mBit4;
        private bool mBit5;
        private bool mBit6;
        private bool mBit7;
        private bool
          mBit8;
        private bool mBit9;
        private bool mBit10;
        private bool mBit11;
        private bool mBit12;
        private bool mBit13;
        private bool mBit14;
        private bool mBit15;
        private bool mBit16;
        private bool mBit17;
        private bool mBit18;
        private bool mBit19;
        private bool mBit20;
        private bool mBit21;
        private bool mBit22;
        private bool mBit23;
        private bool mBit24;
        private bool mBit25;
        private bool mBit26;
        private bool mBit27;
        private bool mBit28;
        private bool mBit29;
        private bool mBit30;
        private bool mBit31;

        /// <summary>
        /// mSettingBitsFromValue is true while SetBitsFromValue pushes bits to the host, so any
        /// SetValueFromBits triggered by that returns early. mSettingValueFromBits is true while
        /// SetValueFromBits writes InputValue, so an input notification arriving during that write
        /// is ignored.
        /// </summary>
        private bool mSettingBitsFromValue = false;
        private bool mSettingValueFromBits = false;

        private ValueReference mInputValue = null;

        #endregion Member variables

        #region Initialization

        /// <summary>Initializes a new instance of the <see cref="BitConverter"/> class.</summary>
        public BitConverter() : base() { }

        /// <summary>Initializes a new instance of the <see cref="BitConverter"/>.</summary>
        /// <param name="info">The information.</param>
        /// <param name="ctxt">The CTXT.</param>
        public BitConverter(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>Initializes this instance.</summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            // Creates an empty reference, so OnStartAsync's ReferencedHost check has an object to
            // inspect.
            InputValue = new ValueReference();
        }

        /// <summary>
        /// Input value of integer type.
        /// </summary>
        [NodeSetting(DisplayName = "Input value", Description = "Input value of integer type.",ObjectReferenceTypeFilter="System.Int32, System.Private.CoreLib; System.UInt32, System.Private.CoreLib; System.UInt16, System.Private.CoreLib; System.Byte, System.Private.CoreLib")]
        public ValueReference InputValue
        {
            get
            {
                return mInputValue;
            }
            set
            {
                mInputValue = value;

                OnPropertyChanged("InputValue");
            }
        }

        #endregion Initialization

        #region Public functions and properties

        /// <summary>
        /// Gets or sets the bit0.
        /// </summary>
        /// <value>
        /// The bit0.
        /// </value>
        [NodeValue(DisplayName = "Bit 0", Template = "Label")]
        public bool Bit0
        {
            get { return mBit0; }
            set
            {
                mBit0 = value;
                OnPropertyChanged("Bit0");

                // The bit is stored and announced first. Only when setter actions are enabled is
                // the integer rebuilt from all 32 bits. Every other bit setter follows this
                // pattern.
                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit1.
        /// </summary>
        /// <value>
        /// The bit1.
        /// </value>
        [NodeValue(DisplayName = "Bit 1", Template = "Label")]
        public bool Bit1
        {
            get { return mBit1; }
            set
            {
                mBit1 = value;
                OnPropertyChanged("Bit1");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit2.
        /// </summary>
        /// <value>
        /// The bit2.
        /// </value>
        [NodeValue(DisplayName = "Bit 2", Template = "Label")]
        public bool Bit2
        {
            get { return mBit2; }
            set
            {
                mBit2 = value;
                OnPropertyChanged("Bit2");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit3.
        /// </summary>
        /// <value>
        /// The bit3.
        /// </value>
        [NodeValue(DisplayName = "Bit 3", Template = "Label")]
        public bool Bit3
        {
            get { return mBit3; }
            set
            {
                mBit3 = value;
                OnPropertyChanged("Bit3");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit4.
        /// </summary>
        /// <value>
        /// The bit4.
        /// </value>
        [NodeValue(DisplayName = "Bit 4", Template = "Label")]
        public bool Bit4
        {
            get { return mBit4; }
            set
            {
                mBit4 = value;
                OnPropertyChanged("Bit4");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit5.
        /// </summary>
        /// <value>
        /// The bit5.
        /// </value>
        [NodeValue(DisplayName = "Bit 5", Template = "Label")]
        public bool Bit5
        {
            get { return mBit5; }
            set
            {
                mBit5 = value;
                OnPropertyChanged("Bit5");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit6.
        /// </summary>
        /// <value>
        /// The bit6.
        /// </value>
        [NodeValue(DisplayName = "Bit 6", Template = "Label")]
        public bool Bit6
        {
            get { return mBit6; }
            set
            {
                mBit6 = value;
                OnPropertyChanged("Bit6");

                if (!PropertiesSetterActionEnabled)
                    return;

                this.mBit6 = value;
                OnPropertyChanged("Bit6");

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit7.
        /// </summary>
        /// <value>
        /// The bit7.
        /// </value>
        [NodeValue(DisplayName = "Bit 7", Template = "Label")]
        public bool Bit7
        {
            get { return mBit7; }
            set
            {
                mBit7 = value;
                OnPropertyChanged("Bit7");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit8.
        /// </summary>
        /// <value>
        /// The bit8.
        /// </value>
        [NodeValue(DisplayName = "Bit 8", Template = "Label")]
        public bool Bit8
        {
            get { return mBit8; }
            set
            {
                mBit8 = value;
                OnPropertyChanged("Bit8");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit9.
        /// </summary>
        /// <value>
        /// The bit9.
        /// </value>
        [NodeValue(DisplayName = "Bit 9", Template = "Label")]
        public bool Bit9
        {
            get { return mBit9; }
            set
            {
                mBit9 = value;
                OnPropertyChanged("Bit9");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit10.
        /// </summary>
        /// <value>
        /// The bit10.
        /// </value>
        [NodeValue(DisplayName = "Bit 10", Template = "Label")]
        public bool Bit10
        {
            get { return mBit10; }
            set
            {
                mBit10 = value;
                OnPropertyChanged("Bit10");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit11.
        /// </summary>
        /// <value>
        /// The bit11.
        /// </value>
        [NodeValue(DisplayName = "Bit 11", Template = "Label")]
        public bool Bit11
        {
            get { return mBit11; }
            set
            {
                mBit11 = value;
                OnPropertyChanged("Bit11");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit12.
        /// </summary>
        /// <value>
        /// The bit12.
        /// </value>
        [NodeValue(DisplayName = "Bit 12", Template = "Label")]
        public bool Bit12
        {
            get { return mBit12; }
            set
            {
                mBit12 = value;
                OnPropertyChanged("Bit12");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit13.
        /// </summary>
        /// <value>
        /// The bit13.
        /// </value>
        [NodeValue(DisplayName = "Bit 13", Template = "Label")]
        public bool Bit13
        {
            get { return mBit13; }
            set
            {
                mBit13 = value;
                OnPropertyChanged("Bit13");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit14.
        /// </summary>
        /// <value>
        /// The bit14.
        /// </value>
        [NodeValue(DisplayName = "Bit 14", Template = "Label")]
        public bool Bit14
        {
            get { return mBit14; }
            set
            {
                mBit14 = value;
                OnPropertyChanged("Bit14");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit15.
        /// </summary>
        /// <value>
        /// The bit15.
        /// </value>
        [NodeValue(DisplayName = "Bit 15", Template = "Label")]
        public bool Bit15
        {
            get { return mBit15; }
            set
            {
                mBit15 = value;
                OnPropertyChanged("Bit15");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit16.
        /// </summary>
        /// <value>
        /// The bit16.
        /// </value>
        [NodeValue(DisplayName = "Bit 16", Template = "Label")]
        public bool Bit16
        {
            get { return mBit16; }
            set
            {
                mBit16 = value;
                OnPropertyChanged("Bit16");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit17.
        /// </summary>
        /// <value>
        /// The bit17.
        /// </value>
        [NodeValue(DisplayName = "Bit 17", Template = "Label")]
        public bool Bit17
        {
            get { return mBit17; }
            set
            {
                mBit17 = value;
                OnPropertyChanged("Bit17");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit18.
        /// </summary>
        /// <value>
        /// The bit18.
        /// </value>
        [NodeValue(DisplayName = "Bit 18", Template = "Label")]
        public bool Bit18
        {
            get { return mBit18; }
            set
            {
                mBit18 = value;
                OnPropertyChanged("Bit18");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit19.
        /// </summary>
        /// <value>
        /// The bit19.
        /// </value>
        [NodeValue(DisplayName = "Bit 19", Template = "Label")]
        public bool Bit19
        {
            get { return mBit19; }
            set
            {
                mBit19 = value;
                OnPropertyChanged("Bit19");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit20.
        /// </summary>
        /// <value>
        /// The bit20.
        /// </value>
        [NodeValue(DisplayName = "Bit 20", Template = "Label")]
        public bool Bit20
        {
            get { return mBit20; }
            set
            {
                mBit20 = value;
                OnPropertyChanged("Bit20");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit21.
        /// </summary>
        /// <value>
        /// The bit21.
        /// </value>
        [NodeValue(DisplayName = "Bit 21", Template = "Label")]
        public bool Bit21
        {
            get { return mBit21; }
            set
            {
                mBit21 = value;
                OnPropertyChanged("Bit21");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit22.
        /// </summary>
        /// <value>
        /// The bit22.
        /// </value>
        [NodeValue(DisplayName = "Bit 22", Template = "Label")]
        public bool Bit22
        {
            get { return mBit22; }
            set
            {
                mBit22 = value;
                OnPropertyChanged("Bit22");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit23.
        /// </summary>
        /// <value>
        /// The bit23.
        /// </value>
        [NodeValue(DisplayName = "Bit 23", Template = "Label")]
        public bool Bit23
        {
            get { return mBit23; }
            set
            {
                mBit23 = value;
                OnPropertyChanged("Bit23");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit24.
        /// </summary>
        /// <value>
        /// The bit24.
        /// </value>
        [NodeValue(DisplayName = "Bit 24", Template = "Label")]
        public bool Bit24
        {
            get { return mBit24; }
            set
            {
                mBit24 = value;
                OnPropertyChanged("Bit24");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit25.
        /// </summary>
        /// <value>
        /// The bit25.
        /// </value>
        [NodeValue(DisplayName = "Bit 25", Template = "Label")]
        public bool Bit25
        {
            get { return mBit25; }
            set
            {
                mBit25 = value;
                OnPropertyChanged("Bit25");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit26.
        /// </summary>
        /// <value>
        /// The bit26.
        /// </value>
        [NodeValue(DisplayName = "Bit 26", Template = "Label")]
        public bool Bit26
        {
            get { return mBit26; }
            set
            {
                mBit26 = value;
                OnPropertyChanged("Bit26");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit27.
        /// </summary>
        /// <value>
        /// The bit27.
        /// </value>
        [NodeValue(DisplayName = "Bit 27", Template = "Label")]
        public bool Bit27
        {
            get { return mBit27; }
            set
            {
                mBit27 = value;
                OnPropertyChanged("Bit27");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit28.
        /// </summary>
        /// <value>
        /// The bit28.
        /// </value>
        [NodeValue(DisplayName = "Bit 28", Template = "Label")]
        public bool Bit28
        {
            get { return mBit28; }
            set
            {
                mBit28 = value;
                OnPropertyChanged("Bit28");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit29.
        /// </summary>
        /// <value>
        /// The bit29.
        /// </value>
        [NodeValue(DisplayName = "Bit 29", Template = "Label")]
        public bool Bit29
        {
            get { return mBit29; }
            set
            {
                mBit29 = value;
                OnPropertyChanged("Bit29");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit30.
        /// </summary>
        /// <value>
        /// The bit30.
        /// </value>
        [NodeValue(DisplayName = "Bit 30", Template = "Label")]
        public bool Bit30
        {
            get { return mBit30; }
            set
            {
                mBit30 = value;
                OnPropertyChanged("Bit30");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        /// <summary>
        /// Gets or sets the bit31.
        /// </summary>
        /// <value>
        /// The bit31.
        /// </value>
        [NodeValue(DisplayName = "Bit 31", Template = "Label")]
        public bool Bit31
        {
            get { return mBit31; }
            set
            {
                // Bit 31 is the top bit. For an int input, setting it makes the written-back value
                // negative, for example, from 0 to -2147483648.
                mBit31 = value;
                OnPropertyChanged("Bit31");

                if (!PropertiesSetterActionEnabled)
                    return;

                SetValueFromBits();
            }
        }

        #endregion Public functions and properties

        #region Start/Stop Task

        /// <inheritdoc/>
        /// <summary>Called when [start].</summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            // The handler is attached only when the reference points at a host, which leaves an
            // unlinked converter idle.
            if (InputValue.ReferencedHost != null)
            {
                InputValue.PropertyChanged += PropertyChanged;

                // Pushes the input's current value into the bits at start. int and uint map
                // directly to 4 bytes. ushort and byte are widened to uint first, so Bytes always
                // has 4 entries. Any other type is ignored.
                switch (InputValue.Value)
                {
                    case uint value:
                        SetBitsFromValue(System.BitConverter.GetBytes(value));
                        break;

                    case int value:
                        SetBitsFromValue(System.BitConverter.GetBytes(value));
                        break;

                    case ushort:
                    case byte:
                        SetBitsFromValue(System.BitConverter.GetBytes(Convert.ToUInt32(InputValue.Value)));
                        break;
                }
            }
        }

        /// <inheritdoc/>
        /// <summary>Called when [stop].</summary>
        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            // Detaches the input handler so changes made after stopping no longer reach the bits.
            InputValue.PropertyChanged -= PropertyChanged;
        }

        #endregion Start/Stop Task

        #region Data Manipulation
        /// <summary>Sets the value from bits.</summary>
        private void SetValueFromBits()
        {
            // Returns when a bit setter runs because SetBitsFromValue is writing bits, so the
            // integer is not rebuilt halfway through.
            if (mSettingBitsFromValue)
                return;

            // get all bits property values
            Type thisType = GetType();
            // Every public bool property, as GetProperties returns it, gets the next bit index
            // starting at 0. The bit array holds 32 positions, filled by that running counter.
            var bitArray = new BitArray(32);
            var bits = 0;
            foreach (PropertyInfo propInfo in thisType.GetProperties())
            {
                if (propInfo.PropertyType == typeof(bool))
                {
                    var bit = (bool)propInfo.GetValue(this, null);
                    bitArray.Set(bits, bit);
                    bits++;
                }
            }

            // Packs the 32 bits into the existing 4-byte Bytes array, index 0 going to the lowest
            // bit of Bytes[0].
            bitArray.CopyTo(Bytes, 0);

            // Raised before InputValue is written, so the input change notification that follows
            // is not turned back into bit writes.
            mSettingValueFromBits = true;

            //Set value to linked variable
            foreach (PropertyInfo propInfo in thisType.GetProperties())
            {
                // check if property is ValueReference type
                if (propInfo.PropertyType == typeof(ValueReference))
                {
                    // Keeps an int input as int, so all bits set gives -1. Any other current type,
                    // ushort and byte included, is written back as uint, so the same bits give
                    // 4294967295.
                    if (InputValue.Value is int)
                        InputValue.Value = System.BitConverter.ToInt32(Bytes, 0);
                    else
                        InputValue.Value = System.BitConverter.ToUInt32(Bytes, 0);

                    // Reassigns the reference to itself through its property, which raises
                    // OnPropertyChanged for it. This happens once for each public property of type
                    // ValueReference.
                    propInfo.SetValue(this, InputValue, null);
                }
            }


            // Children receive the rebuilt bytes while mSettingValueFromBits is still set.
            SetBitConverterValues();

            mSettingValueFromBits = false;
        }

        /// <summary>Sets the bit converter values.</summary>
        private void SetBitConverterValues()
        {
            // Each child is handed the same Bytes array reference rather than a copy.
            foreach (var value in SubValues)
            {
                value.ValueChanged(Bytes);
            }
        }

        /// <summary>Propertys the changed.</summary>
        /// <param name="device">The device.</param>
        /// <param name="property">The property.</param>
        /// <param name="value">The value.</param>
        private void PropertyChanged(string device, string property, object value)
        {
            // Handles later input changes with the same type dispatch as OnStartAsync. Values of
            // other types, including null, leave the bits unchanged.
            switch (value)
            {
                case uint oValue:
                    SetBitsFromValue(System.BitConverter.GetBytes(oValue));

                    break;

                case int oValue:
                    SetBitsFromValue(System.BitConverter.GetBytes(oValue));

                    break;

                case ushort:
                case byte:
                    SetBitsFromValue(System.BitConverter.GetBytes(Convert.ToUInt32(value)));
                    break;
            }
        }

        /// <summary>Sets the bits from value.</summary>
        /// <param name="bytes">The bytes.</param>
        private void SetBitsFromValue(byte[] bytes)
        {
            // Ignores the echo of SetValueFromBits writing InputValue.
            if (mSettingValueFromBits)
                return;

            // Adopts the array from System.BitConverter.GetBytes as the new Bytes. Children then
            // read that array.
            Bytes = bytes;
            BitArray bitArray = new BitArray(Bytes);
            mSettingBitsFromValue = true;

            // BitArray built from 4 bytes has Length 32. Only bits that differ from the host's
            // current Bit{i} value are written, which limits change notifications to real changes.
            for (int i = 0; i < bitArray.Length; i++)
            {
                if ((bool)Host.GetValue($"Bit{i}") != bitArray[i])
                {
                    Host.SetValue($"Bit{i}", bitArray[i]);
                }
            }

            // Children are refreshed after all bits are written, while mSettingBitsFromValue is
            // still true.
            SetBitConverterValues();

            mSettingBitsFromValue = false;
        }

        /// <summary>
        /// Entry point for children to store value into bit positions startBit through stopBit,
        /// both inclusive, of the shared 32-bit word. The word is then written back to InputValue.
        /// </summary>
        internal void SetInputValue(int value, int startBit, int stopBit, EndiannessEnum endianness, bool signed)
        {
            if (mSettingBitsFromValue)
            {
                return;
            }

            // A negative value is refused when unsigned. Children are refreshed from the unchanged
            // Bytes so their displayed values revert.
            if (!signed && value < 0)
            {
                Host.Exception($"Value {value} cannot be stored as unsigned integer.");

                SetBitConverterValues();
                return;
            }

            int bitCount = (stopBit - startBit + 1);
            // Estimates the bits needed as floor(log2(|value|)) + 1, plus one sign bit when
            // signed. For example, 5 needs 3 bits unsigned or 4 signed, so a range of 4..6 (3
            // bits) accepts only unsigned 5.
            int valueBitLength = (int)(Math.Log(Math.Abs(value), 2) + 1) + (signed ? 1 : 0); //+1 for sign bit (1 = negative number, 0 = positive number)
            if (bitCount < valueBitLength)
            {
                string signedUnsignedString = signed ? "Signed" : "Unsigned";
                // Rejection leaves Bytes and InputValue untouched and refreshes children, as in
                // the negative case.
                Host.Exception($"{signedUnsignedString} value {value} requires {valueBitLength} bits (only {bitCount} available in the specified bit range).");

                SetBitConverterValues();
                return;
            }

            // Starts from the current bytes, so every bit outside the target range keeps its
            // value.
            var bits = new BitArray(Bytes);
            int[] array = new int[] { value };
            if (endianness == EndiannessEnum.Little)
            {
                Array.Reverse(array);
            }

            // BitArray over an int puts the value's least significant bit at index 0, in two's
            // complement for negatives. The low bits of the value therefore land at startBit
            // upward.
            var newValue = new BitArray(array);

            int bitNumber = 0;
            // Copies the low (stopBit - startBit + 1) bits of the value. Writing 5 into bits 4..6
            // sets bit 4, clears bit 5 and sets bit 6. Indices outside 0–31 make the BitArray
            // indexer throw.
            for (var i = startBit; i <= stopBit; i++)
            {
                bits[i] = newValue[bitNumber];
                bitNumber++;
            }

            // Builds the new bytes in a separate array first, so Bytes changes only when the input
            // type allows writing back.
            var newBytes = new byte[Bytes.Length];
            bits.CopyTo(newBytes, 0);

            if (InputValue.Value is int)
            {
                Bytes = newBytes;
                // Writes the merged word back as int. Any change notification the reference raises
                // returns through PropertyChanged and SetBitsFromValue, which updates the bit
                // properties and children.
                InputValue.Value = System.BitConverter.ToInt32(Bytes, 0);
            }
            else if (InputValue.Value is uint)
            {
                Bytes = newBytes;
                InputValue.Value = System.BitConverter.ToUInt32(Bytes, 0);
            }
            else
            {
                // Reached when the input is not currently an int or uint, ushort and byte
                // included. Bytes stays as it was and children are refreshed to match it.
                Host.Exception("Unable to set bits, Bit Converter not linked to a property.");
                SetBitConverterValues();
                return;
            }
        }

        #endregion Data Manipulation
    }
}
