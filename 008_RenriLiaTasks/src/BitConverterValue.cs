using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System;
using System.Collections;
using System.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Tasks
{
    /// <summary>
    /// Task to select individual bits based on input index.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Bit Decoder Value", Description = "Converts integer value to bits.", Icon = "BitConverter.svg",
        Info = "Converts integer number to bits.", Parents = "RenriLia.Tasks.BitConverter, RenriLia.Tasks",
        Catergory = "Subtasks")]

    public class BitConverterValue : NodeBase
    {
        /// <summary>
        /// Parent node found in OnInit; bit edits in Value are written back through it.
        /// </summary>
        BitConverter mBitDecoder;
        int mValue;

        public BitConverterValue()
        {
            Endianness = BOSCommon.Common.EndiannessEnum.EndiannessHigh;
            Signed = false;            
        }
        /// <summary>
        /// Basic constructor for de-serialization.
        /// </summary>
        /// <param name="info">De-serialization properties.</param>
        /// <param name="ctxt">De-serialization context.</param>
        public BitConverterValue(SerializationInfo info, StreamingContext ctxt)
          : base(info, ctxt)
        {
        }

        [NodeSetting(DisplayName = "Start Bit")]
        public int StartBit
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        [NodeSetting(DisplayName = "Stop Bit")]
        public int StopBit
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        [NodeSetting(DisplayName = "Endianness", Description = "Order of bytes within a word.")]
        public BOSCommon.Common.EndiannessEnum Endianness
        {
            get { return Get<BOSCommon.Common.EndiannessEnum>(); }
            set { Set(value); }
        }

        [NodeSetting(DisplayName = "Signed", Description = "Whether the integer is signed using two's complement or unsigned.")]
        public bool Signed
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }


        [NodeValue(DisplayName = "Value")]
        public int Value
        {
            get { return mValue; }
            set
            {
                // Outside the property-setter action, the value is only stored and reported. Only
                // when the action is enabled and the value really changed is it written back to
                // the parent's bytes.
                if (!PropertiesSetterActionEnabled)
                {
                    mValue = value;
                    OnPropertyChanged("Value");
                }
                else if (mValue != value)
                {
                    mValue = value;
                    OnPropertyChanged("Value");

                    mBitDecoder.SetInputValue(mValue, StartBit, StopBit, Endianness, Signed);
                }
            }
        }

        /// <summary>
        /// Called after task's creation and after all connections have been established. Do not call base function if you override it.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            mBitDecoder = (BitConverter)Host.GetParentObject(typeof(BitConverter));

            ValueChanged(mBitDecoder.Bytes);

        }
        public void ValueChanged(byte[] bytes)
        {
            // BitArray orders bits least significant first within each byte, so bit 0 is the low
            // bit of bytes[0].
            BitArray bitArray = new(bytes);

            // Both bounds are inclusive, so StartBit 4 and StopBit 7 give a 4-bit field. StopBit
            // below StartBit gives a negative length.
            BitArray reduceBitArray = new(StopBit - StartBit + 1);

            int reduce = 0;
            for (int i = StartBit; i <= StopBit; i++)
            {
                reduceBitArray[reduce] = bitArray[i];
                reduce++;
            }

            // EndiannessLow reverses the extracted field, so its last bit becomes bit 0.
            if (Endianness == BOSCommon.Common.EndiannessEnum.EndiannessLow)
            {
                reduceBitArray = new BitArray(reduceBitArray.Cast<bool>().Reverse().ToArray());
            }
            int[] array;
            // With Signed set, the field's most significant bit is the sign of its two's complement
            // value, so bits 0,1,1,1 (least significant first) read as 14 - 16 = -2.
            if (Signed && reduceBitArray[reduceBitArray.Length - 1] == true)
            {
                array = new int[1];
                // CopyTo into one int only works while the field is 32 bits or fewer.
                reduceBitArray.CopyTo(array, 0);
                Value = (int)(array[0] - (1L << reduceBitArray.Length));
            }
            else
            {
                array = new int[1];
                reduceBitArray.CopyTo(array, 0);
                Value = array[0];
            }
            // Forces a change notification even when Value did not change, so the host always sees
            // a fresh read.
            Host.ForcePropertyChange(nameof(Value));
        }
    }
}
