using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using BcX509 = Org.BouncyCastle.X509;

namespace BOSServer.Web
{
    /// <summary>
    /// The certificate of the server's https port: a self-signed RSA certificate made on the first
    /// start and kept as a PKCS#12 file in the data folder, so clients see the same one on every
    /// start.
    /// </summary>
    public static class ServerCertificate
    {
        /// <summary>File name of the certificate in the data folder.</summary>
        public const string FileName = "ServerCertificate.pfx";

        private const string Alias = "bOS Server";

        /// <summary>
        /// Reads the certificate from the folder, or makes and stores a new one when there is none.
        /// </summary>
        public static X509Certificate2 LoadOrCreate(string folder)
        {
            string file = Path.Combine(folder, FileName);
            if (!File.Exists(file))
            {
                Directory.CreateDirectory(folder);
                File.WriteAllBytes(file, CreatePkcs12());
            }

            return new X509Certificate2(File.ReadAllBytes(file), "", X509KeyStorageFlags.Exportable);
        }

        /// <summary>
        /// A new self-signed certificate for "CN=bOS Server", valid for 20 years, with its private
        /// key, as PKCS#12 bytes with an empty password.
        /// </summary>
        private static byte[] CreatePkcs12()
        {
            SecureRandom random = new SecureRandom();
            RsaKeyPairGenerator keyGenerator = new RsaKeyPairGenerator();
            keyGenerator.Init(new KeyGenerationParameters(random, 2048));
            AsymmetricCipherKeyPair keys = keyGenerator.GenerateKeyPair();

            X509Name name = new X509Name("CN=" + Alias);
            BcX509.X509V3CertificateGenerator generator = new BcX509.X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ProbablePrime(120, random));
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddYears(20));
            generator.SetPublicKey(keys.Public);
            BcX509.X509Certificate certificate = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keys.Private, random));

            Pkcs12Store store = new Pkcs12StoreBuilder().Build();
            store.SetKeyEntry(Alias, new AsymmetricKeyEntry(keys.Private), new[] { new X509CertificateEntry(certificate) });
            using (MemoryStream stream = new MemoryStream())
            {
                store.Save(stream, new char[0], random);
                return stream.ToArray();
            }
        }
    }
}
