namespace BOSConfig
{
    public partial class ConfigPanel
    {
        /// <summary>The configurator keeps no certificate of its own: its WebRTC node sessions make no peer connection here.</summary>
        public byte[] ConfigCertificateData => null;
    }
}
