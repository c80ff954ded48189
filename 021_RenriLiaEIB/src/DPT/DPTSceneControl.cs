/*
 * Sends and receives one-byte scene control values: a learn flag in bit 7 and a zero-based scene
 * number in bits 0 to 5, exposed to users as scenes 1 to 64. ActivateScene and LearnScene clamp
 * the requested scene, encode it into ValueObject through GenerateSendData, and send it.
 * DataChanged decodes received bytes back into the Learn and SceneNumber properties. GetSendData
 * passes the already-encoded byte array through unchanged.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;


namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Activation or learning an EIB scene.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "018.000 Scene Control", Icon = "DeviceScene.svg", Info = "Object for exchanging data with values of type DPTSceneControlType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPTSceneControl : EIBDataPoint
    {

        #region properties & fields

        private DPTSceneControlType _valueType;
        private int _sceneNumber;
        private bool _learn;

        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPTSceneControlType ValueType { get => _valueType; set { _valueType = value; OnPropertyChanged(nameof(ValueType)); } }

        /// <summary>
        /// Holds the one-based scene number, from 1 to 64, as decoded or clamped by
        /// CheckSceneNumber.
        /// </summary>
        [NodeValue(DisplayName = "Scene Number Status", Description = "Current object's value.", ReadOnly = true)]
        public int SceneNumber { get => _sceneNumber; set { _sceneNumber = value; OnPropertyChanged(nameof(SceneNumber)); } }

        [NodeValue(DisplayName = "Learn Status", Description = "True if learn, false if activation.")]
        public bool Learn { get => _learn; set { _learn = value; OnPropertyChanged(nameof(Learn)); } }


        #endregion properties & fields

        #region constructors and destructors

        public DPTSceneControl()
        {
        }

        public DPTSceneControl(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        #endregion constructors and destructors


        #region EIBDataPoint implementation

        /// <summary>
        /// Starts with a one-byte zero buffer, so ValueObject already has the frame's shape before
        /// the first send or receive.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            ValueObject = new byte[1];
            ValueType = DPTSceneControlType.SceneControl;
        }

        /// <summary>
        /// Activation clears the learn bit, while LearnScene sets it. Both clamp the scene number
        /// first, so out-of-range input still produces a valid frame.
        /// </summary>
        [NodeFunction(DisplayName = "Activate Scene")]
        public void ActivateScene(int sceneNumber)
        {
            sceneNumber = CheckSceneNumber(sceneNumber);
            GenerateSendData(sceneNumber, false);
            OnDataSend(ValueObject);
        }

        [NodeFunction(DisplayName = "Learn Scene")]
        public void LearnScene(int sceneNumber)
        {
            sceneNumber = CheckSceneNumber(sceneNumber);
            GenerateSendData(sceneNumber, true);
            OnDataSend(ValueObject);
        }

        #endregion EIBDataPoint implementation


        public override byte[] GetSendData(object value)
        {
            return (byte[])value;
        }

        public override object GetReceivedValue(byte[] data)
        {
            return data;
        }

        /// <summary>
        /// BitArray numbers the bits of each byte from the least significant upward, so index 7 is
        /// the top bit of the first byte, the learn flag.
        /// </summary>
        public override void DataChanged(object newValue)
        {
            byte[] bytes = (byte[])newValue;
            BitArray buffer = new BitArray(bytes);

            bool newLearn = buffer[7];

            // The wire carries scene minus one. Example: 0x89 decodes to learn = true and scene
            // (0x09) + 1 = 10.
            int newSceneNumber = CheckSceneNumber((bytes[0] & 0x3F) + 1);

            Learn = newLearn;
            SceneNumber = newSceneNumber;
        }

        /// <summary>
        /// Clamps to the range 1 to 64: 0 or less becomes 1, and anything above 64 becomes 64.
        /// </summary>
        private int CheckSceneNumber(int sceneNumber)
        {
            if (sceneNumber <= 0)
                sceneNumber = 1;
            if (sceneNumber > 64)
                sceneNumber = 64;
            return sceneNumber;
        }

        /// <summary>
        /// Bits 0 to 5 take scene number minus one, bit 6 is forced to 0 and bit 7 holds the learn
        /// flag. Example: learning scene 10 encodes 9 (binary 001001) with bit 7 set, giving 0x89.
        /// </summary>
        private void GenerateSendData(int sceneNumber, bool learn)
        {

            BitArray intBuffer, data;

            intBuffer = new BitArray(new int[] { sceneNumber - 1 });

            data = new BitArray(8);

            data[7] = learn;
            data[6] = false;

            for (int i = 5; i >= 0; i--)
                data[i] = intBuffer[i];

            byte[] dataBuffer = new byte[1];

            // CopyTo packs index 0 into the least significant bit, matching the order used when
            // decoding.
            data.CopyTo(dataBuffer, 0);

            ValueObject = dataBuffer;
        }

        /// <summary>
        /// Type numbers that are not defined in DPTSceneControlType are ignored.
        /// </summary>
        public override void SetValueType(int typeNumber)
        {
            if (Enum.IsDefined(typeof(DPTSceneControlType), typeNumber))
            {
                ValueType = (DPTSceneControlType)typeNumber;
            }
        }
    }
}
