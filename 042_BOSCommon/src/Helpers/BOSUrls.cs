using System;
using BOSCommon.Helpers.Cloud;
using BOSCommon.Helpers.Instance;

namespace BOSCommon.Helpers
{
    /// <summary>Addresses of the vendor's website and cloud API.</summary>
    public static class BOSUrls
    {
        /// <summary>The website the licence, register and download links point at (BOS_WEBSITE_URL, else GlobalVariables.WebsiteUrl).</summary>
        public static string WebsiteUrl
        {
            get
            {
                string configured = Environment.GetEnvironmentVariable("BOS_WEBSITE_URL");
                return (string.IsNullOrWhiteSpace(configured) ? GlobalVariables.WebsiteUrl : configured).TrimEnd('/');
            }
        }

        /// <summary>The vendor cloud's API.</summary>
        public static string APIUrl => CloudSettings.BaseUrl.ToString().TrimEnd('/');
    }
}
