/*
 * Holds a bridge's network configuration. ParseNetworkSettings fills it from the bridge's config
 * JSON, and GetSendData turns it back into a request body. DHCP decides whether the static address
 * fields are used at all.
 */
using BOSCommon.Object;
using BOSCommon.Object.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace RenriLia.HUE.Common;

[Serializable]
[EditorAttribute("Devices.HUE.NetworkSettingsEditor")]
public class NetworkSettings : GenericObject
{
    #region Constructor / Destructor

    public NetworkSettings()
    {
        // New instances default to DHCP, so GetSendData sends only the dhcp flag until DHCP is
        // turned off.
        this.DHCP = true;
    }

    protected NetworkSettings(SerializationInfo info, StreamingContext context) : base(info, context) { }

    #endregion

    #region Public methods

    public override string ToString()
    {
        return "Set Network->";
    }

    public void ParseNetworkSettings(string json)
    {
        // An empty string, or the bare markers "error" and "success", leaves the current values
        // untouched instead of being parsed.
        if (json != "" && json != "error" && json != "success")
        {
            JObject jsonBody = JObject.Parse(json);

            this.DHCP = (bool)jsonBody["dhcp"];
            this.IPAddress = (string)jsonBody["ipaddress"];
            this.Netmask = (string)jsonBody["netmask"];
            this.Gateway = (string)jsonBody["gateway"];
        }
    }

    public string GetSendData()
    {
        object data;

        // With DHCP on, the body is just {"dhcp":true}; otherwise the three static fields are
        // added, and null fields are still written.
        if (this.DHCP)
        {
            data = new
            {
                dhcp = true,
            };
        }
        else
        {
            data = new
            {
                dhcp = false,
                ipaddress = this.IPAddress,
                netmask = this.Netmask,
                gateway = this.Gateway
            };
        }

        return JsonConvert.SerializeObject(data);
    }

    #endregion

    #region Properties

    [SettingInfoAttribute]
    public bool DHCP { get; set; }

    /// <summary>
    /// FilterPropertyName and FilterPropertyValue tie this setting, and the two below it, to DHCP
    /// being false.
    /// </summary>
    [SettingInfoAttribute(DisplayName = "Address", FilterPropertyName = "DHCP", FilterPropertyValue = false)]
    public string IPAddress { get; set; }

    [SettingInfoAttribute(DisplayName = "Netmask", FilterPropertyName = "DHCP", FilterPropertyValue = false)]
	public string Netmask { get; set; }

    [SettingInfoAttribute(DisplayName = "Gateway", FilterPropertyName = "DHCP", FilterPropertyValue = false)]
	public string Gateway { get; set; }

    #endregion
}
