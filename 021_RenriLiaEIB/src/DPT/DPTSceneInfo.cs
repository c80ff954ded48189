/*
 * Converts one byte into a scene number from 0 to 63 in bits 0 to 5 and an inactive flag in bit 6,
 * and back again. DataChanged decodes received bytes through the property setters, which raise
 * change notifications. GetSendData clamps SceneNumber into the encodable range and packs it with
 * the flag. Unlike the scene control data point, the number is used as it stands, with no offset
 * of one.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;


namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Information about scene numbers and their activation state.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "026.000 Scene Info", Icon = "DeviceScene.svg", Info = "Object for exchanging data with values of type DPTSceneInfoType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPTSceneInfo : EIBDataPoint
    {

        #region properties & fields

        private DPTSceneInfoType _valueType;
        private bool _sceneInactive;
        private int _sceneNumber;

        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPTSceneInfoType ValueType { get => _valueType; set { _valueType = value; OnPropertyChanged(nameof(ValueType)); } }

        [NodeValue(DisplayName = "Scene Inactive", Description = "0 = scene is active, 1 = scene is inactive")]
        public bool SceneInactive { get => _sceneInactive; set { _sceneInactive = value; OnPropertyChanged(nameof(SceneInactive)); } }

        [NodeValue(DisplayName = "Scene Number", Description = "Number of scene.")]
        public int SceneNumber { get => _sceneNumber; set { _sceneNumber = value; OnPropertyChanged(nameof(SceneNumber)); } }


        #endregion properties & fields



        #region constructors and destructors

        public DPTSceneInfo()
        {
        }

        public DPTSceneInfo(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        #endregion constructors and destructors


        #region EIBDataPoint implementation

        protected override void OnCreate()
        {
            base.OnCreate();

            ValueType = DPTSceneInfoType.SceneInfo;
        }

        public override object GetReceivedValue(byte[] data)
        {
            return data;
        }

        /// <summary>
        /// The incoming value is cast to a byte array, and only its first byte is read. Example:
        /// 0x45 gives SceneInactive = true and SceneNumber = 5.
        /// </summary>
        public override void DataChanged(object newValue)
        {
            byte[] bytes = (byte[])newValue;

            var newSceneInactive = (bytes[0] & 0x40) > 0;
            var newSceneNumber = bytes[0] & 0x3F;

            SceneInactive = newSceneInactive;
            SceneNumber = newSceneNumber;
        }

        /// <summary>
        /// Out-of-range numbers are written back to the SceneNumber property, so the clamped value,
        /// such as 63 for 100, also appears to the user.
        /// </summary>
        public override byte[] GetSendData(object value)
        {
            byte[] data = new byte[1];

            if (SceneNumber < 0)
                SceneNumber = 0;
            if (SceneNumber > 63)
                SceneNumber = 63;

            data[0] = (byte)SceneNumber;

            // After clamping, the number fits in six bits, so adding 0x40 sets bit 6 without
            // carrying into other bits.
            if (SceneInactive)
                data[0] += 0x40;

            return data;
        }

        /// <summary>
        /// Type numbers that are not defined in DPTSceneInfoType are ignored.
        /// </summary>
        public override void SetValueType(int typeNumber)
        {
            if (Enum.IsDefined(typeof(DPTSceneInfoType), typeNumber))
            {
                ValueType = (DPTSceneInfoType)typeNumber;
            }
        }

        #endregion EIBDataPoint implementation
    }
}
