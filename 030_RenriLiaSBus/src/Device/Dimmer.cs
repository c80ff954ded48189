using RenriLia.SBus.Common;
using System.Runtime.Serialization;

namespace RenriLia.SBus.Device
{
    /// <summary>
    /// Dimmer settings in serializable class for configuration.
    /// </summary>
    [Serializable]
    public class DimmerSettings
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
    /// Dimmer for smartbus protocol.
    /// </summary>
    [Serializable]
    [BOSCommon.Node.Attributes.NodeInfoAttribute(
        DisplayName = "Dimmer", Icon = "Bulb.svg", Info = "Smart-Bus Dimmer (G4).",
        Parents = "RenriLia.SBus.SBus, RenriLia.SBus; RenriLia.SBus.SBusFolder, RenriLia.SBus")]
    internal class Dimmer : SBusDevice
    {
        /// <summary>
        /// Dimmer settings.
        /// </summary>
        private DimmerSettings mDeviceSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="Dimmer" /> class.
        /// </summary>
        public Dimmer() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Dimmer" /> class.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="ctxt">The context.</param>
        public Dimmer(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// Called when object is created.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            // New nodes get a default of 6 outputs; nodes restored from serialization keep their
            // stored settings.
            DeviceSettings = new DimmerSettings();
        }

        /// <summary>
        /// Gets or sets the device settings.
        /// </summary>
        /// <value>
        /// The device settings.
        /// </value>
        [BOSCommon.Node.Attributes.NodeSettingAttribute(DisplayName = "Outputs", Category = "Settings", Editor = "Devices.SBus.Configuration")]
        public DimmerSettings DeviceSettings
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

            // One integer subnode per output, numbered Ch1 upward; a count of 0 adds none.
            addIntegerChannels(DeviceSettings.Outputs);
        }

        /// <summary>
        /// Process returned data from the network.
        /// </summary>
        /// <param name="retData">Received data.</param>
        public override void GetReceivedValue(SBusMessage retData)
        {
            // Every integer subnode gets every message for this device, so each subnode must
            // filter by its own channel.
            var subnodes = Host.GetDescendantsNodeObjectsOfType<Subnode.IntegerNode>();

            foreach (var subnode in subnodes)
            {
                subnode.GetReceivedValue(retData);
            }
        }
    }
}
