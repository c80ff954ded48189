/*
 * Manages a node's wake-up interval. Configuring requests the interval. The interval report stores
 * it here and on the node, raises a property change through the node's host, and marks the class
 * configured. SetValue sends a new interval and then asks the node for it again; wake-up
 * notifications are forwarded to the node.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Object;
using RenriLia.Zwave.Common;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Zwave.Commands.Management
{
    [Serializable]
    public class WakeUp : CommandClassInternal
    {
        /// <summary>
        /// Different Command classes of the Wake Up
        /// </summary>
        private enum WakeUpCmd : int
        {
            IntervalSet = 0x04,
            IntervalGet = 0x05,
            IntervalReport = 0x06,
            Notification = 0x07
        }

        /// <summary>
        /// Returns the Commmand Class Id
        /// </summary>
        public override byte CommandClassId { get { return (byte)CommandClasses.WAKE_UP; } }

        // Stores the wakeup interval
        public int WakeUpInterval = -1;

        public WakeUp()
        {
        }

        public WakeUp(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        public override void ConfigureCommandClass()
        {
            RequestValue();
        }

        public override void OnStatusReceived(byte[] data)
        {
            if (data == null || data.Length == 0)
                return;

            switch (data[0])
            {
                case (int)WakeUpCmd.IntervalReport:
                    OnIntervalReport(data);
                    break;

                case (int)WakeUpCmd.Notification:
                    Node.WakeUpNotification();
                    break;
            }
        }

        /// <summary>
        /// Requests the wakeup interval from the node
        /// </summary>
        [NodeFunction(DisplayName = "Request Value", Description = "")]
        public void RequestValue()
        {
            GetCommand(WakeUpCmd.IntervalGet, WakeUpCmd.IntervalReport, OnIntervalReport, null);
        }

        /// <summary>
        /// Parse the wakeup interval from a get message response
        /// </summary>
        /// <param name="data">Message Buffer</param>
        private bool OnIntervalReport(byte[] data)
        {
            if (data == null || data.Length < 4)
                return false;

            // The interval is a 24-bit big-endian number in data[1..3]: 00 0E 10 gives 3600.
            int value = data[1] << 16;
            value |= data[2] << 8;
            value |= data[3];

            WakeUpInterval = value;

            // Node must be a HostObject, otherwise the cast on the next line throws before
            // SetConfigured runs.
            Node.WakeUpInterval = WakeUpInterval;
            ((HostObject)Node).Host.ForcePropertyChange("WakeUpInterval");

            SetConfigured();
            return true;
        }

        public void SetValue(int value)
        {
            // Only the low 24 bits of value are sent, most significant first, followed by a fixed
            // 0x01 byte; 3600 goes out as 00 0E 10 01.
            byte[] parameters = [(byte)(value >> 16),
                                     (byte)(value >> 8),
                                     (byte)(value),
                                     (byte)(0x1)   //node ID
                                    ];

            SetCommand(WakeUpCmd.IntervalSet, parameters);
            // WakeUpInterval is not changed here; it is updated only when an interval report
            // arrives.
            Node.GetWakeUpInterval();
        }
    }
}
