using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using ICSharpCode.SharpZipLib;

namespace RenriLia.EIB.Config.Import
{
    /// <summary>
    /// Opens .knxproj archives, including password-protected ones whose project sits in an inner
    /// P-XXXX.zip.
    /// </summary>
    public static class KnxProjArchiveReader
    {
        /// <summary>
        ///   Schema versions below this value use the raw password string for the
        ///   protected inner archive. Version 21 and above derive the password
        ///   via <see cref="GenerateEts6ZipPassword"/>.
        /// </summary>
        public const int Ets6SchemaVersion = 21;

        /// <summary>
        /// These three values set the ETS6 password derivation; changing any of them gives a
        /// different inner-archive password and decryption fails.
        /// </summary>
        private const string _ets6PasswordSalt = "21.project.ets.knx.org";
        private const int _ets6PasswordIterations = 65536;
        private const int _ets6PasswordKeyLength = 32;

        /// <summary>
        /// Matches only a top-level entry with exactly four uppercase hex digits, e.g.
        /// "P-0A1F.zip"; lowercase hex or a folder prefix does not match.
        /// </summary>
        private static readonly Regex _projectArchiveEntryRegex = new Regex(@"^P-[0-9A-F]{4}\.zip$",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static readonly Regex _projectInfoEntryRegex = new Regex(@"^P-[0-9A-F]{4}\.info$",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Captures the number after "project/" in the xmlns attribute, e.g. xmlns=".../project/21"
        /// gives 21.
        /// </summary>
        private static readonly Regex _xmlnsSchemaRegex = new Regex(
            @"xmlns\s*=\s*""[^""]*?project/(\d+)""",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        ///   Returns true if the .knxproj outer archive holds a password-protected
        ///   project. A P-XXXX.info entry declaring IsPasswordProtected decides when
        ///   present; otherwise the presence of a P-XXXX.zip entry does.
        /// </summary>
        public static bool IsPasswordProtected(ZipArchive outer)
        {
            _ = outer ?? throw new ArgumentNullException(nameof(outer));

            var info = outer.Entries.FirstOrDefault(e => _projectInfoEntryRegex.IsMatch(e.FullName));

            if (info != null)
            {
                try
                {
                    using (var stream = info.Open())
                    using (var doc = JsonDocument.Parse(stream))
                    {
                        // Both spellings of the key are tried. A key set to false, or any non-true
                        // value, does not decide, so the check falls back to the inner-zip probe.
                        if (TryGetBooleanProperty(doc.RootElement, "IsPasswordProtected", out bool value)
                            || TryGetBooleanProperty(doc.RootElement, "isPasswordProtected", out value))
                        {
                            return value;
                        }
                    }
                }
                catch (JsonException)
                {
                    // Malformed .info — fall through to the inner-archive probe.
                }
            }

            // With no usable .info flag, a P-XXXX.zip entry alone marks the project as protected.
            return outer.Entries.Any(e => _projectArchiveEntryRegex.IsMatch(e.FullName));
        }

        /// <summary>
        ///   Reads the <c>xmlns</c> schema version declared in the outer knx_master.xml.
        ///   Returns 0 if the file is missing or no version is found. Versions older than
        ///   <see cref="Ets6SchemaVersion"/> use the legacy password; newer versions
        ///   require <see cref="GenerateEts6ZipPassword"/>.
        /// </summary>
        public static int GetSchemaVersion(ZipArchive outer)
        {
            if (outer == null) throw new ArgumentNullException(nameof(outer));

            var master = outer.Entries.FirstOrDefault(
                e => string.Equals(e.Name, "knx_master.xml", StringComparison.OrdinalIgnoreCase));

            if (master == null)
                return 0;

            // Only the first five lines are scanned for the schema declaration.
            using (var stream = master.Open())
            using (var reader = new StreamReader(stream, Encoding.UTF8, detectEncodingFromByteOrderMarks: true))
            {
                // If the declaration is not in these first lines, the result is 0, which selects
                // the legacy raw password.
                for (int i = 0; i < 5; i++)
                {
                    string line = reader.ReadLine();
                    if (line == null)
                        break;

                    Match m = _xmlnsSchemaRegex.Match(line);
                    if (m.Success && int.TryParse(m.Groups[1].Value, out int version))
                        return version;
                }

                return 0;
            }
        }

        /// <summary>
        ///   Derives the zip-cipher password from the plain project password.
        ///   The result is a Base64 string of 32 PBKDF2-SHA256 bytes computed over
        ///   <c>UTF-16-LE(password)</c> with the salt <c>21.project.ets.knx.org</c>
        ///   and 65536 iterations.
        /// </summary>
        public static string GenerateEts6ZipPassword(string password)
        {
            _ = password ?? throw new ArgumentNullException(nameof(password));

            // The salt is UTF-8 but the password is UTF-16-LE; both encodings must stay as they
            // are to reproduce the expected key.
            var salt = Encoding.UTF8.GetBytes(_ets6PasswordSalt);
            var pwBytes = Encoding.Unicode.GetBytes(password);

            byte[] hash = new Rfc2898DeriveBytes(
                pwBytes, salt,
                _ets6PasswordIterations,
                HashAlgorithmName.SHA256).GetBytes(
                _ets6PasswordKeyLength);

            // 32 bytes encode to a 44-character Base64 string, and that string is used as the zip
            // password.
            return Convert.ToBase64String(hash);
        }

        /// <summary>
        ///   Extracts the bytes of an entry from a (possibly password-protected) knxproj.
        ///   For non-protected projects, the outer entry is read directly. For
        ///   protected projects, the outer entry <c>P-XXXX.zip</c> is opened with
        ///   the password matching the schema version and the entry is then read.
        /// </summary>
        public static byte[] ReadEntry(Stream outerStream, string entryName, string password)
        {
            _ = outerStream ?? throw new ArgumentNullException(nameof(outerStream));
            if (string.IsNullOrEmpty(entryName))
                throw new ArgumentNullException(nameof(entryName));

            // leaveOpen keeps the caller's stream alive, because the caller owns it.
            using (var outer = new ZipArchive(outerStream, ZipArchiveMode.Read, leaveOpen: true))
            {
                if (!IsPasswordProtected(outer))
                {
                    var direct = outer.Entries.FirstOrDefault(
                        e => string.Equals(e.Name, entryName, StringComparison.OrdinalIgnoreCase));
                    // A missing entry returns null rather than throwing; only the file name is
                    // compared, ignoring case.
                    return direct == null ? null : ReadAll(direct);
                }

                var outerProtectedEntry = outer.Entries.FirstOrDefault(
                    e => _projectArchiveEntryRegex.IsMatch(e.FullName));

                if (outerProtectedEntry == null)
                    return null;

                // The inner archive is buffered into memory so it can be opened as a seekable
                // stream for SharpZipLib.
                byte[] encryptedInner;
                using (var entryStream = outerProtectedEntry.Open())
                using (var buffer = new MemoryStream())
                {
                    entryStream.CopyTo(buffer);
                    encryptedInner = buffer.ToArray();
                }

                int schemaVersion = GetSchemaVersion(outer);
                // A null password is treated as empty. Schema 0, meaning no version was found,
                // also takes the raw-password path.
                string zipEffectivePassword = schemaVersion < Ets6SchemaVersion
                    ? (password ?? string.Empty)
                    : GenerateEts6ZipPassword(password ?? string.Empty);

                try
                {
                    using (var bufferStream = new MemoryStream(encryptedInner))
                    using (var innerZip = new ICSharpCode.SharpZipLib.Zip.ZipFile(bufferStream))
                    {
                        innerZip.Password = zipEffectivePassword;

                        // The second argument makes the entry lookup ignore case, matching the
                        // unprotected path.
                        int idx = innerZip.FindEntry(entryName, true);
                        if (idx < 0)
                            return null;

                        using (var entryStream = innerZip.GetInputStream(idx))
                        using (var buffer = new MemoryStream())
                        {
                            entryStream.CopyTo(buffer);
                            return buffer.ToArray();
                        }
                    }
                }
                catch (SharpZipBaseException ex)
                {
                    // Any SharpZipLib failure, including a corrupt archive, is reported as a wrong
                    // password.
                    throw new InvalidDataException(
                        "Could not decrypt the protected KNX project with the supplied password.", ex);
                }
            }
        }

        private static bool TryGetBooleanProperty(JsonElement root, string propertyName, out bool value)
        {
            value = false;
            if (root.TryGetProperty(propertyName, out var element))
            {
                // Only a JSON true counts as present. false, strings and numbers all return false,
                // so the caller goes on to the next key.
                if (element.ValueKind == JsonValueKind.True)
                    return value = true;
            }
            return false;
        }

        private static byte[] ReadAll(ZipArchiveEntry entry)
        {
            using (var stream = entry.Open())
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }
    }
}
