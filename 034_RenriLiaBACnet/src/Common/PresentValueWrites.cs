using System;
using System.IO.BACnet;

namespace RenriLia.BACnet.Common
{
    /// <summary>
    /// Remembers what the program last asked a device to set Present_Value to, so that readings of
    /// the value still being in flight do not carry the old value back to the specialized object.
    ///
    /// <para>Times are whatever the caller keeps monotonic, in practice the driver's own stopwatch.
    /// </para>
    /// </summary>
    internal sealed class PresentValueWrites
    {
        /// <summary>
        /// All state is guarded by this one lock, because writes, acknowledgements and reads come
        /// from different driver threads.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// How long readings are held off after an acknowledgement, and within which a second
        /// acknowledgement of the same value counts as a repeat.
        /// </summary>
        private static readonly TimeSpan _settleTime = TimeSpan.FromMilliseconds(500);

        /// <summary>
        /// The longest time readings may be dropped after the start of a run of writes. This stops a
        /// string of writes that never quite settle from holding off reading forever.
        /// </summary>
        private static readonly TimeSpan _longestUnsettled = TimeSpan.FromSeconds(2);

        /// <summary>
        /// Requests handed to the driver that have not finished yet.
        /// </summary>
        private int _pending;

        /// <summary>
        /// The value the program wrote, and which the device has not yet reported back.
        /// </summary>
        private object _written;

        /// <summary>
        /// True when another value was acknowledged while the previous one had not yet settled, so a
        /// reading matching <see cref="_written"/> no longer shows which write it followed.
        /// </summary>
        private bool _writtenSeveral;

        /// <summary>
        /// The start of the current run of writes. With <see cref="_longestUnsettled"/> it caps how
        /// long readings are dropped, so a string of quick writes cannot hold feedback off forever.
        /// </summary>
        private TimeSpan _writtenSince;

        /// <summary>
        /// When <see cref="_written"/> was last acknowledged.
        /// </summary>
        private TimeSpan _lastWritten;

        /// <summary>
        /// When the device last confirmed <see cref="_written"/>. A second confirmation of the same
        /// value soon after is the device repeating itself, which is not evidence of a change of
        /// mind, so it must not restart the wait.
        /// </summary>
        private TimeSpan _lastAcknowledged;

        /// <summary>
        /// Readings taken before this time are dropped. Raised by an acknowledgement, and lowered
        /// again by an accepted reading.
        /// </summary>
        private TimeSpan _trustedFrom;

        /// <summary>
        /// True once a reading has been dropped and no reading has been accepted since. Tells the
        /// driver that a read is still owed even with nothing in flight.
        /// </summary>
        private bool _dropped;

        /// <summary>
        /// Called as the driver is given a request to send, before it is.
        /// </summary>
        public void Requested()
        {
            lock (_lock)
            {
                _pending++;
            }
        }

        /// <summary>
        /// Called as the driver's handling of a previous request has come to an end.
        /// </summary>
        public void Finished()
        {
            lock (_lock)
            {
                if (_pending > 0)
                    _pending--;
            }
        }

        /// <summary>
        /// Called when the device confirms or refuses a write, or reports the value that ended up on
        /// it.
        /// </summary>
        /// <param name="value">What it now holds, or null to stop minding and take feedback at once.</param>
        public void Acknowledged(object value, TimeSpan now)
        {
            lock (_lock)
            {
                if (value == null)
                {
                    _written = null;

                    if (_trustedFrom < now)
                        _trustedFrom = now;

                    return;
                }

                // Within the settle time, the same value acknowledged again counts as an echo. It
                // refreshes the echo timestamp but leaves the window unchanged.
                var repeat = _written != null && SameValue(_written, value) && now < _lastAcknowledged + _settleTime;

                _lastAcknowledged = now;

                if (repeat)
                    return;

                // A new value inside the settle time continues the current run. Once two values
                // have been in flight, a matching reading can no longer prove which write it
                // followed.
                if (_written != null && now < _lastWritten + _settleTime)
                    _writtenSeveral = true;
                else
                {
                    // A fresh run of writes; the bound on the wait starts from here.
                    _writtenSince = now;
                    _writtenSeveral = false;
                }

                _written = value;
                _lastWritten = now;

                // Hold readings off for the settle time, but no longer than the bound from the
                // start of the run.
                var grown = now + _settleTime;
                var capped = _writtenSince + _longestUnsettled;

                // Example: a run starts at t=0 with writes at 0, 0.4, 0.8, 1.2 and 1.6 s. Each
                // write pushes the window to t+0.5 s, but the cap holds it at 2.0 s, so readings
                // are accepted from 2.0 s even though the last write was at 1.6 s.
                _trustedFrom = grown < capped ? grown : capped;
            }
        }

        /// <summary>
        /// Called when the device becomes known to be in an unknown state, so that anything written
        /// against its old state must not color what is read from it afterwards.
        /// </summary>
        public void Forget()
        {
            lock (_lock)
            {
                _pending = 0;
                _written = null;

                // Setting this to zero means no reading is dropped for timing until the next
                // acknowledgement.
                _trustedFrom = TimeSpan.Zero;
                _dropped = false;
            }
        }

        /// <summary>
        /// Decides whether a reading taken at <paramref name="sampledAt"/> may update what the
        /// program reads from the object, and notes that a read is still owed for those dropped.
        /// </summary>
        public bool Accepts(object reported, TimeSpan sampledAt)
        {
            lock (_lock)
            {
                // While any request is in flight, every reading is dropped, even one that matches.
                // Inside the window only a reading of the single written value gets through.
                if (_pending > 0 || (sampledAt < _trustedFrom && !TookOver(reported)))
                {
                    _dropped = true;
                    return false;
                }

                // What was written has been seen set, so remembering it any longer could not change
                // any later reading.
                _written = null;
                _dropped = false;

                // A reading taken after the write is decisive on its own, so it can close the window
                // at once rather than being held to the end of it.
                if (_trustedFrom > sampledAt)
                    _trustedFrom = sampledAt;

                return true;
            }
        }

        /// <summary>
        /// Returns whether a read should be made now, and forgets the drop being acted on if so, so
        /// that one pending flag cannot cause the same read again.
        /// </summary>
        public bool TakeReadDue(TimeSpan now)
        {
            lock (_lock)
            {
                // No read is owed until something was dropped, nothing is in flight, and the
                // window has closed, so that the retry itself is not dropped.
                if (!_dropped || _pending > 0 || now < _trustedFrom)
                    return false;

                _dropped = false;
                return true;
            }
        }

        /// <summary>
        /// True when a reading still in the window matches the single value written, and so must
        /// have been taken once that write had been acted on.
        /// </summary>
        private bool TookOver(object reported)
        {
            return _written != null && !_writtenSeveral && SameValue(_written, reported);
        }

        private static bool SameValue(object written, object reported)
        {
            // Two BacnetBitStrings are different objects even holding the same bits, so compare
            // what they hold rather than the wrappers.
            if (written is BacnetBitString a && reported is BacnetBitString b)
                return a.ToString() == b.ToString();

            return object.Equals(written, reported);
        }
    }
}
