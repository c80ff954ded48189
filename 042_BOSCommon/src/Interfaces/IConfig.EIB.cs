namespace BOSCommon.Interfaces
{
    public partial interface IConfig
    {
        /// <summary>The configurator's certificate (its DER bytes) for the node sessions it opens (WebRTC); null when it has none.</summary>
        byte[] ConfigCertificateData { get; }
    }
}
