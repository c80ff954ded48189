using System;

namespace BOSCommon.Dtos
{
    /// <summary>An address on the server's blocklist (Building's Security setting): the server refuses it while BlocklistEnabled.</summary>
    [Serializable]
    public class BlocklistDto
    {
        /// <summary>Grows with every entry; Building.LastSeenBlocklistId is the highest one the configurator has shown.</summary>
        public long Id { get; set; }

        public string Address { get; set; }

        public DateTime LastBlockedUtc { get; set; }
    }
}
