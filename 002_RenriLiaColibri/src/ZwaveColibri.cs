/*
 * Defines a serializable Z-Wave node that creates a serial driver when registered while enabled,
 * and disconnects it when the node stops.
 */
using System;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using BOSCommon.Drivers.Common;
using BOSCommon.Helpers;
using RenriLia.Zwave;
using RenriLia.Zwave.Common;
using RenriLia.Colibri.Driver;

namespace RenriLia.Colibri
{
    [Serializable]
    public class ZwaveColibri : ZwaveNode
    {
        public ZwaveColibri()
		{
        }

        public ZwaveColibri(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        public override IDriver Driver
        {
            get
            {
                return ZwaveDriver;
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            Enabled = true;
        }

        public override void RegisterZwaveNode(Zwave.Zwave zwaveNode)
        {
            // A disabled node creates no driver here, so Driver keeps its previous value.
            if (Enabled)
            {
                ZwaveDriver = new ZwaveDriverSerial(zwaveNode);
            }
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            // The null check covers a node that was never registered or was disabled at
            // registration.
            if (ZwaveDriver != null) await ZwaveDriver.DisconnectAsync();
        }
    }
}
