/*
 * Serializable address and port pair for one discovered device.
 */
using System;

namespace RenriLia.Denon.Common
{
    [Serializable]
    public class DenonDiscoveryData
    {
        public string Address { get; set; }
        public int Port { get; set; }
    }
}
