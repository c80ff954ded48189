using System;
using BOSCloud.Enums;

namespace BOSCloud.Data
{
    /// <summary>
    /// The licence of this server as the vendor cloud answers it (see BOSCloudClient). A licence
    /// that was not confirmed by the cloud is never <see cref="License2Status.Ok"/>.
    /// </summary>
    [Serializable]
    public class License2
    {
        public License2Status LicenseStatus { get; set; } = License2Status.Invalid;

        /// <summary>The cloud's reason when the status is not Ok.</summary>
        public string Message { get; set; }

        public string ServerName { get; set; }

        /// <summary>Identifier of this server in the vendor cloud (remote access address).</summary>
        public string AccessID { get; set; }

        /// <summary>Identifier of the hardware, sent with every licence request.</summary>
        public string HardwareID { get; set; }

        public DateTime? Expires { get; set; }

        public bool SupportActive { get; set; }

        public bool AlphaAccess { get; set; }

        public bool TunnelService { get; set; }

        /// <summary>Remote-access web address of the server.</summary>
        public string WebAddress { get; set; }

        public string IOSAppUrl { get; set; }

        public string AndroidAppUrl { get; set; }

        public string GetWebAddress(string username, string password)
        {
            return $"{WebAddress}?id={Uri.EscapeDataString(AccessID ?? "")}&user={Uri.EscapeDataString(username ?? "")}&password={Uri.EscapeDataString(password ?? "")}";
        }

        public string GetiOSApp()
        {
            return IOSAppUrl ?? "";
        }

        public string GetAndroidApp()
        {
            return AndroidAppUrl ?? "";
        }

        public string GetWindowsApp(string websiteUrl)
        {
            return Combine(websiteUrl, "download/client-windows");
        }

        public string RegisterControllerLink(string websiteUrl)
        {
            return Combine(websiteUrl, "controller/register?hardwareId=" + Uri.EscapeDataString(HardwareID ?? ""));
        }

        public string LicenseRequestLink(string websiteUrl)
        {
            return Combine(websiteUrl, "license/request?accessId=" + Uri.EscapeDataString(AccessID ?? ""));
        }

        public string UpdateControllerLink(string websiteUrl)
        {
            return Combine(websiteUrl, "controller/update?accessId=" + Uri.EscapeDataString(AccessID ?? ""));
        }

        public string LicenseErrorReportLink(string websiteUrl)
        {
            return Combine(websiteUrl, "license/report?hardwareId=" + Uri.EscapeDataString(HardwareID ?? "") + "&status=" + LicenseStatus);
        }

        /// <summary>The status line shown in the Building node's "License" setting.</summary>
        public override string ToString()
        {
            string text = LicenseStatus.ToString();
            if (!string.IsNullOrEmpty(ServerName))
            {
                text = ServerName + ": " + text;
            }
            if (Expires.HasValue)
            {
                text += " (expires " + Expires.Value.ToString("yyyy-MM-dd") + ")";
            }
            if (LicenseStatus != License2Status.Ok && !string.IsNullOrEmpty(Message))
            {
                text += " - " + Message;
            }
            return text;
        }

        private static string Combine(string baseUrl, string path)
        {
            return (baseUrl ?? "").TrimEnd('/') + "/" + path;
        }
    }
}
