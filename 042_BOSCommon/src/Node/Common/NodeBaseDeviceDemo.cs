using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;

namespace BOSCommon.Node.Common
{
    /// <summary>
    /// Device node with a demo mode: in demo mode the driver is not connected and the nodes change
    /// their values locally instead of sending commands.
    /// </summary>
    [Serializable]
    public abstract class NodeBaseDeviceDemo : NodeBaseDevice
    {
        private bool mDemoMode;

        protected NodeBaseDeviceDemo()
        {
        }

        protected NodeBaseDeviceDemo(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        [NodeSetting(DisplayName = "Demo Mode", Description = "In demo mode the device is not connected; values change without sending commands.")]
        public bool DemoMode
        {
            get => mDemoMode;
            set
            {
                mDemoMode = value;
                OnPropertyChanged(nameof(DemoMode));
            }
        }

        protected override bool ConnectOnStart => base.ConnectOnStart && !DemoMode;
    }
}
