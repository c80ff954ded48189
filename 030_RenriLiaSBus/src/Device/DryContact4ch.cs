using BOSCommon.Node.Attributes;
using RenriLia.SBus.Common;
using RenriLia.SBus.Subnode;
using System.Runtime.Serialization;

namespace RenriLia.SBus.Device
{
    /// <summary>
    /// DryContact settings in serializable class for configuration.
    /// </summary>
    [Serializable]
    public class DryContactSettings
    {
        /// <summary>
        /// Available number of inputs.
        /// </summary>
        private int mInputs = 6;

        /// <summary>
        /// Prints settings.
        /// </summary>
        /// <returns>String text.</returns>
        public override string ToString()
        {
            return "Set number of inputs";
        }

        /// <summary>
        /// Gets or sets the inputs.
        /// </summary>
        public int Inputs
        {
            get => mInputs;
            set
            {
                // Values outside 0 to 24 are silently ignored and the previous count is kept.
                if (value >= 0 && value <= 24)
                {
                    mInputs = value;
                }
            }
        }
    }

    /// <summary>
    /// DryContact device.
    /// </summary>
    [Serializable]
    [NodeInfoAttribute(
        DisplayName = "DryContact4ch", Icon = "Contact.svg", Info = "4-Zone Dry Input Module (G4) - SB-4Z-UN ",
        Parents = "RenriLia.SBus.SBus, RenriLia.SBus; RenriLia.SBus.SBusFolder, RenriLia.SBus")]
    internal class DryContact4ch : SBusDevice
    {
        /// <summary>
        /// Dry contact settings.
        /// </summary>
        private DryContactSettings dryContactSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="DryContact4ch" /> class.
        /// </summary>
        public DryContact4ch() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DryContact4ch" /> class.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="ctxt">The context.</param>
        public DryContact4ch(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// Called when object is created. Set default values.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            // New nodes get a default of 6 inputs, even though the display name says four zones.
            DeviceSettings = new DryContactSettings();
        }

        /// <summary>
        /// Gets or sets the device settings.
        /// </summary>
        /// <value>
        /// The device settings.
        /// </value>
        [NodeSettingAttribute(DisplayName = "Inputs", Category = "Settings", Editor = "Devices.SBus.Configuration")]
        public DryContactSettings DeviceSettings
        {
            get => dryContactSettings;
            set
            {
                dryContactSettings = value;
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

            // Channels start at 1 so Input1 maps to channel 1; subnode names are Input rather than
            // Ch.
            for (int i = 1; i <= DeviceSettings.Inputs; i++)
            {
                Host.AddSubnode($"Input{i}", new IntegerNode { Channel = i });
            }
        }

        /// <summary>
        /// Process returned data from the network.
        /// </summary>
        /// <param name="retData">Received data.</param>
        public override void GetReceivedValue(SBusMessage retData)
        {
            // Opcodes are compared as hyphenated hex text so the byte arrays match by content
            // rather than by reference.
            if (BitConverter.ToString(retData.operationCode) == BitConverter.ToString(SBusOperationCode.DryContactResponse) && retData.additionalContent.Length > 2)
            {
                // Only dry-contact responses with more than two content bytes reach the subnodes.
                var subnodes = Host.GetDescendantsNodeObjectsOfType<IntegerNode>();
                foreach (var subnode in subnodes)
                {
                    subnode.GetReceivedValue(retData);
                }
            }
        }
    }
}
