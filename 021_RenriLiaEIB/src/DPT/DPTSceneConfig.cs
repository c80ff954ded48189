/*
 * Interprets one byte in one of two layouts, chosen by ValueType. In the SceneConfig layout the
 * byte holds a scene number, an activation flag and a storage flag. In the DaliDiagnostics layout
 * it holds a device address, a lamp-failure flag and a ballast-failure flag. Both layouts keep the
 * number in bits 0 to 5, the first flag in bit 6 and the second flag in bit 7. DataChanged and
 * GetSendData switch on ValueType, so only the fields of the current layout are read or written.
 * Setting any value property stores it and, when setter actions are enabled, sends a frame encoded
 * from the current ValueType.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;


namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Scene number and the associated configuration.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "238.000 Scene Config", Icon = "DeviceScene.svg", Info = "Object for exchanging data with values of type DPTSceneConfigType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPTSceneConfig : EIBDataPoint
    {

        #region properties & fields

        /// <summary>
        /// The SceneConfig fields and the DaliDiagnostics fields are kept separately, so switching
        /// ValueType does not overwrite the other layout's values.
        /// </summary>
        private byte _sceneNumber;
        private bool _sceneActivation;
        private bool _storageFunction;
        private byte _deviceAddress;
        private bool _lampFailure;
        private bool _ballastFailure;
        private DPTSceneConfigType _valueType;


        #endregion properties & fields



        #region constructors and destructors

        public DPTSceneConfig()
        {
        }

        public DPTSceneConfig(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        #endregion constructors and destructors


        #region EIBDataPoint implementation

        /// <summary>
        /// New instances default to the SceneConfig layout.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            ValueType = DPTSceneConfigType.SceneConfig;
        }

        /// <summary>
        /// The setter raises a property change but sends nothing. Changing the type only affects
        /// how the next received or sent byte is interpreted.
        /// </summary>
        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPTSceneConfigType ValueType { get => _valueType; set { _valueType = value; OnPropertyChanged(nameof(ValueType)); } }

        /// <summary>
        /// The attribute filters this property on ValueType being SceneConfig. Values above 63 are
        /// accepted here but clamped when the frame is encoded.
        /// </summary>
        [NodeValue(DisplayName = "Scene Number", Description = "This shall be the number of the scene for which the DPT-value contains the configuration information.", FilterPropertyName = nameof(ValueType), FilterPropertyValue = DPTSceneConfigType.SceneConfig)]
        public byte SceneNumber
        {
            get => _sceneNumber;
            set => SetFieldAndSend(ref _sceneNumber, value);
        }
        
        [NodeValue(DisplayName = "Scene Activation", Description = "The field Scene Activation shall indicate whether the scene with scene number SN is active or not.", FilterPropertyName = nameof(ValueType), FilterPropertyValue = DPTSceneConfigType.SceneConfig)]
        public bool SceneActivation
        {
            get => _sceneActivation;
            set => SetFieldAndSend(ref _sceneActivation, value);
        }

        [NodeValue(DisplayName = "Storage function", Description = "The field Storage function shall indicate whether the set value(s) for the scene number SN can be modified at runtime.", FilterPropertyName = nameof(ValueType), FilterPropertyValue = DPTSceneConfigType.SceneConfig)]
        public bool StorageFunction
        {
            get => _storageFunction;
            set => SetFieldAndSend(ref _storageFunction, value);
        }

        /// <summary>
        /// This belongs to the DaliDiagnostics layout and shares bits 0 to 5 with SceneNumber in
        /// the encoded byte.
        /// </summary>
        [NodeValue(DisplayName = "Device Address", Description = "This shall contain the Device Address of the DALI device for which the diagnostic information is given.", FilterPropertyName = nameof(ValueType), FilterPropertyValue = DPTSceneConfigType.DaliDiagnostics)]
        public byte DeviceAddress
        {
            get => _deviceAddress;
            set => SetFieldAndSend(ref _deviceAddress, value);
        }

        [NodeValue(DisplayName = "Lamp Failure", Description = "This shall signal whether or not there is a failure of the connected lamp.", FilterPropertyName = nameof(ValueType), FilterPropertyValue = DPTSceneConfigType.DaliDiagnostics)]
        public bool LampFailure
        {
            get => _lampFailure;
            set => SetFieldAndSend(ref _lampFailure, value);
        }

        [NodeValue(DisplayName = "Ballast Failure", Description = "This shall signal whether or not there is an internal device failure in the DALI control gear.", FilterPropertyName = nameof(ValueType), FilterPropertyValue = DPTSceneConfigType.DaliDiagnostics)]
        public bool BallastFailure
        {
            get => _ballastFailure;
            set => SetFieldAndSend(ref _ballastFailure, value);
        }

        #endregion EIBDataPoint implementation



        #region public methods

        /// <summary>
        /// The raw data is returned unchanged; DataChanged decodes it according to ValueType.
        /// </summary>
        public override object GetReceivedValue(byte[] data)
        {
            return data;
        }

        /// <summary>
        /// Input that is not a byte array, or that is empty, is ignored. Only the first byte is
        /// used.
        /// </summary>
        public override void DataChanged(object newValue)
        {
            var dataBytes = newValue as byte[];
            if (dataBytes == null || dataBytes.Length < 1)
                return;

            // The 6-bit number and both flag bits are extracted once and then assigned according
            // to the active layout. Example: 0xC5 gives number 5 with both flags true.
            var dataByte = (byte)(dataBytes[0] & 0x3F);

            var bit6 = (dataBytes[0] & 0x40) > 0;
            var bit7 = (dataBytes[0] & 0x80) > 0;

            // Fields are set directly, which avoids the send in SetFieldAndSend, and only the
            // current layout's properties are forced to report a change.
            switch (ValueType)
            {
                case DPTSceneConfigType.SceneConfig:

                    _sceneNumber = dataByte;
                    _sceneActivation = bit6;
                    _storageFunction = bit7;

                    Host.ForcePropertyChange(nameof(SceneNumber));
                    Host.ForcePropertyChange(nameof(SceneActivation));
                    Host.ForcePropertyChange(nameof(StorageFunction));

                    break;

                case DPTSceneConfigType.DaliDiagnostics:

                    _deviceAddress = dataByte;
                    _lampFailure = bit6;
                    _ballastFailure = bit7;

                    Host.ForcePropertyChange(nameof(DeviceAddress));
                    Host.ForcePropertyChange(nameof(LampFailure));
                    Host.ForcePropertyChange(nameof(BallastFailure));

                    break;
            }
        }


        /// <summary>
        /// The argument is ignored; the single byte is built from the fields of the current layout.
        /// </summary>
        public override byte[] GetSendData(object value)
        {
            var dataBytes = new byte[1];

            switch (ValueType)
            {
                case DPTSceneConfigType.SceneConfig:

                    // Clamping to 0x3F keeps the number out of bits 6 and 7, so adding 0x40 and
                    // 0x80 acts like setting bits. Example: scene 5, active, with storage gives 5
                    // + 0x40 + 0x80 = 0xC5, and scene 70 is sent as 63.
                    dataBytes[0] = Math.Min(_sceneNumber, (byte)0x3F);

                    if (_sceneActivation)
                        dataBytes[0] += 0x40;

                    if (_storageFunction)
                        dataBytes[0] += 0x80;

                    break;

                case DPTSceneConfigType.DaliDiagnostics:

                    dataBytes[0] = Math.Min(_deviceAddress, (byte)0x3F);

                    if (_lampFailure)
                        dataBytes[0] += 0x40;

                    if (_ballastFailure)
                        dataBytes[0] += 0x80;

                    break;
            }

            return dataBytes;
        }

        /// <summary>
        /// The field is stored before sending, since GetSendData encodes from the fields. Nothing
        /// is sent while PropertiesSetterActionEnabled is false.
        /// </summary>
        private void SetFieldAndSend<T>(ref T field, T value)
        {
            if (!PropertiesSetterActionEnabled)
            {
                field = value;
                return;
            }

            field = value;
            OnDataSend(GetSendData(ValueObject));
        }

        #endregion public methods

        /// <summary>
        /// Numbers that are not defined in DPTSceneConfigType are ignored, so the current layout is
        /// kept.
        /// </summary>
        public override void SetValueType(int typeNumber)
        {
            if (Enum.IsDefined(typeof(DPTSceneConfigType), typeNumber))
            {
                ValueType = (DPTSceneConfigType)typeNumber;
            }
        }
    }
}
