/*
 * Base for the DALI nodes that talk on the bus: subclasses supply the address and its type, and on
 * init the node looks up the Dali node through Host.GetParentObject and keeps that node's driver
 * for sending frames.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Common;
using RenriLia.Dali.Driver;

namespace RenriLia.Dali.Common
{
    [Serializable]
    public abstract class DaliDevice : NodeBase
    {
        protected DaliDriver Driver;

        public abstract DeviceAddressType AddressType { get; }
        public abstract byte Address { get; set; }

        protected DaliDevice()
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected DaliDevice(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        protected override void OnInit()
        {
            base.OnInit();
            // Until this runs, Driver is null, so the lamp and group send methods would throw a
            // NullReferenceException.
            var dali = (Dali)Host.GetParentObject(typeof(Dali));
            Driver = (DaliDriver)dali.Driver;
        }
    }
}
