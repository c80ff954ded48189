using RenriLia.Zwave.Common;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Zwave.Commands.Management
{
    [Serializable]
    public class ZwavePlusInfo : CommandClassInternal
    {
        /// <summary>
        /// Different Command classes of the Z-Wave Plus Info
        /// </summary>
        private enum ZwavePlusInfoCmd : int
        {
            Get = 0x01,
            Report = 0x02,
        }

        /// <summary>
        /// Returns the Command Class Id
        /// </summary>
        public override byte CommandClassId { get { return (byte)CommandClasses.ZWAVEPLUS_INFO; } }

        public ZwavePlusInfo()
        {
        }
        public ZwavePlusInfo(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        public override void ConfigureCommandClass()
        {
            // Marked configured right away; RequestValue is only sent when called.
            SetConfigured();
        }

        /// <summary>
        /// Requests the Z-Wave Plus info
        /// </summary>
        public void RequestValue()
        {
            GetCommand(ZwavePlusInfoCmd.Get, ZwavePlusInfoCmd.Report, OnReport, null);
        }

        /// <summary>
        /// Handles the Z-Wave Plus info report
        /// </summary>
        /// <param name="data">Message Buffer</param>
        /// <returns>True when Message is valid</returns>
        private bool OnReport(byte[] data)
        {
            // The report body is not parsed; any reply counts as configured.
            SetConfigured();
            return true;
        }

        /// <summary>
        /// Reports are handled only through the RequestValue callback; status messages are ignored.
        /// </summary>
        public override void OnStatusReceived(byte[] data)
        {
        }
    }
}
