/*
 * Adds an ONVIF address to the shared discovery data.
 */
using BOSCommon.Drivers.Discovery;
using System;

namespace RenriLia.IPCamera.Common
{
    [Serializable]
    public class CameraDiscoveryData : DiscoveryData
    {
        public string ONVIFAddress { get; set; }
    }
}
