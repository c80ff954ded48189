using BOSCommon.Node.Attributes;
using RenriLia.SBus.Common;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RenriLia.SBus.Device
{
    /// <summary>
    /// Mix24 enabled motors settings in serializable class for configuration.
    /// </summary>
    [Serializable]
    public class Mix24Settings
    {
        /// <summary>
        /// Prints settings.
        /// </summary>
        /// <returns>String text.</returns>
        public override string ToString()
        {
            return "Set motor outputs";
        }

        /// <summary>
        /// Each flag turns a channel pair into one blinds node; when false, the pair becomes two
        /// separate boolean channels.
        /// </summary>
        public bool EnableMotorCh5Ch6 { get; set; }

        public bool EnableMotorCh7Ch8 { get; set; }

        public bool EnableMotorCh9Ch10 { get; set; }

        public bool EnableMotorCh11Ch12 { get; set; }

        public bool EnableMotorCh13Ch14 { get; set; }

        public bool EnableMotorCh15Ch16 { get; set; }

        public bool EnableMotorCh17Ch18 { get; set; }

        public bool EnableMotorCh19Ch20 { get; set; }
    }

    /// <summary>
    /// Mix24 device.
    /// </summary>
    [Serializable]
    [BOSCommon.Node.Attributes.NodeInfoAttribute(
        DisplayName = "Mix24", Icon = "Boolean.svg",
        Parents = "RenriLia.SBus.SBus, RenriLia.SBus; RenriLia.SBus.SBusFolder, RenriLia.SBus")]
    internal class Mix24 : SBusDevice
    {
        /// <summary>
        /// Mix24 settings.
        /// </summary>
        private Mix24Settings mDeviceSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="Mix24" /> class.
        /// </summary>
        public Mix24() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Mix24" /> class.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="ctxt">The context.</param>
        public Mix24(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// Called when object is created.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            // New nodes start with every motor disabled, so all pairs appear as plain relays.
            DeviceSettings = new Mix24Settings();
        }

        /// <summary>
        /// Process returned data from the network.
        /// </summary>
        /// <param name="retData">Received data.</param>
        public override void GetReceivedValue(SBusMessage retData)
        {
            // Every SBus subnode, of whatever kind, receives each message for this device.
            var subnodes = Host.GetDescendantsNodeObjectsOfType<SBusNode>();

            foreach (var subnode in subnodes)
            {
                subnode.GetReceivedValue(retData);
            }
        }

        /// <summary>
        /// Gets or sets the device settings.
        /// </summary>
        /// <value>
        /// The device settings.
        /// </value>
        [NodeSettingAttribute(DisplayName = "Motors", Category = "Settings", Editor = "Devices.SBus.Configuration")]
        public Mix24Settings DeviceSettings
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
        public override void BuildSubnodes()
        {
            base.BuildSubnodes();

            // Channels 1 to 4 are always integer outputs; pairs from 5 to 20 follow the motor
            // settings.
            addIntegerChannels(4);
            ToggleMotor(5, 6, DeviceSettings.EnableMotorCh5Ch6);
            ToggleMotor(7, 8, DeviceSettings.EnableMotorCh7Ch8);
            ToggleMotor(9, 10, DeviceSettings.EnableMotorCh9Ch10);
            ToggleMotor(11, 12, DeviceSettings.EnableMotorCh11Ch12);
            ToggleMotor(13, 14, DeviceSettings.EnableMotorCh13Ch14);
            ToggleMotor(15, 16, DeviceSettings.EnableMotorCh15Ch16);
            ToggleMotor(17, 18, DeviceSettings.EnableMotorCh17Ch18);
            ToggleMotor(19, 20, DeviceSettings.EnableMotorCh19Ch20);
        }

        /// <summary>
        /// Toggles a motor based on specified channels.
        /// </summary>
        /// <param name="down">The down channel of the motor.</param>
        /// <param name="up">The up channel of the motor.</param>
        /// <param name="motor">True if the motor is being toggled; otherwise, false.</param>
        public void ToggleMotor(int down, int up, bool motor)
        {
            // Two boolean channels cover the pair when it is not used as a motor.
            const int defaultChannel = 2;

            if (motor) 
            {
                var motorName = $"MotorDown{down}Up{up}";
                // The down channel doubles as the node's own channel; its child nodes are built
                // right after it is added.
                var motorNode = Host.AddSubnode(motorName, new Subnode.BlindsNode { Channel = down, ChannelDown = down, ChannelUp = up });
                ((Subnode.BlindsNode)motorNode.NodeObject).BuildSubNodes();
            }
            else
            {
                // Example: down 5 yields Rel5 and Rel6.
                AddBooleanChannels(defaultChannel, down);
            }
        }
    }
}
