/*
 * Node types for individual BACnet objects, each caching one present value in a private field that
 * OnInit restores from the host's saved value. The input kinds and Calendar store and notify on
 * every set. The writable kinds route their setter through PropertiesSetterActionEnabled: when it
 * is false the value is stored and a change is raised; when it is true the value is converted with
 * GetBACnetValue and written to the device as PROP_PRESENT_VALUE, leaving the field unchanged.
 * Values coming in through SetPresentValue are written straight into the field, with a host-forced
 * property change for the writable kinds, so no device write is triggered. Folder is an empty
 * container node that groups these objects under a device or another folder.
 */
using BOSCommon.Node.Attributes;
using RenriLia.BACnet.Common;
using System;
using System.IO.BACnet;
using System.Runtime.Serialization;

namespace RenriLia.BACnet.Values
{
    /// <summary>
    /// Analog Input object class.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Analog Input", Icon = "AnalogInput.svg", Parents = "RenriLia.BACnet.Values.Folder, RenriLia.BACnet")]
    public class AnalogInput : BACnetObjectBaseValue
    {
        #region Private members

        /// <summary>
        /// Cached present value, restored in OnInit and replaced by SetPresentValue.
        /// </summary>
        private double mValue;

        #endregion

        public AnalogInput() { }

        public AnalogInput(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Marked read-only for the node editor. The setter always stores the value and notifies.
        /// </summary>
        [NodeValue(DisplayName = "Value", Description = "Readonly.", ReadOnly = true)]
        public double Value
        {
            get { return mValue; }
            set
            {
                mValue = value;
                OnPropertyChanged("Value");
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Skips the restore when the node has no host. The field then keeps its default of 0.
            if (Host == null)
                return;

            // The current value is the fallback. The stored object is unboxed, so it has to be a
            // boxed double or the cast throws.
            Value = (double)Host.GetSavedValue("Value", Value);
        }

        public override void SetPresentValue(object newValue)
        {
            Value = Convert.ToDouble(newValue);
        }
    }

    /// <summary>
    /// Analog Output object class.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Analog Output", Icon = "AnalogOutput.svg", Parents = "RenriLia.BACnet.Values.Folder, RenriLia.BACnet")]
    public class AnalogOutput : BACnetObjectBaseValue
    {
        #region Private members

        private double mValue;

        #endregion

        public AnalogOutput() { }

        public AnalogOutput(SerializationInfo info, StreamingContext context) : base(info, context) { }

        [NodeValue(DisplayName = "Value", Description = "Writable.")]
        public double Value
        {
            get { return mValue; }
            set
            {
                // When the flag is off, the value is only cached and notified, as during loading.
                if (!PropertiesSetterActionEnabled)
                {
                    mValue = value;
                    OnPropertyChanged("Value");
                }
                else
                {
                    // The field is not changed on this path. It is updated only by the other
                    // branch or by SetPresentValue.
                    BacnetValue bacnetValue = GetBACnetValue(value);
                    // Sends the converted value as a present-value write for this object through
                    // BacnetDevice.
                    BacnetDevice.WriteProperty(this, BacnetPropertyIds.PROP_PRESENT_VALUE, bacnetValue);
                }
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Restores the field directly, so no change notification and no device write happen
            // during init.
            mValue = (double)Host.GetSavedValue("Value", mValue);
        }

        public override void SetPresentValue(object newValue)
        {
            // Writes the field and not the property, so an incoming value is never sent back to
            // the device even when the setter flag is on.
            mValue = Convert.ToDouble(newValue);
            // The host raises the change in place of OnPropertyChanged, and the step is skipped
            // when there is no host.
            Host?.ForcePropertyChange("Value");
        }
    }

    /// <summary>
    /// Analog Value object class.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Analog Value", Icon = "AnalogValue.svg", Parents = "RenriLia.BACnet.Values.Folder, RenriLia.BACnet")]
    public class AnalogValue : BACnetObjectBaseValue
    {
        #region Private members

        private double mValue;

        #endregion

        public AnalogValue() { }

        public AnalogValue(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Same setter routing as AnalogOutput: the field is cached when the flag is off, and a
        /// present-value write is sent when it is on.
        /// </summary>
        [NodeValue(DisplayName = "Value", Description = "If Value is commandable, then it is required to be writable. This property is required to be writable when Out_Of_Service is TRUE.")]
        public double Value
        {
            get { return mValue; }
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mValue = value;
                    OnPropertyChanged("Value");
                }
                else
                {
                    BacnetValue bacnetValue = GetBACnetValue(value);
                    BacnetDevice.WriteProperty(this, BacnetPropertyIds.PROP_PRESENT_VALUE, bacnetValue);
                }
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Direct field restore with the current value as fallback. The unboxing cast needs a
            // stored double.
            mValue = (double)Host.GetSavedValue("Value", mValue);
        }

        public override void SetPresentValue(object newValue)
        {
            // Bypasses the setter so the device update does not trigger a write, and the host
            // forces the change event.
            mValue = Convert.ToDouble(newValue);
            Host?.ForcePropertyChange("Value");
        }
    }

    /// <summary>
    /// Binary Input object class.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Binary Input", Icon = "DeviceBinaryInput.svg", Parents = "RenriLia.BACnet.Values.Folder, RenriLia.BACnet")]
    public class BinaryInput : BACnetObjectBaseValue
    {
        #region Private members

        private bool mValue;

        #endregion

        public BinaryInput() { }

        public BinaryInput(SerializationInfo info, StreamingContext context) : base(info, context) { }

        [NodeValue(DisplayName = "Value", Description = "Readonly.", ReadOnly = true)]
        public bool Value
        {
            get { return mValue; }
            set
            {
                mValue = value;
                OnPropertyChanged("Value");
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // The saved object must be a boxed bool for this cast. The assignment goes through the
            // setter and notifies.
            Value = (bool)Host.GetSavedValue("Value", Value);
        }

        public override void SetPresentValue(object newValue)
        {
            // Convert.ToBoolean maps numbers by zero or non-zero and parses "True"/"False". For
            // example, 1 gives true and 0 gives false.
            Value = Convert.ToBoolean(newValue);
        }
    }

    /// <summary>
    /// Binary Output object class.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Binary Output", Icon = "DeviceBinaryOutput.svg", Parents = "RenriLia.BACnet.Values.Folder, RenriLia.BACnet")]
    public class BinaryOutput : BACnetObjectBaseValue
    {
        #region Private members

        private bool mValue;

        #endregion

        public BinaryOutput() { }

        public BinaryOutput(SerializationInfo info, StreamingContext context) : base(info, context) { }

        [NodeValue(DisplayName = "Value", Description = "Writable.")]
        public bool Value
        {
            get { return mValue; }
            set
            {
                // When the flag is on, the bool is converted by GetBACnetValue and written as the
                // present value, and the field is left as it was.
                if (!PropertiesSetterActionEnabled)
                {
                    mValue = value;
                    OnPropertyChanged("Value");
                }
                else
                {
                    BacnetValue bacnetValue = GetBACnetValue(value);
                    BacnetDevice.WriteProperty(this, BacnetPropertyIds.PROP_PRESENT_VALUE, bacnetValue);
                }
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Restored directly into the field, without notification or a device write.
            mValue = (bool)Host.GetSavedValue("Value", mValue);
        }

        public override void SetPresentValue(object newValue)
        {
            // An incoming value is stored without the setter's write path, then the host raises
            // the change.
            mValue = Convert.ToBoolean(newValue);
            Host?.ForcePropertyChange("Value");
        }
    }

    /// <summary>
    /// Binary Value object class.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Binary Value", Icon = "DeviceBinaryValue.svg", Parents = "RenriLia.BACnet.Values.Folder, RenriLia.BACnet")]
    public class BinaryValue : BACnetObjectBaseValue
    {
        #region Private members

        private bool mValue;

        #endregion

        public BinaryValue() { }

        public BinaryValue(SerializationInfo info, StreamingContext context) : base(info, context) { }

        [NodeValue(DisplayName = "Value", Description = "If Present_Value is commandable, then it is required to be writable. This property is required to be writable when Out_Of_Service is TRUE.")]
        public bool Value
        {
            get { return mValue; }
            set
            {
                // Same two-way setter as the other writable kinds, here carrying a bool.
                if (!PropertiesSetterActionEnabled)
                {
                    mValue = value;
                    OnPropertyChanged("Value");
                }
                else
                {
                    BacnetValue bacnetValue = GetBACnetValue(value);
                    BacnetDevice.WriteProperty(this, BacnetPropertyIds.PROP_PRESENT_VALUE, bacnetValue);
                }
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            mValue = (bool)Host.GetSavedValue("Value", mValue);
        }

        public override void SetPresentValue(object newValue)
        {
            // Stores the converted bool directly and asks the host to signal the change.
            mValue = Convert.ToBoolean(newValue);
            Host?.ForcePropertyChange("Value");
        }
    }

    /// <summary>
    /// Bit String Value object class.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Bit String Value", Icon = "DeviceString.svg", Parents = "RenriLia.BACnet.Values.Folder, RenriLia.BACnet")]
    public class BitStringValue : BACnetObjectBaseValue
    {
        #region Private members

        private string mValue;

        #endregion

        public BitStringValue() { }

        public BitStringValue(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Seeds an empty string so a new node has a non-null value, which OnInit then uses as the
        /// fallback.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            mValue = string.Empty;
        }

        [NodeValue(DisplayName = "Value", Description = "This property is required to be writable when Out_Of_Service is TRUE.")]
        public string Value
        {
            get { return mValue; }
            set
            {
                // When the flag is on, the string is passed to GetBACnetValue as is and written as
                // the present value.
                if (!PropertiesSetterActionEnabled)
                {
                    mValue = value;
                    OnPropertyChanged("Value");
                }
                else
                {
                    BacnetValue bacnetValue = GetBACnetValue(value);
                    BacnetDevice.WriteProperty(this, BacnetPropertyIds.PROP_PRESENT_VALUE, bacnetValue);
                }
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // The cast accepts a saved null as well as a string.
            mValue = (string)Host.GetSavedValue("Value", mValue);
        }

        public override void SetPresentValue(object newValue)
        {
            // Convert.ToString turns a null object into an empty string and otherwise uses the
            // object's ToString, so the field gets no null from here.
            mValue = Convert.ToString(newValue);
            Host?.ForcePropertyChange("Value");
        }
    }

    /// <summary>
    /// Character String Value object class.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Character String Value", Icon = "DeviceString.svg", Parents = "RenriLia.BACnet.Values.Folder, RenriLia.BACnet")]
    public class CharacterStringValue : BACnetObjectBaseValue
    {
        #region Private members

        private string mValue;

        #endregion

        public CharacterStringValue() { }

        public CharacterStringValue(SerializationInfo info, StreamingContext context) : base(info, context) { }

        [NodeValue(DisplayName = "Value", Description = "If Present_Value is commandable, then it is required to be writable. This property is required to be writable when Out_Of_Service is TRUE.")]
        public string Value
        {
            get { return mValue; }
            set
            {
                // Cached when the flag is off, and written to the device as the present value when
                // it is on.
                if (!PropertiesSetterActionEnabled)
                {
                    mValue = value;
                    OnPropertyChanged("Value");
                }
                else
                {
                    BacnetValue bacnetValue = GetBACnetValue(value);
                    BacnetDevice.WriteProperty(this, BacnetPropertyIds.PROP_PRESENT_VALUE, bacnetValue);
                }
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            mValue = (string)Host.GetSavedValue("Value", mValue);
        }

        /// <summary>
        /// Same empty-string seed as BitStringValue, giving OnInit a non-null fallback for new
        /// nodes.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            mValue = string.Empty;
        }

        public override void SetPresentValue(object newValue)
        {
            // Direct field update followed by a host-forced change, so the device is not written
            // back.
            mValue = Convert.ToString(newValue);
            Host?.ForcePropertyChange("Value");
        }
    }

    /// <summary>
    /// Calendar object class.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Calendar", Icon = "DeviceDate.svg", Parents = "RenriLia.BACnet.Values.Folder, RenriLia.BACnet")]
    public class Calendar : BACnetObjectBase
    {
        #region Private members

        private bool mValue;

        #endregion

        public Calendar() { }

        public Calendar(SerializationInfo info, StreamingContext context) : base(info, context) { }

        [NodeValue(DisplayName = "Value", Description = "This property indicates the current value of the calendar: TRUE if the current date is in the Date_List and FALSE if it is not.", ReadOnly = true)]
        public bool Value
        {
            get { return mValue; }
            set
            {
                mValue = value;
                OnPropertyChanged("Value");
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Restores through the setter, so a change is raised. The saved object must be a boxed
            // bool.
            Value = (bool)Host.GetSavedValue("Value", Value);
        }

        public override void SetPresentValue(object newValue)
        {
            // An incoming value passes through the plain setter and raises a change.
            Value = Convert.ToBoolean(newValue);
        }
    }

    /// <summary>
    /// Folder object class.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "BACnet Folder", Icon = "DeviceFolder.svg", Info = "Folder for BACnet objects.", Parents = "RenriLia.BACnet.Common.BACnetDevice, RenriLia.BACnet; RenriLia.BACnet.Values.Folder, RenriLia.BACnet", FolderNode = true)]
    public class Folder : BOSCommon.Node.Common.NodeBase
    {
        public Folder() { }

        public Folder(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }
    }
}
