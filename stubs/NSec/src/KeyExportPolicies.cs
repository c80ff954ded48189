// Stands in for NSec.Cryptography's KeyExportPolicies.
using System;

namespace NSec.Cryptography
{
    /// <summary>Whether a private key may leave the library.</summary>
    [Flags]
    public enum KeyExportPolicies
    {
        None = 0,
        AllowPlaintextExport = 1,
    }
}
