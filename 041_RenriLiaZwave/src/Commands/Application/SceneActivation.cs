/*
 * Models the Z-Wave Scene Activation command class, which has a single Set command carrying a
 * scene number. ActivateScene sends that Set. The Value property calls it when the change comes
 * from the UI but never stores the number itself. The stored scene, mValue, changes only when
 * OnStatusReceived takes data[1] from an incoming frame, when UpdateValue receives an int, or when
 * OnInit restores the saved value.
 */
using BOSCommon;
using BOSCommon.Node.Attributes;
using RenriLia.Zwave.Common;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Zwave.Commands.Application
{
    [Serializable]
    [NodeInfo( DisplayName = "Scene Activation", Info = "Scene Activation Command Class.",
        Icon="DeviceScene.svg", PreventDelete = true)]
    public class SceneActivation : CommandClassValueSet
    {
        public override byte CommandClassId
        {
            get { return (byte)CommandClasses.SCENE_ACTIVATION; } // 43
        }

        #region Enums

        /// <summary>
        /// The only command byte used, sent by ActivateScene.
        /// </summary>
        private enum SceneActivationyCmd
        {
            Set = 0x01
        }

        #endregion

        #region NodeValues
        private int mValue;

        [NodeValue( DisplayName = "Value", DefaultValue = false, Description = "" )]
        public int Value
        {
            get { return mValue; }
            // The setter never assigns mValue, even when it sends the command. It raises the
            // change notification in both cases.
            set 
            { 
                //Check the the value has come from UI. Then send command to remote device. Otherwise this occurs during OnInit()
                if(PropertiesSetterActionEnabled == true)
                {
                    ActivateScene( value ); 
                }
                OnPropertyChanged( "Value" ); 
            }
        }
        #endregion

        public SceneActivation() 
        {
        }

        /// <summary>
        /// Deserialisation constructor.
        /// </summary>
        public SceneActivation( SerializationInfo info, StreamingContext ctxt )
            : base( info, ctxt )
        {
        }

        protected override void OnInit()
        {
            base.OnInit();
            // The saved value is cast to int, with the current mValue as the default when nothing
            // is saved.
            mValue = (int)Host.GetSavedValue( "Value", mValue );
        }

        /// <summary>
        /// data[1] is taken as the scene number whatever command byte data[0] holds. A frame too
        /// short to read throws inside the try, the exception is swallowed, and mValue stays
        /// unchanged.
        /// </summary>
        public override void OnStatusReceived( byte[] data )
        {
            try
            {
                byte sceneNumber = data[1];
                mValue = sceneNumber;
                Host.ForcePropertyChange( "Value" );
            }
            catch
            {
            }
        }

        [NodeFunction( DisplayName = "Activate Scene")]
        public void ActivateScene(int value)
        {
            // The cast keeps only the low byte, so 300 is sent as 44.
            byte sceneId = (byte) value;
            SetCommand(SceneActivationyCmd.Set, new byte[] { sceneId });
        }

        /// <summary>
        /// Only an int updates the stored scene; any other type is ignored.
        /// </summary>
        protected override void UpdateValue( object value )
        {
            if (value is int)
            {
                int intValue = (int)value;
                mValue = intValue;
                Host.ForcePropertyChange("Value");
            }
        }
    }
}
