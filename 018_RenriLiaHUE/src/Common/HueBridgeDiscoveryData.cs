/*
 * Carries a bridge's address and the URL scheme to reach it with, as reported by mDNS discovery.
 */
using BOSCommon.Drivers.Discovery;
using System;

namespace RenriLia.HUE.Common;

[Serializable]
public class HueBridgeDiscoveryData : DiscoveryData
{

    #region Constructor / Destructor

    public HueBridgeDiscoveryData(string address, string scheme)
    {
        this.Address = address;
        this.Scheme = scheme;
    }

    #endregion

    #region Properties

    public string Scheme { get; set; }

    #endregion
}
