// Stands in for NSec.Cryptography's KeyCreationParameters.
namespace NSec.Cryptography
{
    /// <summary>Options for a created or imported key.</summary>
    public struct KeyCreationParameters
    {
        /// <summary>Whether the private key may be exported.</summary>
        public KeyExportPolicies ExportPolicy { get; set; }
    }
}
