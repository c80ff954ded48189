/*
 * Tracks which BACnet properties an object still needs to read, noting for each one whether it is
 * read once or repeatedly and how its reads have gone.
 */
using System.Collections.Generic;
using System.IO.BACnet;

namespace RenriLia.BACnet.Common
{
    public class BACnetPropertyReadHandler
    {
        /// <summary>
        /// Value per property: -2 means read once, -1 means read successfully at least once, and 0
        /// to 9 counts the failed reads of a repeated property that has not yet succeeded.
        /// </summary>
        private Dictionary<BacnetPropertyIds, int> _readPropertyIds = new Dictionary<BacnetPropertyIds, int>();

        public void AddOneTimeReadProperty(BacnetPropertyIds propertyId)
        {
            // An existing entry is kept, so adding a property again neither resets its state nor
            // switches it between one-time and repeated.
            if (!_readPropertyIds.ContainsKey(propertyId))
            {
                _readPropertyIds[propertyId] = -2;
            }
        }

        public void AddReadProperty(BacnetPropertyIds propertyId)
        {
            if (!_readPropertyIds.ContainsKey(propertyId))
            {
                _readPropertyIds[propertyId] = 0;
            }
        }

        public void ReportSuccessfulRead(BacnetPropertyIds propertyId)
        {
            // Entries at -1 ignore all further reports, so later failures never remove a property
            // once it has been read.
            if (_readPropertyIds.ContainsKey(propertyId) && _readPropertyIds[propertyId] != -1)
            {
                if (_readPropertyIds[propertyId] == -2) // remove if one time read.
                {
                    _readPropertyIds.Remove(propertyId);
                }
                else
                {
                    _readPropertyIds[propertyId] = -1;
                }
            }
        }

        public void ReportFailedRead(BacnetPropertyIds propertyId)
        {
            if (_readPropertyIds.ContainsKey(propertyId) && _readPropertyIds[propertyId] != -1)
            {
                // Example: a repeated property starting at 0 climbs to 9 after nine failures and
                // is removed on the tenth.
                if (_readPropertyIds[propertyId] == -2 || _readPropertyIds[propertyId] > 8) // remove if one time read or failed too often.
                {
                    _readPropertyIds.Remove(propertyId);
                }
                else
                {
                    _readPropertyIds[propertyId]++;
                }
            }
        }

        public IReadOnlyCollection<BacnetPropertyIds> GetReadPropertyIds()
        {
            // Returns the dictionary's live key view, which changes as reads are reported.
            return _readPropertyIds.Keys;
        }
    }
}
