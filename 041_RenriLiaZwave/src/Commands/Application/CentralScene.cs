/*
 * Records the latest central scene event from a device: which scene fired and how its key was
 * used. Configuration sends SupportedGet and stores the scene count from the reply before marking
 * the class configured. After that, Notification frames arriving through OnStatusReceived update
 * the scene number and key attribute.
 */
using System;
using System.Runtime.Serialization;
using RenriLia.Zwave.Common;
using BOSCommon.Node.Attributes;

namespace RenriLia.Zwave.Commands.Application
{
    /// <summary>
    /// Central Scene command class.
    /// </summary>
    [Serializable]
    [NodeInfo(
        DisplayName = "Central Scene",
        Icon = "DeviceScene.svg",
        Info = "Scene Command Class.",
        PreventDelete = true)]
    public class CentralScene : CommandClassValue
    {
        /// <summary>
        /// The members are numbered to match the three-bit key attribute field that OnNotification
        /// extracts.
        /// </summary>
        public enum KeyAttributes
        {
            KeyPressed1Time = 0x00,
            KeyReleased = 0x01,
            KeyHeldDown = 0x02,
            KeyPressed2Times = 0x03,
            KeyPressed3Times = 0x04,
            KeyPressed4Times = 0x05,
            KeyPressed5Times = 0x06,
        }

        private int mSceneCount;
        private int mSceneNumber;
        private KeyAttributes mKeyAttribute;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public CentralScene()
        {
        }

        /// <summary>
        /// Serialization constructor.
        /// </summary>
        public CentralScene(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>
        /// Gets the command class id.
        /// </summary>
        public override byte CommandClassId
        {
            get { return (byte)CmdClsType.CentralScene; }
        }

        [NodeSetting(DisplayName = "Scene Count", ReadOnly = true)]
        public int SceneCount
        {
            get { return mSceneCount; }
            set
            {
                mSceneCount = value;
                OnPropertyChanged("SceneCount");
            }
        }

        [NodeValue(DisplayName = "Scene Number", ReadOnly = true, Template = "Label")]
        public int SceneNumber
        {
            get { return mSceneNumber; }
            set
            {
                mSceneNumber = value;
                OnPropertyChanged("SceneNumber");
            }
        }

        [NodeValue(DisplayName = "Key Pressed", ReadOnly = true)]
        public KeyAttributes KeyAttribute
        {
            get { return mKeyAttribute; }
            set
            {
                mKeyAttribute = value;
                OnPropertyChanged("KeyAttribute");
            }
        }

        /// <summary>
        /// Called by the system as the node is initialized.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            // Only the scene number and key attribute are restored; SceneCount is filled again by
            // the supported report during configuration.
            SceneNumber = (int)Host.GetSavedValue("SceneNumber", SceneNumber);
            KeyAttribute = (KeyAttributes)Host.GetSavedValue("KeyAttribute", KeyAttribute);
        }

        /// <summary>
        /// Called by the node to configure the command class.
        /// </summary>
        public override void ConfigureCommandClass()
        {
            // OnSupportedGet runs on the SupportedReport reply.
            GetCommand(CentralSceneCmd.SupportedGet, CentralSceneCmd.SupportedReport, OnSupportedGet);
        }

        /// <summary>
        /// Called from the network.
        /// </summary>
        public override void OnStatusReceived(byte[] data)
        {
            // 3 is the Notification command code; other frames, including a SupportedReport with
            // code 2, are ignored here.
            if (3 == data[0])
            {
                OnNotification(data);
            }
        }

        /// <summary>
        /// Called with Notification data.
        /// </summary>
        private void OnNotification(byte[] data)
        {
            // Only the low three bits hold the attribute: a byte 0x83 masks to 3, which is
            // KeyPressed2Times, and a masked 7 has no named member but is still stored.
            KeyAttribute = (KeyAttributes) (data[2] & 0x7);
            // data[1] is not read; the scene number is the fourth byte.
            SceneNumber = data[3];
        }

        /// <summary>
        /// Called by Supported Get.
        /// </summary>
        private bool OnSupportedGet(byte[] data)
        {
            // The reply's second byte is the number of scenes the device supports.
            SceneCount = data[1];

            // Configuration is complete as soon as the count arrives; no value is requested.
            SetConfigured();
            return true;
        }

        /// <summary>
        /// Notification matches the literal 3 tested in OnStatusReceived.
        /// </summary>
        private enum CentralSceneCmd
        {
            SupportedGet = 0x01,
            SupportedReport = 0x02,
            Notification = 0x03,
        }
    }
}
