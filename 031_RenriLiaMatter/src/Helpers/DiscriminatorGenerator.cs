using System.Text;
using System.Security.Cryptography;

namespace RenriLia.Matter.Helpers
{
    /// <summary>
    /// Produces random commissioning discriminators from a cryptographic random source.
    /// </summary>
    public static class DiscriminatorGenerator
    {
        /// <summary>
        /// Generates a random commissioning discriminator (12-bit value)
        /// </summary>
        public static int GenerateRandomDiscriminator()
        {
            byte[] randomBytes = new byte[2]; // We only need 12 bits
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(randomBytes);
                // Two random bytes give 16 bits; masking with 0x0FFF keeps the low 12, so the
                // result always lies in 0..4095.
                return ((randomBytes[0] << 8) | randomBytes[1]) & 0x0FFF; // Mask to 12 bits
            }
        }
    }
}
