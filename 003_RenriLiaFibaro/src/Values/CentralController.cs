/*
 * Tracks the last key event reported for a central controller's key. UpdateValue reads the event
 * text and maps it to CentralControllerEnum by substring tests, and leaves ButtonClicked as it was
 * when nothing matches. keyId is a separate read-only setting holding the key number.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Fibaro.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Fibaro.Values
{
    [NodeInfo(
        DisplayName = "Central Controller",
        Icon = "Keyboard.svg",
        Info = "Central Controller",
        PreventDelete = true
    )]
    [Serializable]
    public class CentralController : ValueClass
    {
        /// <summary>
        /// Backing field for keyId, starting at 0.
        /// </summary>
        int keyIdInt = 0;

        public CentralController()
        {
        }

        public CentralController(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>
        /// Event keyId.
        /// </summary>
        [NodeSetting(DisplayName = "Key Id", ReadOnly = true)]
        public int keyId
        {
            get => keyIdInt;
            set
            {
                keyIdInt = value;
                OnPropertyChanged(nameof(keyId));
            }
        }

        CentralControllerEnum buttonClicked;
        /// <summary>
        /// Event value.
        /// </summary>
        [NodeValue(DisplayName = "Button Clicked", Description = "Event type", ReadOnly = true)]
        public CentralControllerEnum ButtonClicked
        {
            get => buttonClicked;
            set
            {
                buttonClicked = value;
                OnPropertyChanged(nameof(ButtonClicked));
            }
        }

        /// <summary>
        /// The numbered forms are tested before the plain "Pressed" form because "Pressed2" also
        /// contains "Pressed". "KeyPressed3" reaches Pressed3, while "KeyPressed" or "Pressed1"
        /// reaches Pressed. Matching is case-sensitive, and null is ignored.
        /// </summary>
        public override void UpdateValue(string value)
        {
            if (value == null)
                return;
            else if(value.Contains("Pressed2") || value.Contains("2Pressed"))
            {
                ButtonClicked = CentralControllerEnum.Pressed2;
            } 
            else if (value.Contains("Pressed3") || value.Contains("3Pressed"))
            {
                ButtonClicked = CentralControllerEnum.Pressed3;
            }
            else if (value.Contains("Pressed4") || value.Contains("4Pressed"))
            {
                ButtonClicked = CentralControllerEnum.Pressed4;
            }
            else if (value.Contains("Pressed5") || value.Contains("5Pressed"))
            {
                ButtonClicked = CentralControllerEnum.Pressed5;
            }
            else if (value.Contains("Pressed") )
            {
                ButtonClicked = CentralControllerEnum.Pressed;
            }
            else if (value.Contains("HeldDown"))
            {
                // HeldDown and Released are checked after every Pressed form, so text that
                // contains both "Pressed" and "Released" maps to a Pressed value.
                ButtonClicked = CentralControllerEnum.HeldDown;
            }
            else if (value.Contains("Released"))
            {
                ButtonClicked = CentralControllerEnum.Released;
            }
        }
        /// <summary>
        /// Declaration order sets the numbers behind the names, from HeldDown = 0 to Pressed5 = 6;
        /// reordering the members changes them.
        /// </summary>
        public enum CentralControllerEnum
        {
            /// <summary>
            /// Event value - HeldDown.
            /// </summary>
            HeldDown,

            /// <summary>
            /// Event value - Released.
            /// </summary>
            Released,

            /// <summary>
            /// Event value - Pressed.
            /// </summary>
            Pressed,

            /// <summary>
            /// Event value - Pressed2.
            /// </summary>
            Pressed2,

            /// <summary>
            /// Event value - Pressed3.
            /// </summary>
            Pressed3,

            /// <summary>
            /// Event value - Pressed4.
            /// </summary>
            Pressed4,

            /// <summary>
            /// Event value - Pressed5.
            /// </summary>
            Pressed5
        }
    }
}
