/*
 * Checks the camera driver's authentication and SOAP building without any network. The digest
 * Authorization header is parsed back into its fields, and its response is recomputed here with
 * MD5. The ONVIF envelopes from SOAPEnvelopeHelper are loaded into XmlDocument so their
 * UsernameToken, action URL and element order can be inspected. Body and Md5 are the shared
 * helpers the facts use. The helper's credentials are static, so each token test sets them before
 * building its envelope.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using RenriLia.IPCamera.Driver.Helper;
using RenriLia.IPCamera.Driver.ONVIF;
using RenriLia.IPCamera.Driver.ONVIF.Helpers;
using Xunit;

namespace Devices.Tests
{
    /// <summary>The camera's authentication rules: HTTP digest (RFC 2617) and the WS-Security UsernameToken digest.</summary>
    public class IPCameraProtocolTests
    {
        [Fact]
        public void Digest_response_is_MD5_of_HA1_nonce_nc_cnonce_qop_and_HA2()
        {
            // RFC 2617 section 3.5's challenge; the cnonce is the helper's own.
            string header = DigestResponseHelper.GetDigestAuthorizationHeader(
                "realm=\"testrealm@host.com\", qop=\"auth,auth-int\", nonce=\"dcd98b7102dd2f0e8b11d0f600bfb0c093\"",
                "Mufasa", "Circle Of Life", "GET", "/dir/index.html");
            // Takes each name=value pair, quoted or not, and ends the value at a quote or comma,
            // so qop=auth gives "qop" -> "auth". ToDictionary throws on a repeated name, so a
            // header that names a field twice fails here.
            var p = Regex.Matches(header, "(\\w+)=\"?([^\",]*)\"?").Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);

            // Of the two qop values offered, "auth" is expected, so HA2 below hashes only the
            // method and URI, with no body hash.
            Assert.Equal("auth", p["qop"]);
            Assert.Equal("dcd98b7102dd2f0e8b11d0f600bfb0c093", p["nonce"]);
            // HA1 hashes user:realm:password and HA2 hashes method:uri. nc and cnonce are read
            // back from the header because the helper chooses them.
            string ha1 = Md5("Mufasa:testrealm@host.com:Circle Of Life");
            string ha2 = Md5("GET:/dir/index.html");
            Assert.Equal(Md5(ha1 + ":dcd98b7102dd2f0e8b11d0f600bfb0c093:" + p["nc"] + ":" + p["cnonce"] + ":auth:" + ha2), p["response"]);
        }

        [Fact]
        public void Digest_response_returns_the_challenges_opaque()
        {
            // RFC 2617 section 3.2.2: opaque comes back unchanged.
            string header = DigestResponseHelper.GetDigestAuthorizationHeader(
                "realm=\"testrealm@host.com\", qop=\"auth\", nonce=\"dcd98b7102dd2f0e8b11d0f600bfb0c093\", opaque=\"5ccc069c403ebaf9f0171e9517f40e41\"",
                "Mufasa", "Circle Of Life", "GET", "/dir/index.html");
            // Only the presence of the quoted opaque is checked, not where it sits among the
            // fields.
            Assert.Contains("opaque=\"5ccc069c403ebaf9f0171e9517f40e41\"", header);
        }

        [Fact]
        public void UsernameToken_password_is_Base64_SHA1_of_nonce_bytes_created_and_password()
        {
            // GetCapabilities below reads these credentials for its UsernameToken, so they must be
            // set before any envelope is built.
            SOAPEnvelopeHelper.SetSoapSettings("admin", "secret", true);
            // Random nonces: each byte value turns up, also those code page 1252 leaves unassigned.
            for (int i = 0; i < 50; i++)
            {
                // Each pass builds a fresh envelope, and the digest is recomputed from that
                // envelope's own Nonce and Created.
                var document = new XmlDocument();
                document.LoadXml(SOAPEnvelopeHelper.GetCapabilities(new Uri("http://127.0.0.1/onvif/device_service")).EnvelopeString);
                // Matches by local name, so the prefix the envelope uses does not matter. A
                // missing element makes SelectSingleNode return null and InnerText throw, which
                // fails the test.
                string Token(string name) => document.SelectSingleNode("//*[local-name()='UsernameToken']/*[local-name()='" + name + "']").InnerText;

                Assert.Equal("admin", Token("Username"));
                byte[] nonce = Convert.FromBase64String(Token("Nonce"));
                using var sha1 = SHA1.Create();
                // The raw decoded nonce bytes come first, then the UTF-8 bytes of Created followed
                // by the password. The Base64 of their SHA-1 must equal Password.
                string expected = Convert.ToBase64String(sha1.ComputeHash(nonce.Concat(Encoding.UTF8.GetBytes(Token("Created") + "secret")).ToArray()));
                Assert.Equal(expected, Token("Password"));
            }
        }

        [Fact]
        public void UsernameToken_and_its_children_are_in_the_WS_Security_namespace()
        {
            SOAPEnvelopeHelper.SetSoapSettings("admin", "secret", true);
            var document = new XmlDocument();
            document.LoadXml(SOAPEnvelopeHelper.GetCapabilities(new Uri("http://127.0.0.1/onvif/device_service")).EnvelopeString);
            var names = new XmlNamespaceManager(document.NameTable);
            // Matching by URI leaves the envelope free to choose its prefix, but each element must
            // be in this namespace and nested Security/UsernameToken/child.
            names.AddNamespace("wsse", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd");
            foreach (string name in new[] { "Username", "Password", "Nonce" })
            {
                Assert.NotNull(document.SelectSingleNode("//wsse:Security/wsse:UsernameToken/wsse:" + name, names));
            }
        }

        [Fact]
        public void Each_action_is_its_operations_namespace_and_name()
        {
            var uri = new Uri("http://127.0.0.1/onvif/service");
            // For every message, ActionUrl must equal the operation element's namespace, a slash
            // and its local name.
            foreach (var message in new[]
            {
                SOAPEnvelopeHelper.GetImagingSettings(uri, "VideoSource_1"), SOAPEnvelopeHelper.GetProfile("Profile_1", uri),
                SOAPEnvelopeHelper.PTZCreatePresetTour("Profile_1", uri), SOAPEnvelopeHelper.PTZGetConfigurations(uri),
                SOAPEnvelopeHelper.SetSystemDateTime(uri, "NTP", "UTC0", false), SOAPEnvelopeHelper.Reboot(uri),
                SOAPEnvelopeHelper.SetSystemFactoryDefault(uri), SOAPEnvelopeHelper.GetUsers(uri),
                SOAPEnvelopeHelper.SetUser(uri, "guest", "User", "pw"), SOAPEnvelopeHelper.CreateUsers(uri, "guest", "User", "pw"),
                SOAPEnvelopeHelper.DeleteUsers(uri, "guest"),
            })
            {
                // XmlDocument drops whitespace-only text by default, so the Body's first child is
                // the operation element itself.
                var operation = Body(message).FirstChild;
                Assert.Equal(operation.NamespaceURI + "/" + operation.LocalName, message.ActionUrl);
            }
        }

        [Fact]
        public void FindEvents_and_SetNTP_write_the_schemas_elements_in_its_order()
        {
            var uri = new Uri("http://127.0.0.1/onvif/service");
            // Only the names and order of the children are checked; the one-hour window just gives
            // FindEvents valid times.
            var find = Body(SOAPEnvelopeHelper.FindEvents(uri, "Recording_1", DateTime.UtcNow.AddHours(-1), DateTime.UtcNow)).FirstChild;
            Assert.Equal(new[] { "StartPoint", "EndPoint", "Scope", "SearchFilter", "IncludeStartState", "MaxMatches", "KeepAliveTime" },
                find.ChildNodes.Cast<XmlNode>().Select(x => x.LocalName));

            // With false and an IPv6 address, NTPManual must hold Type and then IPv6Address, and
            // nothing else.
            var manual = Body(SOAPEnvelopeHelper.SetNtp(uri, false, "2001:db8::1", "IPv6")).SelectSingleNode("//*[local-name()='NTPManual']");
            Assert.Equal(new[] { "Type", "IPv6Address" }, manual.ChildNodes.Cast<XmlNode>().Select(x => x.LocalName));
        }

        private static XmlNode Body(SOAPMessage message)
        {
            var document = new XmlDocument();
            document.LoadXml(message.EnvelopeString);
            // Looks up Body by local name in the SOAP 1.2 envelope namespace. [0] is null when
            // there is no Body.
            return document.GetElementsByTagName("Body", "http://www.w3.org/2003/05/soap-envelope")[0];
        }

        private static string Md5(string text)
        {
            using var md5 = MD5.Create();
            // Lowercase hex, two digits per byte. Encoding.ASCII turns any non-ASCII character
            // into '?' before hashing.
            return string.Concat(md5.ComputeHash(Encoding.ASCII.GetBytes(text)).Select(b => b.ToString("x2")));
        }
    }
}
