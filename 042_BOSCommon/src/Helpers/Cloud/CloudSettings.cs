using System;

namespace BOSCommon.Helpers.Cloud
{
    /// <summary>Where the vendor cloud is: the BOS_CLOUD_URL setting, else the stand-in on 127.0.0.1.</summary>
    public static class CloudSettings
    {
        public const string UrlVariable = "BOS_CLOUD_URL";

        public const string DefaultUrl = "http://127.0.0.1:5080/";

        public static Uri BaseUrl
        {
            get
            {
                string configured = Environment.GetEnvironmentVariable(UrlVariable);
                string url = string.IsNullOrWhiteSpace(configured) ? DefaultUrl : configured;
                return new Uri(url.EndsWith("/") ? url : url + "/");
            }
        }
    }
}
