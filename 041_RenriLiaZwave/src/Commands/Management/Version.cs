/*
 * Handles the Version command class for a node. Configuring sends a version get whose report is
 * formatted into Value and copied to the node before the class is marked configured.
 * GetCommandVersionAsync lets callers await the version of a single command class. Each request
 * parks a TaskCompletionSource in _pendingByClass keyed by class id, and a command class report, a
 * cancellation or a timeout completes it. An awaited call returns the version number, or null when
 * the wait was superseded, cancelled or timed out.
 */
using BOSCommon.Helpers.Serialization;
using BOSCommon.Object.Attributes;
using RenriLia.Zwave.Common;
using System;
using System.Collections.Concurrent;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace RenriLia.Zwave.Commands.Management
{
    [Serializable]
    public class Version : CommandClassInternal
    {
        /// <summary>
        /// Different Command classes of the Version
        /// </summary>
        internal enum VersionCmd : int
        {
            Get = 0x11,
            Report = 0x12,
            CommandClassGet = 0x13,
            CommandClassReport = 0x14
        }

        // Stores the version value
        private string mValue;

        /// <summary>
        /// Returns the Command Class Id
        /// </summary>
        public override byte CommandClassId { get { return (byte)CommandClasses.VERSION; } }
        /// <summary>
        /// Waiters keyed by command class id, at most one per id; an entry leaves the map when a
        /// report, cancellation or timeout completes it.
        /// </summary>
        private readonly ConcurrentDictionary<byte, TaskCompletionSource<int?>> _pendingByClass = new();

        public Version()
        {
            Value = "";
        }
        public Version(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// Returns the Version Value
        /// </summary>
        public string Value
        {
            get
            {
                return mValue;
            }
            set
            {
                mValue = value;
                OnPropertyChanged("Value");
            }
        }

        public override void ConfigureCommandClass()
        {
            RequestValue();
        }
        public override void SetTimeout(bool noResponse)
        {
            // While per-class waits are outstanding, a timeout completes all of them with null and
            // clears the map, and the base timeout handling is skipped for that call.
            if (!_pendingByClass.IsEmpty)
            {
                foreach (var kvp in _pendingByClass)
                {
                    // wake all waiters; they’ll get null on cancel
                    kvp.Value.TrySetResult(null);
                }

                _pendingByClass.Clear();      // remove all pending
                return;
            }

            base.SetTimeout(noResponse);
        }

        /// <summary>
        /// Request Value
        /// </summary>
        public void RequestValue()
        {
            GetCommand(VersionCmd.Get, VersionCmd.Report, OnReport, null);
        }

        /// <summary>
        /// Parses the message buffer and updates the settings accordingly
        /// </summary>
        /// <param name="data">Message Buffer</param>

        public override void OnStatusReceived(byte[] data)
        {
            if (data == null || data.Length == 0)
                return;

            switch (data[0])
            {
                case (int)VersionCmd.Report:
                    OnReport(data);
                    break;

                case (int)VersionCmd.CommandClassReport:
                    OnCommandClassReport(data);
                    break;

            }
        }

        /// <summary>
        /// Parses the version report
        /// </summary>
        /// <param name="data">Message Buffer</param>
        /// <returns>True when Message is valid</returns>
        private bool OnReport(byte[] data)
        {
            if (data == null || data.Length < 6)
                return false;

            // Fields are formatted as decimals, with the minor parts padded to two digits: bytes
            // 12 03 04 05 06 07 give "3;4.05;6.07".
            string type = $"{data[1]:d}";
            string vers = $"{data[2]:d}.{data[3]:d2}";
            string protocol = $"{data[4]:d}.{data[5]:d2}";

            Value = type + ";" + vers + ";" + protocol;

            // Update Node
            Node.VersionValue = Value;

            SetConfigured();

            return true;
        }

        private bool OnCommandClassReport(byte[] data)
        {
            if (data == null || data.Length < 3)
                return false;

            byte cc = data[1];
            byte ver = data[2];

            // TryRemove lets only the first matching report complete a waiter; a report for a
            // class nobody awaits is ignored but still returns true.
            if (_pendingByClass.TryRemove(cc, out var tcs))
            {
                tcs.TrySetResult(ver);
            }
            return true;
        }
        public async Task<int?> GetCommandVersionAsync(byte classId, CancellationToken cancellationToken = default)
        {
            // Continuations run asynchronously, so completing the source from a report, timeout or
            // cancellation callback does not run the awaiting code inline on that thread.
            var tcs = new TaskCompletionSource<int?>(TaskCreationOptions.RunContinuationsAsynchronously);

            // A second request for the same class releases the earlier waiter with null before
            // replacing it.
            if (_pendingByClass.TryGetValue(classId, out var prev))
            {
                prev.TrySetResult(null);
            }

            _pendingByClass[classId] = tcs;

            // If the token is already cancelled, the callback runs at once and the wait resolves
            // to null, even though the request below is still sent. Disposing reg after the await
            // stops later cancellations from touching the map.
            using var reg = cancellationToken.Register(() =>
            {
                if (_pendingByClass.TryRemove(classId, out var pending))
                    pending.TrySetResult(null);
            });

            // The request goes out only after the waiter is registered, so a fast reply finds it
            // in the map.
            GetCommand(VersionCmd.CommandClassGet, VersionCmd.CommandClassReport, OnCommandClassReport, [classId]);

            var val = await tcs.Task;
            if (val is null) return null;

            return val;
        }
    }
}
