/*
 * Exposes a door lock's locked state as a true/false value that the hub reports and the user can
 * set. With setter actions on and a real device, assigning Locked sends a secure or unsecure
 * action instead of storing the value. Demo mode stores and announces the value directly.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Fibaro.Common;
using RenriLia.Fibaro.Helpers;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Fibaro.Values
{
    [NodeInfo(
        DisplayName = "Door Lock",
        Icon = "LockFibaro.svg",
        Info = "Door Lock",
        PreventDelete = true
    )]
    [Serializable]
    public class DoorLock : ValueClass
    {
        public DoorLock()
        {
        }

        public DoorLock(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        private bool mLocked = false;
        /// <summary>
        /// Value.
        /// </summary>
        [NodeValue(DisplayName = "Locked", Description = "", Template = "Enabled")]
        public bool Locked
        {
            get => mLocked;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mLocked = value;
                    OnPropertyChanged(nameof(Locked));
                }
                else
                {
                    if (!HardwareInterface.DemoMode)
                    {
                        // True maps to "secure" and false to "unsecure". The action name goes into
                        // the path, and also into the body together with Id.
                        var command = value ? "secure" : "unsecure";

                        JObject bodyJson = JObjectParser.ParseJObject(
            new object[] {
                        Id,command
            });

                        // Blocks until the write finishes. mLocked keeps its old state until the
                        // hub's report arrives through UpdateValue.
                        HardwareInterface.WriteAsync($"/devices/{Id}/action/{command}", bodyJson).GetAwaiter().GetResult();
                    }
                    else
                    {
                        mLocked = value;
                        OnPropertyChanged(nameof(Locked));
                        Host.ForcePropertyChange(nameof(Locked));
                    }
                }
            }
        }

        public override void UpdateValue(JToken value)
        {
            // Writes the field directly so a hub report does not send a lock command back. Only
            // the text "true", in any letter case, reads as locked.
            mLocked = string.Equals(value.ToString(), "true", StringComparison.OrdinalIgnoreCase);
            Host.ForcePropertyChange(nameof(Locked));
        }
    }
}
