using RenriLia.SBus.Common;
using RenriLia.SBus.Subnode;
using System.Runtime.Serialization;

namespace RenriLia.SBus.Device
{
    /// <summary>
    /// Relay settings in serializable class for configuration.
    /// </summary>
    [Serializable]
    public class RelaySettings
    {
        /// <summary>
        /// Available number of outputs.
        /// </summary>
        private int mOutputs = 6;

        /// <summary>
        /// Prints settings.
        /// </summary>
        /// <returns>String text.</returns>
        public override string ToString()
        {
            return "Set number of outputs";
        }

        /// <summary>
        /// Gets or sets the outputs.
        /// </summary>
        /// <value>
        /// The outputs.
        /// </value>
        public int Outputs
        {
            get => mOutputs;
            set
            {
                // Values outside 0 to 24 are silently ignored and the previous count is kept.
                if (value >= 0 && value <= 24)
                {
                    mOutputs = value;
                }
            }
        }
    }

    /// <summary>
    /// Relay for smartbus protocol.
    /// </summary>
    [Serializable]
    [BOSCommon.Node.Attributes.NodeInfoAttribute(
        DisplayName = "Relay", Icon = "Boolean.svg", Info = "Smart-Bus Smart-Bus RelaySmart-Bus Relay(G4)", 
        Parents = "RenriLia.SBus.SBus, RenriLia.SBus; RenriLia.SBus.SBusFolder, RenriLia.SBus")]
    internal class Relay : SBusDevice
    {
        /// <summary>
        /// Relay settings.
        /// </summary>
        private RelaySettings mDeviceSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="Relay" /> class.
        /// </summary>
        public Relay() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Relay" /> class.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="ctxt">The context.</param>
        public Relay(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// Called when object is created.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            DeviceSettings = new RelaySettings();
        }

        /// <summary>
        /// Gets or sets the device settings.
        /// </summary>
        /// <value>
        /// The device settings.
        /// </value>
        [BOSCommon.Node.Attributes.NodeSettingAttribute(DisplayName = "Settings", Category = "Outputs", Editor = "Devices.SBus.Configuration")]
        public RelaySettings DeviceSettings
        {
            get => mDeviceSettings;
            set
            {
                mDeviceSettings = value;
                OnPropertyChanged(nameof(DeviceSettings));
            }
        }

        /// <summary>
        /// Build subnodes.
        /// </summary>
        [BOSCommon.Node.Attributes.NodeFunctionAttribute(Hidden = true)]
        public override void BuildSubnodes()
        {
            base.BuildSubnodes();

            // Boolean subnodes Rel1 up to RelN, one per configured output.
            AddBooleanChannels(DeviceSettings.Outputs);
        }

        /// <summary>
        /// Process returned data from the network.
        /// </summary>
        /// <param name="retData">Received data.</param>
        public override void GetReceivedValue(SBusMessage retData)
        {
            var subnodes = Host.GetDescendantsNodeObjectsOfType<BooleanNode>();

            foreach (var subnode in subnodes)
            {
                subnode.GetReceivedValue(retData);
            }
        }
    }
}
