// Stands in for NSec.Cryptography's KeyBlobFormat (the raw formats 024 uses).
namespace NSec.Cryptography
{
    /// <summary>How a key is laid out when imported or exported.</summary>
    public enum KeyBlobFormat
    {
        RawPrivateKey = -1,
        RawPublicKey = 1,
    }
}
