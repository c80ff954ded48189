/*
 * Builds a service at the given iid that holds one read-only string characteristic carrying the
 * version text. The characteristic's iid follows the service's: service iid 8 gives characteristic
 * iid 9.
 */
using System.Collections.Generic;

using ZalraNor.References.Base;

namespace ZalraNor.HAP.Service
{
    public class HAPProtocolInformationService : HAPService
    {
        public HAPProtocolInformationService(uint iid, string version) : base("A2", iid, new List<ReferenceBase>())
        {
            var versionCharacteristic = new HAPCharacteristic
            {
                Iid = iid + 1,
                Type = "37",
                Permissions = new string[] { "pr" },
                Format = "string"
            };
            versionCharacteristic.Value = version;

            Characteristics.Add(versionCharacteristic);
        }
    }
}
