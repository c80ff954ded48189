namespace RenriLia.IPCamera.Driver.Helper
{
  using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// Builds a Digest Authorization header value from a raw challenge string and the caller's
/// credentials.
/// </summary>
public static class DigestResponseHelper
{

    // Function to get the  Authorization header 
    public static string GetDigestAuthorizationHeader(string challenge, string username, string password, string method, string uri)
    {
        // The challenge is parsed anew on every call, and nothing is cached between requests.
        DigestChallenge parsedChallenge = Parse(challenge);
        return GenerateDigestResponse(username, password, method, uri, parsedChallenge);
    }
    public static DigestChallenge Parse(string challenge)
    {
        var parameters = challenge.Split(',');
        // Splitting at the first '=' only keeps any '=' inside the value, such as base64 padding.
        // A name missing from the challenge gives null through ?. instead of throwing. The first
        // segment containing the name anywhere is the one taken.
        var realm = parameters.FirstOrDefault(p => p.Contains("realm"))?.Split(new[] { '=' }, 2)[1].Trim('"');
        var nonce = parameters.FirstOrDefault(p => p.Contains("nonce"))?.Split(new[] { '=' }, 2)[1].Trim('"');
        var qop = parameters.FirstOrDefault(p => p.Contains("qop"))?.Split(new[] { '=' }, 2)[1].Trim('"');
        var opaque = parameters.FirstOrDefault(p => p.Contains("opaque"))?.Split(new[] { '=' }, 2)[1].Trim('"');
       

       

        return new DigestChallenge(realm, nonce, qop) { Opaque = opaque };
    }

    public static string GenerateDigestResponse(string username, string password, string method, string uri, DigestChallenge challenge)
    {
        // 1. Hash the username, realm, and password using MD5
        string ha1 = ComputeMD5Hash(username + ":" + challenge.Realm + ":" + password);

        // 2. Hash the HTTP method and URI using MD5
        string ha2 = ComputeMD5Hash(method.ToUpper() + ":" + uri);

        string cnonce = GenerateRandomString(); // Generate a random string for cnonce
        // The same nc and cnonce strings go into both the hash and the header, so they must stay
        // identical. nc is written as eight hex digits.
        string nc = "00000001"; // Fixed nonce count

        // 3. Combine all hashed values and return the digest response
        string response = ComputeMD5Hash(ha1 + ":" + challenge.Nonce + ":" + nc + ":" + cnonce + ":auth:" + ha2);

        // Build the digest response string
        return $"Digest username=\"{username}\", realm=\"{challenge.Realm}\", nonce=\"{challenge.Nonce}\", uri=\"{uri}\"," +
               $"algorithm=\"MD5\", qop=" + challenge.Qop + $", nc={nc}, cnonce=\"{cnonce}\", response=\"{response}\"" +
               (challenge.Opaque != null ? $", opaque=\"{challenge.Opaque}\"" : "");
    }

    private static string ComputeMD5Hash(string input)
    {
        using (MD5 md5 = MD5.Create())
        {
            // Characters outside ASCII become '?' before hashing, so the credentials are hashed in
            // that form.
            byte[] inputBytes = Encoding.ASCII.GetBytes(input);
            byte[] hashBytes = md5.ComputeHash(inputBytes);

            // Convert hash bytes to hex string
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hashBytes)
            {
                // Lower-case "x2" gives two digits per byte, so a 16-byte MD5 becomes 32 hex
                // characters.
                sb.Append(b.ToString("x2")); // Convert to hex
            }
            return sb.ToString();
        }
    }

    private static string GenerateRandomString()
    {
        const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
        byte[] randomBytes = new byte[8];
        using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
        {
            rng.GetBytes(randomBytes);
        }
        // Each random byte picks one of 52 letters, so the cnonce is always 8 ASCII letters and
        // needs no escaping in the header.
        return new string(randomBytes.Select(b => chars[b % chars.Length]).ToArray());
    }
}

/// <summary>
/// Represents the parsed WWW-Authenticate Digest challenge.
/// </summary>
public class DigestChallenge
{
    /// <summary>
    /// Constructor class for DigestChallenge
    /// </summary>
    public DigestChallenge(string realm, string nonce, string qop)
    {
        Realm = realm;
        Nonce = nonce;
        Qop = qop;
    }

    /// <summary>
    /// specifies realm
    /// </summary>
    public string Realm { get; set; }
    /// <summary>
    /// specifies nonce
    /// </summary>
    public string Nonce { get; set; }
    /// <summary>
    /// specifies qop
    /// </summary> 
    public string Qop { get; set; }
    /// <summary>
    /// specifies opaque
    /// </summary>
    public string Opaque { get; set; }
}
}
