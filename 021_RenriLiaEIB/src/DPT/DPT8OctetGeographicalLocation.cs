using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;
using System;
using System.Linq;
using System.Text;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// This is xResource data point geographical location. It is composed of two sub parts longitude and latitude.
    /// </summary>
    [Serializable]
    [NodeInfo(Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;",
        DisplayName = "255.001 Geographical Location",
        Info = "Object for exchanging data with values of type DPT8OctetGeographicalLocation.",
        Icon = "DeviceDouble.svg")]
    public sealed class DPT8OctetGeographicalLocation : EIBDataPoint
    {
        private float _longitude;
        private float _latitude;

        public DPT8OctetGeographicalLocation() : base() { }

        public DPT8OctetGeographicalLocation(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

        protected override void OnCreate()
        {
            base.OnCreate();

            // Eight zero bytes match the length that DataChanged expects.
            ValueObject = new byte[8];
        }

        /// <summary>
        /// Gets or sets the longitude value.
        /// </summary>
        [NodeValue(DisplayName = "Longitude", Description = "Longitude information.", Template = "Angle [°]")]
        public float Longitude { get => _longitude; set => SetFieldAndSend(ref _longitude, value); }

        /// <summary>
        /// Gets or sets the latitude value.
        /// </summary>
        [NodeValue(DisplayName = "Latitude", Description = "Latitude information.", Template = "Angle [°]")]
        public float Latitude { get => _latitude; set => SetFieldAndSend(ref _latitude, value); }

        private static byte[] ReverseByteArray(byte[] array)
        {
            var reversedArray = new byte[array.Length];

            // Only swaps index pairs while right is greater than left, so for an odd length the
            // middle slot of the new array stays 0. For the 4-byte arrays used here every slot is
            // swapped.
            for (int left = 0, right = array.Length - 1; right > left; right--, left++)
            {
                var temp = array[right];
                reversedArray[right] = array[left];
                reversedArray[left] = temp;
            }

            return reversedArray;
        }

        /// <summary>
        /// Converts the received data from the message into a specific 8 byte value.
        /// </summary>
        /// <param name="data">The received data from the messages.</param>
        /// <returns>The received value for this object.</returns>
        public override object GetReceivedValue(byte[] data)
        {
            return data;
        }

        /// <summary>
        /// Processes the changed data based on the provided new value.
        /// </summary>
        /// <param name="newValue">The new value to be processed.</param>
        public override void DataChanged(object newValue)
        {
            // Anything that is not a byte array of at least 8 bytes is ignored, so both
            // coordinates keep their previous values.
            if (newValue is not byte[] data || data.Length < 8)
                return;

            var longitudeBytes = new byte[4];
            var latitudeBytes = new byte[4];

            // Longitude is taken from bytes 0 to 3 and latitude from bytes 4 to 7; GetSendData
            // writes them in the same order.
            Array.Copy(data, 0, longitudeBytes, 0, 4);
            Array.Copy(data, 4, latitudeBytes, 0, 4);

            // KNX uses big-endian, so reverse if needed
            if (BitConverter.IsLittleEndian)
            {
                longitudeBytes = ReverseByteArray(longitudeBytes);
                latitudeBytes = ReverseByteArray(latitudeBytes);
            }

            // The backing fields are written directly so that no send is triggered while a
            // received value is being applied.
            _longitude = BitConverter.ToSingle(longitudeBytes, 0);
            _latitude = BitConverter.ToSingle(latitudeBytes, 0);

            ValueObject = data;
            // The UI is notified explicitly because the fields were set without going through the
            // property setters.
            Host.ForcePropertyChange("Longitude");
            Host.ForcePropertyChange("Latitude");
        }

        /// <summary>
        /// Retrieves the send data based on the provided value.
        /// </summary>
        /// <param name="value">The value to be processed.</param>
        /// <returns>The send data.</returns>
        public override byte[] GetSendData(object value)
        {
            // The value argument is not used; the frame is always built from the current field
            // values.
            var longitudeBytes = BitConverter.GetBytes(_longitude);
            var latitudeBytes = BitConverter.GetBytes(_latitude);

            // Convert to big-endian if needed
            if (BitConverter.IsLittleEndian)
            {
                longitudeBytes = ReverseByteArray(longitudeBytes);
                latitudeBytes = ReverseByteArray(latitudeBytes);
            }

            var sendData = new byte[8];
            Array.Copy(longitudeBytes, 0, sendData, 0, 4);
            Array.Copy(latitudeBytes, 0, sendData, 4, 4);

            return sendData;
        }

        /// <summary>
        /// The field is assigned before the send, so GetSendData already encodes the new value. The
        /// new value is stored locally even before any echo comes back.
        /// </summary>
        private void SetFieldAndSend<T>(ref T field, T value)
        {
            if (!PropertiesSetterActionEnabled)
            {
                field = value;
            }
            else
            {
                field = value;
                OnDataSend(GetSendData(ValueObject));
            }
        }

        /// <summary>
        /// Sets the value type of the object.
        /// </summary>
        /// <param name="typeNumber">The type number.</param>
        public override void SetValueType(int typeNumber) { }
    }
}
