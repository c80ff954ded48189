using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.SBus.Common;
using RenriLia.SBus.Subnode;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RenriLia.SBus.Device
{
    /// <summary>
    /// IR Emitter device.
    /// </summary>
    [Serializable]
    [NodeInfoAttribute(
        DisplayName = "IR Emitter", Icon = "IREmitter.svg", Info = "Emmiter of IR codes.",
        Parents = "RenriLia.SBus.SBus, RenriLia.SBus; RenriLia.SBus.SBusFolder, RenriLia.SBus")]
    internal class IREmitter : SBusDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IREmitter"/> class.
        /// </summary>
        public IREmitter() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="IREmitter"/> class.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="ctxt">The context.</param>
        public IREmitter(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }
    }
}
