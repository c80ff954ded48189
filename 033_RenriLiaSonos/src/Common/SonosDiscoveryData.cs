/*
 * A serializable pair of an address string and an integer port.
 */
namespace RenriLia.Sonos.Common;

using System;

[Serializable]
public class SonosDiscoveryData
{
    public string Address { get; set; }
    public int Port { get; set; }
}
