using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using BOSCommon.Dtos;
using Newtonsoft.Json;

namespace BOSServer.Web
{
    /// <summary>
    /// The server's blocklist (Building's Security setting), kept in Blocklist.json in the data
    /// folder: addresses added by the configurator, and those from which FailedLoginsToBlock logins
    /// in a row failed. The server refuses their requests while Building's BlocklistEnabled is on.
    /// Ids keep growing, so Building.LastSeenBlocklistId tells which entries are new.
    /// </summary>
    public class Blocklist
    {
        public const int FailedLoginsToBlock = 5;

        private readonly object mLock = new object();
        private readonly string mFile;
        private readonly ConcurrentDictionary<string, int> mFailedLogins = new ConcurrentDictionary<string, int>();
        private Stored mStored;

        public Blocklist(string file)
        {
            mFile = file;
            mStored = File.Exists(file) ? JsonConvert.DeserializeObject<Stored>(File.ReadAllText(file)) ?? new Stored() : new Stored();
        }

        public List<BlocklistDto> Get()
        {
            lock (mLock)
            {
                return mStored.Entries.ToList();
            }
        }

        public bool IsBlocked(IPAddress address)
        {
            string text = Normalize(address);
            lock (mLock)
            {
                return mStored.Entries.Any(e => e.Address == text);
            }
        }

        /// <summary>Adds the address (an address already listed is blocked again now).</summary>
        public void Add(IPAddress address)
        {
            string text = Normalize(address);
            lock (mLock)
            {
                BlocklistDto entry = mStored.Entries.FirstOrDefault(e => e.Address == text);
                if (entry == null)
                {
                    entry = new BlocklistDto { Id = ++mStored.LastId, Address = text };
                    mStored.Entries.Add(entry);
                }

                entry.LastBlockedUtc = DateTime.UtcNow;
                Write();
            }
        }

        public void Delete(IEnumerable<long> ids)
        {
            lock (mLock)
            {
                mStored.Entries.RemoveAll(e => ids.Contains(e.Id));
                Write();
            }
        }

        /// <summary>Counts a refused login of the address; the FailedLoginsToBlock-th in a row blocks it. A login that succeeds starts the count again.</summary>
        public void LoginTried(IPAddress address, bool succeeded)
        {
            if (address == null)
            {
                return;
            }

            string text = Normalize(address);
            if (succeeded)
            {
                mFailedLogins.TryRemove(text, out _);
            }
            else if (mFailedLogins.AddOrUpdate(text, 1, (_, count) => count + 1) >= FailedLoginsToBlock)
            {
                mFailedLogins.TryRemove(text, out _);
                Add(address);
            }
        }

        private static string Normalize(IPAddress address)
        {
            return (address.IsIPv4MappedToIPv6 ? address.MapToIPv4() : address).ToString();
        }

        private void Write()
        {
            File.WriteAllText(mFile, JsonConvert.SerializeObject(mStored, Formatting.Indented));
        }

        private class Stored
        {
            public long LastId { get; set; }

            public List<BlocklistDto> Entries { get; set; } = new List<BlocklistDto>();
        }
    }
}
