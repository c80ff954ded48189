// Stands in for NaCl.Core's ChaCha20Poly1305 (the package has no net48 build): the AEAD of RFC 8439
// (256-bit key, 96-bit nonce, 128-bit tag), computed by BouncyCastle. Only the members 024 calls.
using System;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;

namespace NaCl.Core
{
    /// <summary>
    /// ChaCha20-Poly1305 with detached tag: the ciphertext is as long as the plaintext and the
    /// 16-byte tag goes to its own buffer.
    /// </summary>
    public class ChaCha20Poly1305
    {
        private const int TagSize = 16;
        private readonly byte[] mKey;

        /// <param name="key">The 32-byte key.</param>
        public ChaCha20Poly1305(byte[] key)
        {
            if (key == null || key.Length != 32)
            {
                throw new CryptographicException("The key length in bytes must be 32.");
            }
            mKey = (byte[])key.Clone();
        }

        /// <summary>
        /// Encrypts plaintext into ciphertext (same length) and writes the tag; associatedData is
        /// authenticated but not encrypted (null = none).
        /// </summary>
        public void Encrypt(byte[] nonce, byte[] plaintext, byte[] ciphertext, byte[] tag, byte[] associatedData = null)
        {
            if (ciphertext.Length < plaintext.Length || tag.Length < TagSize)
            {
                throw new ArgumentException("The ciphertext or tag buffer is too small.");
            }
            var cipher = Create(true, nonce, associatedData);
            var output = new byte[cipher.GetOutputSize(plaintext.Length)];
            var length = cipher.ProcessBytes(plaintext, 0, plaintext.Length, output, 0);
            cipher.DoFinal(output, length);
            Buffer.BlockCopy(output, 0, ciphertext, 0, plaintext.Length);
            Buffer.BlockCopy(output, plaintext.Length, tag, 0, TagSize);
        }

        /// <summary>
        /// Checks the tag and decrypts ciphertext into plaintext; throws CryptographicException
        /// when the tag does not match (wrong key, nonce, data or associated data).
        /// </summary>
        public void Decrypt(byte[] nonce, byte[] ciphertext, byte[] tag, byte[] plaintext, byte[] associatedData = null)
        {
            if (plaintext.Length < ciphertext.Length || tag == null || tag.Length != TagSize)
            {
                throw new ArgumentException("The plaintext buffer is too small or the tag is not 16 bytes.");
            }
            var cipher = Create(false, nonce, associatedData);
            var input = new byte[ciphertext.Length + TagSize];
            Buffer.BlockCopy(ciphertext, 0, input, 0, ciphertext.Length);
            Buffer.BlockCopy(tag, 0, input, ciphertext.Length, TagSize);
            var output = new byte[cipher.GetOutputSize(input.Length)];
            try
            {
                var length = cipher.ProcessBytes(input, 0, input.Length, output, 0);
                cipher.DoFinal(output, length);
            }
            catch (InvalidCipherTextException ex)
            {
                throw new CryptographicException("The tag value could not be verified, or the decryption operation otherwise failed.", ex);
            }
            Buffer.BlockCopy(output, 0, plaintext, 0, ciphertext.Length);
        }

        private Org.BouncyCastle.Crypto.Modes.ChaCha20Poly1305 Create(bool encrypt, byte[] nonce, byte[] associatedData)
        {
            if (nonce == null || nonce.Length != 12)
            {
                throw new ArgumentException("The nonce length in bytes must be 12.");
            }
            var cipher = new Org.BouncyCastle.Crypto.Modes.ChaCha20Poly1305();
            cipher.Init(encrypt, new AeadParameters(new KeyParameter(mKey), TagSize * 8, nonce, associatedData));
            return cipher;
        }
    }
}
