/*
 * Builds SOAP 1.2 request envelopes for ONVIF camera services: device, media, imaging, PTZ,
 * events, device IO, recording, search and replay. Each is wrapped in a SOAPMessage together with
 * a target URI and, for most requests, a SOAP action string. Every request builder first calls
 * GenerateBody, which creates the Envelope, Header and Body and hands back the Body for the
 * builder to fill; the finished document is then serialized with OuterXml. When SetSoapSettings
 * has turned digest on for the current thread, GenerateBody also adds a WS-Security UsernameToken
 * header built from a fresh random nonce, the current UTC time and that thread's password. The
 * credentials live in thread-static fields, so SetSoapSettings must run on the same thread before
 * the builders that should use them.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using System.Net;

namespace RenriLia.IPCamera.Driver.ONVIF.Helpers
{
    /// <summary>
    /// Holds no instance state; the only shared state is the three per-thread fields below, which
    /// GenerateBody and AddSecurityNode read at build time rather than when SetSoapSettings is
    /// called.
    /// </summary>
    public static class SOAPEnvelopeHelper
    {
        /// <summary>
        /// The credentials are only read when mUseDigest is true. With the defaults, no Security
        /// header is added at all. Each thread has its own settings, so each camera's client sets
        /// its own before building envelopes on a thread.
        /// </summary>
        [ThreadStatic] private static string mUsername;
        [ThreadStatic] private static string mPassword;
        /// <summary>
        /// A thread-static field starts at its type default on every thread, so a thread that never
        /// called SetSoapSettings reads false here and null for both credentials; GenerateBody
        /// checks this flag on each call.
        /// </summary>
        [ThreadStatic] private static bool mUseDigest;

        /// <summary>
        /// Invokes the GetCapabilities method on the device service
        /// </summary>
        public static SOAPMessage GetCapabilities(Uri deviceService)
        {
            XmlElement lBody;
            // GenerateBody returns the whole document and passes its Body element back through the
            // out parameter. Every element added below must be created from this same document,
            // because an XmlDocument will not accept a node created by another document.
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            // The element is created with a namespace but no prefix, so OuterXml writes it with a
            // default xmlns declaration. Category shares that namespace, so it needs no
            // declaration of its own.
            XmlElement lGetCapabilities = (XmlElement)lBody.AppendChild(lSOAPEnvelope.CreateElement("GetCapabilities", "http://www.onvif.org/ver10/device/wsdl"));
            XmlElement lCategory = (XmlElement)lGetCapabilities.AppendChild(lSOAPEnvelope.CreateElement("Category", "http://www.onvif.org/ver10/device/wsdl"));
            // The single value "All" is sent instead of naming one capability category.
            lCategory.InnerText = "All";

            // OuterXml contains no XML declaration, because none was ever added to the document.
            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/device/wsdl/GetCapabilities");
        }

        /// <summary>
        /// Invokes the GetDeviceInformation method on the device service
        /// </summary>
        public static SOAPMessage GetDeviceInformation(Uri deviceService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            // The request element has no children; the operation is sent without parameters.
            lBody.AppendChild(lSOAPEnvelope.CreateElement("GetDeviceInformation", "http://www.onvif.org/ver10/device/wsdl"));

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/device/wsdl/GetSystemDateAndTime"); // Using soap action from another function since there's a known issue
        }

        /// <summary>
        /// Invokes the GetSystemDateAndTime method on the device service
        /// </summary>
        public static SOAPMessage GetSystemDateAndTime(Uri deviceService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            // Same shape as GetDeviceInformation: an empty request element, with only the element
            // name and the action changed.
            lBody.AppendChild(lSOAPEnvelope.CreateElement("GetSystemDateAndTime", "http://www.onvif.org/ver10/device/wsdl"));

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/device/wsdl/GetSystemDateAndTime");
        }

        /// <summary>
        /// Invokes the SetSystemDateTime method on the device service
        /// </summary>
        public static SOAPMessage SetSystemDateTime(Uri deviceService, string dateTimeType, string timeZone, bool dayLightValue, DateTime? newUtc = null)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            // Create the SetSystemDateAndTime element
            XmlNode lSetSystemDateAndTime = lBody.AppendChild(lSOAPEnvelope.CreateElement("SetSystemDateAndTime", "http://www.onvif.org/ver10/device/wsdl"));

            // Create the DateTimeType element and set its text node (it will have no child nodes).
            XmlNode lOnvifDateTimeType = lSetSystemDateAndTime.AppendChild(lSOAPEnvelope.CreateElement("DateTimeType"));
            // dateTimeType is written exactly as given and is not checked here, so the caller must
            // pass the text the device expects for this field.
            lOnvifDateTimeType.InnerText = dateTimeType;

            // Create the DaylightSavings element and set its text node (it will have no child nodes).
            XmlNode lDaylightSavings = lSetSystemDateAndTime.AppendChild(lSOAPEnvelope.CreateElement("DaylightSavings"));
            // bool.ToString gives "True" or "False", and ToLower turns these into the xs:boolean
            // forms; for example, false is written as "false".
            lDaylightSavings.InnerText = dayLightValue.ToString().ToLower();

            // Create the TimeZone element and set its child node, TZ, and set the child nodes text node (it will have no child nodes).
            XmlElement lTimeZone = (XmlElement)lSetSystemDateAndTime.AppendChild(lSOAPEnvelope.CreateElement("TimeZone")).
                AppendChild(lSOAPEnvelope.CreateElement("TZ", "http://www.onvif.org/ver10/schema"));
            // The chained AppendChild returns the inner TZ element, not TimeZone, so lTimeZone is
            // TZ and receives the zone text. The outer TimeZone element is created without a
            // namespace.
            lTimeZone.InnerText = timeZone;

            // We we need to set the time ourselves.
            if (newUtc != null)
            {
                // UTCDateTime is appended after TimeZone, so the child order is DateTimeType,
                // DaylightSavings, TimeZone and then, only when a time is given, UTCDateTime.
                XmlElement lUTCDateTime = (XmlElement)lSetSystemDateAndTime.AppendChild(lSOAPEnvelope.CreateElement("UTCDateTime"));
                XmlElement lTime = (XmlElement)lUTCDateTime.AppendChild(lSOAPEnvelope.CreateElement("Time", "http://www.onvif.org/ver10/schema"));
                XmlElement lHour = (XmlElement)lTime.AppendChild(lSOAPEnvelope.CreateElement("Hour"));
                XmlElement lMinute = (XmlElement)lTime.AppendChild(lSOAPEnvelope.CreateElement("Minute"));
                XmlElement lSecond = (XmlElement)lTime.AppendChild(lSOAPEnvelope.CreateElement("Second"));
                XmlElement lDate = (XmlElement)lUTCDateTime.AppendChild(lSOAPEnvelope.CreateElement("Date", "http://www.onvif.org/ver10/schema"));
                XmlElement lYear = (XmlElement)lDate.AppendChild(lSOAPEnvelope.CreateElement("Year"));
                XmlElement lMonth = (XmlElement)lDate.AppendChild(lSOAPEnvelope.CreateElement("Month"));
                XmlElement lDay = (XmlElement)lDate.AppendChild(lSOAPEnvelope.CreateElement("Day"));

                // The numbers are written without zero padding and without any time-zone
                // conversion; a value of 07:05:09 gives Hour "7", Minute "5" and Second "9".
                // newUtc is known to be non-null inside this block, so the ?. only changes the
                // type and never yields an empty string.
                lHour.InnerText = $"{newUtc?.Hour}";
                lMinute.InnerText = $"{newUtc?.Minute}";
                lSecond.InnerText = $"{newUtc?.Second}";
                lYear.InnerText = $"{newUtc?.Year}";
                lMonth.InnerText = $"{newUtc?.Month}";
                lDay.InnerText = $"{newUtc?.Day}";
            }

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/device/wsdl/SetSystemDateAndTime");
        }


        /// <summary>
        /// Invokes the GetNetworkInterfaces method on the device service
        /// </summary>
        public static SOAPMessage GetNetworkInterfaces(Uri deviceService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            // Like the other parameterless getters, this sends an empty request element in the
            // device namespace.
            lBody.AppendChild(lSOAPEnvelope.CreateElement("GetNetworkInterfaces", "http://www.onvif.org/ver10/device/wsdl"));

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/device/wsdl/GetNetworkInterfaces");
        }

        /// <summary>
        /// Invokes the GetHostName method on the device service
        /// </summary>
        public static SOAPMessage GetHostName(Uri deviceService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            // The element and action use "GetHostname" with a lowercase n, whatever the method is
            // called.
            lBody.AppendChild(lSOAPEnvelope.CreateElement("GetHostname", "http://www.onvif.org/ver10/device/wsdl"));

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/device/wsdl/GetHostname");
        }

        /// <summary>
        /// Invokes the SetHostName method on the device service
        /// </summary>
        public static SOAPMessage SetHostName(Uri deviceService, string name)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            XmlElement lSetHostName = (XmlElement)lBody.AppendChild(lSOAPEnvelope.CreateElement("SetHostname", "http://www.onvif.org/ver10/device/wsdl"));
            // Name is created in the XML Schema namespace with an empty prefix. It is therefore
            // written with its own default namespace declaration rather than with the xsd prefix
            // that Body declares.
            XmlElement lName = (XmlElement)lSetHostName.AppendChild(lSOAPEnvelope.CreateElement("Name", "http://www.w3.org/2001/XMLSchema"));
            lName.InnerText = name;

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/device/wsdl/SetHostname");
        }

        /// <summary>
        /// Invokes the GetDNS method on the device service
        /// </summary>
        public static SOAPMessage GetDns(Uri deviceService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            lBody.AppendChild(lSOAPEnvelope.CreateElement("GetDNS", "http://www.onvif.org/ver10/device/wsdl"));

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/device/wsdl/GetDNS");
        }

        /// <summary>
        /// Builds SetDNS. FromDHCP is always written; DNSManual entries are added only when
        /// fromDHCP is false. dnsArray and dnsTypeArray are read at the same index, so dnsTypeArray
        /// needs at least as many entries as dnsArray.
        /// </summary>
        public static SOAPMessage SetDns(Uri deviceService, bool fromDHCP, string[] dnsArray, string[] dnsTypeArray)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            XmlNode lSetDns = lBody.AppendChild(lSOAPEnvelope.CreateElement("SetDNS", "http://www.onvif.org/ver10/device/wsdl"));
            XmlNode lFromDHCP = lSetDns.AppendChild(lSOAPEnvelope.CreateElement("FromDHCP"));
            lFromDHCP.InnerText = fromDHCP.ToString().ToLower();

            // With fromDHCP true neither array is touched, so both may be null or empty in that
            // case. With fromDHCP false and an empty dnsArray, only FromDHCP is sent.
            if (!fromDHCP)
            {
                for (int i = 0; i < dnsArray.Length; i++)
                {
                    string dnsType = dnsTypeArray[i];
                    XmlNode lDNSManual = lSetDns.AppendChild(lSOAPEnvelope.CreateElement("DNSManual"));

                    XmlNode lType = lDNSManual.AppendChild(lSOAPEnvelope.CreateElement("Type", "http://www.onvif.org/ver10/schema"));
                    // The address element name is built from the type, so type "IPv4" gives
                    // IPv4Address and "IPv6" gives IPv6Address. Type is appended first, which
                    // keeps Type ahead of the address element inside each DNSManual.
                    XmlNode lDnsAddress = lDNSManual.AppendChild(lSOAPEnvelope.CreateElement($"{dnsType}Address", "http://www.onvif.org/ver10/schema"));

                    // Type holds the type string unchanged, while the sibling element's name
                    // carries the "Address" suffix.
                    lType.InnerText = dnsType;
                    lDnsAddress.InnerText = dnsArray[i];
                }
            }
            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/device/wsdl/SetDNS");
        }

        /// <summary>
        /// Invokes the GetNTP method on the device service
        /// </summary>
        public static SOAPMessage GetNtp(Uri deviceService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            lBody.AppendChild(lSOAPEnvelope.CreateElement("GetNTP", "http://www.onvif.org/ver10/device/wsdl"));

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/device/wsdl/GetNTP");
        }

        /// <summary>
        /// Invokes the SetNTP method on the device service
        /// </summary>
        public static SOAPMessage SetNtp(Uri deviceService, bool fromDHCP, string ntpString, string ntpType)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            XmlNode lSetNTP = lBody.AppendChild(lSOAPEnvelope.CreateElement("SetNTP", "http://www.onvif.org/ver10/device/wsdl"));
            XmlNode lFromDHCP = lSetNTP.AppendChild(lSOAPEnvelope.CreateElement("FromDHCP"));
            lFromDHCP.InnerText = fromDHCP.ToString().ToLower();

            // NTPManual is written only when fromDHCP is false; when it is true, ntpString and
            // ntpType are ignored and only FromDHCP is sent.
            if (!fromDHCP)
            {
                XmlNode lNTPManual = lSetNTP.AppendChild(lSOAPEnvelope.CreateElement("NTPManual"));

                XmlNode lType = lNTPManual.AppendChild(lSOAPEnvelope.CreateElement("Type", "http://www.onvif.org/ver10/schema"));

                // The element name comes from the type. "DNS" becomes "DNSname", "IPv4" becomes
                // "IPv4Address" and "IPv6" becomes "IPv6Address". Any other type is used unchanged as
                // the element name.
                string extra = ntpType;
                if (ntpType == "DNS")
                    extra += "name";
                else if (ntpType == "IPv4" || ntpType == "IPv6")
                    extra += "Address";

                XmlNode lNtpAddress = lNTPManual.AppendChild(lSOAPEnvelope.CreateElement(extra, "http://www.onvif.org/ver10/schema"));

                // Type receives ntpType unchanged, while the name of the sibling element carries
                // the suffix chosen above.
                lType.InnerText = ntpType;
                lNtpAddress.InnerText = ntpString;
            }

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/device/wsdl/SetNTP");
        }

        /// <summary>
        /// Invokes the GetNetworkDefaultGateway method on the device service
        /// </summary>
        public static SOAPMessage GetNetworkDefaultGateway(Uri deviceService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            lBody.AppendChild(lSOAPEnvelope.CreateElement("GetNetworkDefaultGateway", "http://www.onvif.org/ver10/device/wsdl"));

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/device/wsdl/GetNetworkDefaultGateway");
        }

        /// <summary>
        /// Invokes the SetNetworkDefaultGateway method on the device service
        /// </summary>
        public static SOAPMessage SetNetworkDefaultGateway(Uri deviceService, string ipV4Gateway)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            // Create the SetNetworkDefaultGateway element
            XmlNode lSetNetworkDefaultGateway = lBody.AppendChild(lSOAPEnvelope.CreateElement("SetNetworkDefaultGateway", "http://www.onvif.org/ver10/device/wsdl"));

            // Create the IPv4Address element and its child node
            XmlElement lIPv4Address = (XmlElement)lSetNetworkDefaultGateway.
                AppendChild(lSOAPEnvelope.CreateElement("IPv4Address", "http://www.onvif.org/ver10/device/wsdl"));
            // Only one IPv4 gateway is sent, in an element in the device namespace; no IPv6
            // gateway element is written.
            lIPv4Address.InnerText = ipV4Gateway;

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/device/wsdl/SetNetworkDefaultGateway");
        }

        /// <summary>
        /// Invokes the GetDiscoveryMode method on the device service
        /// </summary>
        public static SOAPMessage GetDiscoveryMode(Uri deviceService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            lBody.AppendChild(lSOAPEnvelope.CreateElement("GetDiscoveryMode", "http://www.onvif.org/ver10/device/wsdl"));

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/device/wsdl/GetDiscoveryMode");
        }

        /// <summary>
        /// Invokes the SetDiscoveryMode method on the device service
        /// </summary>
        public static SOAPMessage SetDiscoveryMode(Uri deviceService, bool setToDiscoverable)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            // Create the SetDiscoveryMode element
            XmlNode lSetDiscoveryMode = lBody.AppendChild(lSOAPEnvelope.CreateElement("SetDiscoveryMode", "http://www.onvif.org/ver10/device/wsdl"));

            // Create the DiscoveryMode element and its text node
            XmlElement lDiscoveryMode = (XmlElement)lSetDiscoveryMode.
                AppendChild(lSOAPEnvelope.CreateElement("DiscoveryMode", "http://www.onvif.org/ver10/schema"));
            // DiscoveryMode is in the schema namespace, while the SetDiscoveryMode element around
            // it is in the device namespace.
            lDiscoveryMode.InnerText = setToDiscoverable ? "Discoverable" : "NonDiscoverable";

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/device/wsdl/SetDiscoveryMode");
        }

        /// <summary>
        /// Invokes the Reboot method on the device service
        /// </summary>
        public static SOAPMessage Reboot(Uri deviceService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            // The element and action are named SystemReboot; the request carries no parameters.
            lBody.AppendChild(lSOAPEnvelope.CreateElement("SystemReboot", "http://www.onvif.org/ver10/device/wsdl"));

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/device/wsdl/SystemReboot");
        }

        /// <summary>
        /// Invokes the SetSystemFactoryDefault method on the device service
        /// </summary>
        public static SOAPMessage SetSystemFactoryDefault(Uri deviceService, bool isHardReset = false)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            // Create the SetSystemFactoryDefault element
            XmlNode lSetSystemFactoryDefault = lBody.AppendChild(lSOAPEnvelope.CreateElement("SetSystemFactoryDefault", "http://www.onvif.org/ver10/device/wsdl"));

            // Create the FactoryDefault element
            XmlElement lFactoryDefault = (XmlElement)lSetSystemFactoryDefault.
                AppendChild(lSOAPEnvelope.CreateElement("FactoryDefault", "http://www.onvif.org/ver10/schema"));
            // With the default isHardReset of false, "Soft" is sent; "Hard" is sent only when the
            // caller passes true explicitly.
            lFactoryDefault.InnerText = isHardReset ? "Hard" : "Soft";

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/device/wsdl/SetSystemFactoryDefault");
        }

        /// <summary>
        /// Invokes the GetUsers method on the device service.
        /// </summary>
        public static SOAPMessage GetUsers(Uri deviceService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            lBody.AppendChild(lSOAPEnvelope.CreateElement("GetUsers", "http://www.onvif.org/ver10/device/wsdl"));

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/device/wsdl/GetUsers");
        }
        /// <summary>
        /// Builds SetUser with exactly one User entry, whose children are written in the order
        /// Username, Password, UserLevel. The password goes into the body as given, separately from
        /// any digest in the header.
        /// </summary>
        public static SOAPMessage SetUser(Uri deviceService, string username, string userRole, string password)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            XmlElement lSetUser = (XmlElement)lBody.AppendChild(lSOAPEnvelope.CreateElement("SetUser", "http://www.onvif.org/ver10/device/wsdl"));
            XmlNode lUser = lSetUser.AppendChild(lSOAPEnvelope.CreateElement("User"));

            XmlNode lUsername = lUser.AppendChild(lSOAPEnvelope.CreateElement("Username", "http://www.onvif.org/ver10/schema"));
            XmlNode lPassword = lUser.AppendChild(lSOAPEnvelope.CreateElement("Password", "http://www.onvif.org/ver10/schema"));
            XmlNode lUserLevel = lUser.AppendChild(lSOAPEnvelope.CreateElement("UserLevel", "http://www.onvif.org/ver10/schema"));

            lUsername.InnerText = username;
            lPassword.InnerText = password;
            // userRole is placed in UserLevel as given; it is not checked against any list of
            // levels here.
            lUserLevel.InnerText = userRole;

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/device/wsdl/SetUser");
        }

        /// <summary>
        /// Uses the same User layout as SetUser; only the wrapper element and the action differ.
        /// Each call creates one user.
        /// </summary>
        public static SOAPMessage CreateUsers(Uri deviceService, string username, string userRole, string password)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            XmlElement lCreateUsers = (XmlElement)lBody.AppendChild(lSOAPEnvelope.CreateElement("CreateUsers", "http://www.onvif.org/ver10/device/wsdl"));
            XmlNode lUser = lCreateUsers.AppendChild(lSOAPEnvelope.CreateElement("User"));

            XmlNode lUsername = lUser.AppendChild(lSOAPEnvelope.CreateElement("Username", "http://www.onvif.org/ver10/schema"));
            XmlNode lPassword = lUser.AppendChild(lSOAPEnvelope.CreateElement("Password", "http://www.onvif.org/ver10/schema"));
            XmlNode lUserLevel = lUser.AppendChild(lSOAPEnvelope.CreateElement("UserLevel", "http://www.onvif.org/ver10/schema"));

            lUsername.InnerText = username;
            lPassword.InnerText = password;
            lUserLevel.InnerText = userRole;

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/device/wsdl/CreateUsers");
        }

        /// <summary>
        /// Username here is created without a namespace, unlike the schema-namespace Username
        /// inside User in SetUser and CreateUsers.
        /// </summary>
        public static SOAPMessage DeleteUsers(Uri deviceService, string username)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            XmlElement lDeleteUsers = (XmlElement)lBody.AppendChild(lSOAPEnvelope.CreateElement("DeleteUsers", "http://www.onvif.org/ver10/device/wsdl"));
            XmlNode lUsername = lDeleteUsers.AppendChild(lSOAPEnvelope.CreateElement("Username"));
            lUsername.InnerText = username;

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/device/wsdl/DeleteUsers");
        }

        /// <summary>
        /// Invokes the GetOptions method on the Imaging webservice.
        /// </summary>
        public static SOAPMessage GetImagingOptions(Uri imagingServiceUri, string videoSourceToken)
        {
            // Imaging requests use the ver20 imaging namespace, and the message goes to the
            // imaging service URI passed in.
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            XmlElement lGetOptions = (XmlElement)lBody.AppendChild(lSOAPEnvelope.CreateElement("GetOptions", "http://www.onvif.org/ver20/imaging/wsdl"));
            XmlElement lVideoSourceToken = (XmlElement)lGetOptions.AppendChild(lSOAPEnvelope.CreateElement("VideoSourceToken", "http://www.onvif.org/ver20/imaging/wsdl"));
            lVideoSourceToken.InnerText = videoSourceToken;

            return new SOAPMessage(lSOAPEnvelope.OuterXml, imagingServiceUri, "http://www.onvif.org/ver20/imaging/wsdl/GetOptions");
        }

        /// <summary>
        /// Same shape as GetImagingOptions: a VideoSourceToken child in the imaging namespace, with
        /// only the request element and action changed.
        /// </summary>
        public static SOAPMessage GetImagingSettings(Uri imagingServiceUri, string videoSourceToken)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            XmlElement lGetImagingSettings = (XmlElement)lBody.AppendChild(lSOAPEnvelope.CreateElement("GetImagingSettings", "http://www.onvif.org/ver20/imaging/wsdl"));
            XmlElement lVideoSourceToken = (XmlElement)lGetImagingSettings.AppendChild(lSOAPEnvelope.CreateElement("VideoSourceToken", "http://www.onvif.org/ver20/imaging/wsdl"));
            lVideoSourceToken.InnerText = videoSourceToken;

            return new SOAPMessage(lSOAPEnvelope.OuterXml, imagingServiceUri, "http://www.onvif.org/ver20/imaging/wsdl/GetImagingSettings");
        }
        /// <summary>
        /// Invokes the GetSnapshotUri method on the media service
        /// </summary>
        public static SOAPMessage GetSnapshotUri(string mediaProfile, Uri mediaServiceUri)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            // Unlike most builders, these elements carry the "trt" prefix. They are serialized as
            // trt:GetSnapshotUri and trt:ProfileToken with an xmlns:trt declaration instead of a
            // default namespace.
            XmlElement lGetSnapshotUri = (XmlElement)lBody.AppendChild(lSOAPEnvelope.CreateElement("trt", "GetSnapshotUri", "http://www.onvif.org/ver10/media/wsdl"));
            XmlElement lProfileToken = (XmlElement)lGetSnapshotUri.AppendChild(lSOAPEnvelope.CreateElement("trt", "ProfileToken", "http://www.onvif.org/ver10/media/wsdl"));
            lProfileToken.InnerText = mediaProfile;

            return new SOAPMessage(lSOAPEnvelope.OuterXml, mediaServiceUri, "http://www.onvif.org/ver10/media/wsdl/GetSnapshotUri");
        }

        /// <summary>
        /// Invokes the GetProfiles method on the media service
        /// </summary>
        public static SOAPMessage GetProfiles(Uri mediaServiceUri)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            // Also uses the "trt" prefix, like GetSnapshotUri; the request has no children.
            lBody.AppendChild(lSOAPEnvelope.CreateElement("trt", "GetProfiles", "http://www.onvif.org/ver10/media/wsdl"));

            return new SOAPMessage(lSOAPEnvelope.OuterXml, mediaServiceUri, "http://www.onvif.org/ver10/media/wsdl/GetProfiles");
        }

        /// <summary>
        /// Invokes the GetStreamUri method on the media service
        /// </summary>
        public static SOAPMessage GetStreamUri(string mediaProfile, Uri mediaServiceUri)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            // StreamSetup is appended before ProfileToken, so it comes first in the request.
            // Stream, Transport and Protocol use the schema namespace, while StreamSetup and
            // ProfileToken use the media namespace.
            XmlElement lGetStreamUri = (XmlElement)lBody.AppendChild(lSOAPEnvelope.CreateElement("GetStreamUri", "http://www.onvif.org/ver10/media/wsdl"));
            XmlElement lStreamSetup = (XmlElement)lGetStreamUri.AppendChild(lSOAPEnvelope.CreateElement("StreamSetup", "http://www.onvif.org/ver10/media/wsdl"));
            XmlElement lStream = (XmlElement)lStreamSetup.AppendChild(lSOAPEnvelope.CreateElement("Stream", "http://www.onvif.org/ver10/schema"));
            XmlElement lTransport = (XmlElement)lStreamSetup.AppendChild(lSOAPEnvelope.CreateElement("Transport", "http://www.onvif.org/ver10/schema"));
            XmlElement lProtocol = (XmlElement)lTransport.AppendChild(lSOAPEnvelope.CreateElement("Protocol", "http://www.onvif.org/ver10/schema"));
            XmlElement lProfileToken = (XmlElement)lGetStreamUri.AppendChild(lSOAPEnvelope.CreateElement("ProfileToken", "http://www.onvif.org/ver10/media/wsdl"));

            // The setup is always unicast RTP over RTSP; the method has no parameter to choose
            // another stream type or protocol.
            lStream.InnerText = "RTP-Unicast";
            lProtocol.InnerText = "RTSP";
            lProfileToken.InnerText = mediaProfile;

            return new SOAPMessage(lSOAPEnvelope.OuterXml, mediaServiceUri, "http://www.onvif.org/ver10/media/wsdl/GetStreamUri");
        }

        /// <summary>
        /// Requests a single profile by its token; GetProfiles, by contrast, sends no token.
        /// </summary>
        public static SOAPMessage GetProfile(string mediaProfileToken, Uri mediaServiceUri)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            XmlElement lGetProfile = (XmlElement)lBody.AppendChild(lSOAPEnvelope.CreateElement("GetProfile", "http://www.onvif.org/ver10/media/wsdl"));
            XmlElement lProfileToken = (XmlElement)lGetProfile.AppendChild(lSOAPEnvelope.CreateElement("ProfileToken", "http://www.onvif.org/ver10/media/wsdl"));
            lProfileToken.InnerText = mediaProfileToken;

            return new SOAPMessage(lSOAPEnvelope.OuterXml, mediaServiceUri, "http://www.onvif.org/ver10/media/wsdl/GetProfile");
        }

        /// <summary>
        /// Invokes the ContinuousMove method on the PTZ service
        /// </summary>
        public static SOAPMessage PTZContinuousMove(string mediaProfile, Uri deviceService, double x, double y, double zoom)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            XmlElement lContinuousMove = (XmlElement)lBody.AppendChild(lSOAPEnvelope.CreateElement("ContinuousMove", "http://www.onvif.org/ver20/ptz/wsdl"));
            XmlElement lProfileToken = (XmlElement)lContinuousMove.AppendChild(lSOAPEnvelope.CreateElement("ProfileToken", "http://www.onvif.org/ver20/ptz/wsdl"));
            XmlElement lVelocity = (XmlElement)lContinuousMove.AppendChild(lSOAPEnvelope.CreateElement("Velocity", "http://www.onvif.org/ver20/ptz/wsdl"));
            // Pan and tilt go into the x and y attributes of PanTilt and zoom into the x attribute
            // of Zoom; none of these elements has text content.
            XmlElement lPanTilt = (XmlElement)lVelocity.AppendChild(lSOAPEnvelope.CreateElement("PanTilt", "http://www.onvif.org/ver10/schema"));
            XmlElement lZoom = (XmlElement)lVelocity.AppendChild(lSOAPEnvelope.CreateElement("Zoom", "http://www.onvif.org/ver10/schema"));
            XmlElement lTimeout = (XmlElement)lContinuousMove.AppendChild(lSOAPEnvelope.CreateElement("Timeout", "http://www.onvif.org/ver20/ptz/wsdl"));

            lProfileToken.InnerText = mediaProfile;
            // InvariantCulture keeps a dot as the decimal separator. For example, 0.5 is written
            // as "0.5" even when the current culture would format it as "0,5".
            lPanTilt.SetAttribute("x", x.ToString(CultureInfo.InvariantCulture));
            lPanTilt.SetAttribute("y", y.ToString(CultureInfo.InvariantCulture));
            lZoom.SetAttribute("x", zoom.ToString(CultureInfo.InvariantCulture));
            // PT20S is an ISO 8601 duration of twenty seconds, and the same value is sent on every
            // call.
            lTimeout.InnerText = "PT20S";

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver20/ptz/wsdl/ContinuousMove");
        }

        /// <summary>
        /// Invokes the Stop method on the PTZ service
        /// </summary>
        public static SOAPMessage PTZStop(string mediaProfile, Uri deviceService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            // Only the profile token is sent; no PanTilt or Zoom flags are added, so the request
            // names neither axis.
            XmlElement lStop = (XmlElement)lBody.AppendChild(lSOAPEnvelope.CreateElement("Stop", "http://www.onvif.org/ver20/ptz/wsdl"));
            XmlElement lProfileToken = (XmlElement)lStop.AppendChild(lSOAPEnvelope.CreateElement("ProfileToken", "http://www.onvif.org/ver20/ptz/wsdl"));

            lProfileToken.InnerText = mediaProfile;

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver20/ptz/wsdl/Stop");
        }

        /// <summary>
        /// Invokes the PTZGetPresets method on the PTZ service
        /// </summary>
        public static SOAPMessage PTZGetPresets(string mediaProfile, Uri deviceService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            XmlElement lStop = (XmlElement)lBody.AppendChild(lSOAPEnvelope.CreateElement("GetPresets", "http://www.onvif.org/ver20/ptz/wsdl"));
            XmlElement lProfileToken = (XmlElement)lStop.AppendChild(lSOAPEnvelope.CreateElement("ProfileToken", "http://www.onvif.org/ver20/ptz/wsdl"));

            lProfileToken.InnerText = mediaProfile;

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver20/ptz/wsdl/GetPresets");
        }

        /// <summary>
        /// Invokes the GotoPreset method on the PTZ service
        /// </summary>
        public static SOAPMessage PTZGotoPreset(string mediaProfile, string presetToken, double movingSpeed, Uri deviceService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            XmlElement lGotoPreset = (XmlElement)lBody.AppendChild(lSOAPEnvelope.CreateElement("GotoPreset", "http://www.onvif.org/ver20/ptz/wsdl"));
            XmlElement lProfileToken = (XmlElement)lGotoPreset.AppendChild(lSOAPEnvelope.CreateElement("ProfileToken", "http://www.onvif.org/ver20/ptz/wsdl"));
            XmlElement lPresetToken = (XmlElement)lGotoPreset.AppendChild(lSOAPEnvelope.CreateElement("PresetToken", "http://www.onvif.org/ver20/ptz/wsdl"));
            XmlElement lSpeed = (XmlElement)lGotoPreset.AppendChild(lSOAPEnvelope.CreateElement("Speed", "http://www.onvif.org/ver20/ptz/wsdl"));
            XmlElement lPanTilt = (XmlElement)lSpeed.AppendChild(lSOAPEnvelope.CreateElement("PanTilt", "http://www.onvif.org/ver10/schema"));
            XmlElement lZoom = (XmlElement)lSpeed.AppendChild(lSOAPEnvelope.CreateElement("Zoom", "http://www.onvif.org/ver10/schema"));

            lProfileToken.InnerText = mediaProfile;
            lPresetToken.InnerText = presetToken;
            // One speed value drives pan, tilt and zoom alike; for example, movingSpeed 0.5 writes
            // "0.5" into PanTilt x, PanTilt y and Zoom x. The elements are ordered ProfileToken,
            // PresetToken, Speed.
            lPanTilt.SetAttribute("x", movingSpeed.ToString(CultureInfo.InvariantCulture));
            lPanTilt.SetAttribute("y", movingSpeed.ToString(CultureInfo.InvariantCulture));
            lZoom.SetAttribute("x", movingSpeed.ToString(CultureInfo.InvariantCulture));

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver20/ptz/wsdl/GotoPreset");
        }

        /// <summary>
        /// Invokes the SetPreset method on the PTZ service
        /// </summary>
        public static SOAPMessage PTZSetPreset(string mediaProfile, string presetToken, string presetName, Uri deviceService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            XmlElement lSetPreset = (XmlElement)lBody.AppendChild(lSOAPEnvelope.CreateElement("SetPreset", "http://www.onvif.org/ver20/ptz/wsdl"));
            XmlElement lProfileToken = (XmlElement)lSetPreset.AppendChild(lSOAPEnvelope.CreateElement("ProfileToken", "http://www.onvif.org/ver20/ptz/wsdl"));
            lProfileToken.InnerText = mediaProfile;

            // PresetToken is left out only when presetToken is exactly the empty string; any other
            // value, including whitespace, is sent. Because the optional element is appended
            // between the two others, the order stays ProfileToken, PresetToken, PresetName.
            if (presetToken != "")
            {
                XmlElement lPresetToken = (XmlElement)lSetPreset.AppendChild(lSOAPEnvelope.CreateElement("PresetToken", "http://www.onvif.org/ver20/ptz/wsdl"));
                lPresetToken.InnerText = presetToken;
            }
            XmlElement lPresetName = (XmlElement)lSetPreset.AppendChild(lSOAPEnvelope.CreateElement("PresetName", "http://www.onvif.org/ver20/ptz/wsdl"));
            lPresetName.InnerText = presetName;

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver20/ptz/wsdl/SetPreset");
        }

        /// <summary>
        /// Invokes the RemovePreset method on the PTZ service
        /// </summary>
        public static SOAPMessage PTZRemovePreset(string mediaProfile, string presetToken, Uri deviceService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            XmlElement lRemovePreset = (XmlElement)lBody.AppendChild(lSOAPEnvelope.CreateElement("RemovePreset", "http://www.onvif.org/ver20/ptz/wsdl"));
            XmlElement lProfileToken = (XmlElement)lRemovePreset.AppendChild(lSOAPEnvelope.CreateElement("ProfileToken", "http://www.onvif.org/ver20/ptz/wsdl"));
            lProfileToken.InnerText = mediaProfile;
            // Both tokens are always sent, and ProfileToken precedes PresetToken.
            XmlElement lPresetToken = (XmlElement)lRemovePreset.AppendChild(lSOAPEnvelope.CreateElement("PresetToken", "http://www.onvif.org/ver20/ptz/wsdl"));
            lPresetToken.InnerText = presetToken;

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver20/ptz/wsdl/RemovePreset");
        }

        /// <summary>
        /// Invokes the SetHomePosition method on the PTZ service
        /// </summary>
        public static SOAPMessage PTZSetHomePosition(string mediaProfile, Uri deviceService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            XmlElement lSetHomePosition = (XmlElement)lBody.AppendChild(lSOAPEnvelope.CreateElement("SetHomePosition", "http://www.onvif.org/ver20/ptz/wsdl"));
            // Only the profile token is sent; the current position is not included in the request.
            XmlElement lProfileToken = (XmlElement)lSetHomePosition.AppendChild(lSOAPEnvelope.CreateElement("ProfileToken", "http://www.onvif.org/ver20/ptz/wsdl"));

            lProfileToken.InnerText = mediaProfile;

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver20/ptz/wsdl/SetHomePosition");
        }

        /// <summary>
        /// Invokes the GotoHomePosition method on the PTZ service
        /// </summary>
        public static SOAPMessage PTZGotoHomePosition(string mediaProfile, double movingSpeed, Uri deviceService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            XmlElement lGotoHomePosition = (XmlElement)lBody.AppendChild(lSOAPEnvelope.CreateElement("GotoHomePosition", "http://www.onvif.org/ver20/ptz/wsdl"));
            XmlElement lProfileToken = (XmlElement)lGotoHomePosition.AppendChild(lSOAPEnvelope.CreateElement("ProfileToken", "http://www.onvif.org/ver20/ptz/wsdl"));
            XmlElement lSpeed = (XmlElement)lGotoHomePosition.AppendChild(lSOAPEnvelope.CreateElement("Speed", "http://www.onvif.org/ver20/ptz/wsdl"));
            XmlElement lPanTilt = (XmlElement)lSpeed.AppendChild(lSOAPEnvelope.CreateElement("PanTilt", "http://www.onvif.org/ver10/schema"));
            XmlElement lZoom = (XmlElement)lSpeed.AppendChild(lSOAPEnvelope.CreateElement("Zoom", "http://www.onvif.org/ver10/schema"));

            lProfileToken.InnerText = mediaProfile;
            // Uses the same single-speed scheme as PTZGotoPreset; for example, 1.0 is written as
            // "1" in all three attributes.
            lPanTilt.SetAttribute("x", movingSpeed.ToString(CultureInfo.InvariantCulture));
            lPanTilt.SetAttribute("y", movingSpeed.ToString(CultureInfo.InvariantCulture));
            lZoom.SetAttribute("x", movingSpeed.ToString(CultureInfo.InvariantCulture));

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver20/ptz/wsdl/GotoHomePosition");
        }

        /// <summary>
        /// Invokes the PTZGetConfigurations method on the PTZ service
        /// </summary>
        public static SOAPMessage PTZGetConfigurations(Uri deviceService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            // No profile token is sent, unlike most other PTZ requests in this class.
            lBody.AppendChild(lSOAPEnvelope.CreateElement("GetConfigurations", "http://www.onvif.org/ver20/ptz/wsdl"));

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver20/ptz/wsdl/GetConfigurations");
        }
        /// <summary>
        /// Invokes the CreatePresetTour method on the device service
        /// </summary>
        public static SOAPMessage PTZCreatePresetTour(string mediaProfile, Uri deviceService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            // Only the profile token is sent; no tour name or steps are included in this request.
            XmlElement lCreatePresetTour = (XmlElement)lBody.AppendChild(lSOAPEnvelope.CreateElement("CreatePresetTour", "http://www.onvif.org/ver20/ptz/wsdl"));
            XmlElement lProfileToken = (XmlElement)lCreatePresetTour.AppendChild(lSOAPEnvelope.CreateElement("ProfileToken", "http://www.onvif.org/ver20/ptz/wsdl"));

            lProfileToken.InnerText = mediaProfile;

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver20/ptz/wsdl/CreatePresetTour");
        }

        /// <summary>
        /// Invokes the GetPresetTours method on the device service
        /// </summary>
        public static SOAPMessage PTZGetPresetTours(string mediaProfile, Uri deviceService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            XmlElement lGetPresetTours = (XmlElement)lBody.AppendChild(lSOAPEnvelope.CreateElement("GetPresetTours", "http://www.onvif.org/ver20/ptz/wsdl"));
            XmlElement lProfileToken = (XmlElement)lGetPresetTours.AppendChild(lSOAPEnvelope.CreateElement("ProfileToken", "http://www.onvif.org/ver20/ptz/wsdl"));


            lProfileToken.InnerText = mediaProfile;

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver20/ptz/wsdl/GetPresetTours");
        }

        /// <summary>
        /// Invokes the OperatePresetTour method on the device service
        /// </summary>
        public static SOAPMessage PTZStartPresetTour(string mediaProfile, string tourToken, Uri deviceService)
        {
            // Starting and stopping both go through PTZOperatePresetTour, and the bool argument
            // selects the Operation text.
            return PTZOperatePresetTour(mediaProfile, tourToken, true, deviceService);
        }

        /// <summary>
        /// Invokes the OperatePresetTour method on the device service.
        /// </summary>
        public static SOAPMessage PTZStopPresetTour(string mediaProfile, string tourToken, Uri deviceService)
        {
            return PTZOperatePresetTour(mediaProfile, tourToken, false, deviceService);
        }

        /// <summary>
        /// Shared builder for OperatePresetTour, with children ordered ProfileToken,
        /// PresetTourToken, Operation. start true writes "Start" and false writes "Stop"; no other
        /// operation can be produced here.
        /// </summary>
        private static SOAPMessage PTZOperatePresetTour(string mediaProfile, string tourToken, bool start, Uri deviceService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            XmlElement lOperatePresetTour = (XmlElement)lBody.AppendChild(lSOAPEnvelope.CreateElement("OperatePresetTour", "http://www.onvif.org/ver20/ptz/wsdl"));
            XmlElement lProfileToken = (XmlElement)lOperatePresetTour.AppendChild(lSOAPEnvelope.CreateElement("ProfileToken", "http://www.onvif.org/ver20/ptz/wsdl"));
            XmlElement lPresetTourToken = (XmlElement)lOperatePresetTour.AppendChild(lSOAPEnvelope.CreateElement("PresetTourToken", "http://www.onvif.org/ver20/ptz/wsdl"));
            XmlElement lOperation = (XmlElement)lOperatePresetTour.AppendChild(lSOAPEnvelope.CreateElement("Operation", "http://www.onvif.org/ver20/ptz/wsdl"));

            lProfileToken.InnerText = mediaProfile;
            lPresetTourToken.InnerText = tourToken;
            lOperation.InnerText = start ? "Start" : "Stop";

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver20/ptz/wsdl/OperatePresetTour");
        }

        /// <summary>
        /// Invokes the CreatePullPointSubscription method on the event service
        /// </summary>
        public static SOAPMessage CreatePullPointSubscription(Uri eventService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            XmlElement lCreatePullPointSubscription = (XmlElement)lBody.AppendChild(lSOAPEnvelope.CreateElement("CreatePullPointSubscription", "http://www.onvif.org/ver10/events/wsdl"));
            XmlElement lInitialTerminationTime = (XmlElement)lCreatePullPointSubscription.AppendChild(lSOAPEnvelope.CreateElement("InitialTerminationTime", "http://www.onvif.org/ver10/events/wsdl"));

            // PT60S is an ISO 8601 duration of sixty seconds and is fixed for every call.
            lInitialTerminationTime.InnerText = "PT60S";

            // The action argument is null here and in the PullMessages, RenewSubscription and
            // Unsubscribe builders, unlike the other requests in this class.
            return new SOAPMessage(lSOAPEnvelope.OuterXml, eventService, null);
        }

        /// <summary>
        /// Invokes the PullMessages method on the event service
        /// </summary>
        public static SOAPMessage PullMessages(Uri subscriptionAddress)
        {
            // The message is sent to the subscription address passed in, not to the event service
            // URI used by CreatePullPointSubscription.
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            XmlElement lPullMessages = (XmlElement)lBody.AppendChild(lSOAPEnvelope.CreateElement("PullMessages", "http://www.onvif.org/ver10/events/wsdl"));
            XmlElement lTimeout = (XmlElement)lPullMessages.AppendChild(lSOAPEnvelope.CreateElement("Timeout", "http://www.onvif.org/ver10/events/wsdl"));
            XmlElement lMessageLimit = (XmlElement)lPullMessages.AppendChild(lSOAPEnvelope.CreateElement("MessageLimit", "http://www.onvif.org/ver10/events/wsdl"));

            // Timeout is a ten-second ISO 8601 duration and MessageLimit allows up to 1024
            // messages in one reply; both values are fixed for every call.
            lTimeout.InnerText = "PT10S";
            lMessageLimit.InnerText = "1024";

            return new SOAPMessage(lSOAPEnvelope.OuterXml, subscriptionAddress, null);
        }

        /// <summary>
        /// Invokes the Renew method on the event service
        /// </summary>
        public static SOAPMessage RenewSubscription(Uri subscriptionAddress)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            // Renew and Unsubscribe use the OASIS WS-BaseNotification namespace rather than an
            // ONVIF one.
            XmlElement lRenew = (XmlElement)lBody.AppendChild(lSOAPEnvelope.CreateElement("Renew", "http://docs.oasis-open.org/wsn/b-2"));
            XmlElement lTerminationTime = (XmlElement)lRenew.AppendChild(lSOAPEnvelope.CreateElement("TerminationTime", "http://docs.oasis-open.org/wsn/b-2"));

            // PT10M is a relative duration of ten minutes, not an absolute termination time.
            lTerminationTime.InnerText = "PT10M";

            return new SOAPMessage(lSOAPEnvelope.OuterXml, subscriptionAddress, null);
        }

        /// <summary>
        /// Invokes the unsubscribe method on the event service
        /// </summary>
        public static SOAPMessage Unsubscribe(Uri subscriptionAddress)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            // The body names no subscription; the only thing that differs from one subscription to
            // another is the address passed in.
            lBody.AppendChild(lSOAPEnvelope.CreateElement("Unsubscribe", "http://docs.oasis-open.org/wsn/b-2"));

            return new SOAPMessage(lSOAPEnvelope.OuterXml, subscriptionAddress, null);
        }
        /// <summary>
        /// Sent to the URI passed as IOService and uses the deviceIO namespace; the request has no
        /// children.
        /// </summary>
        public static SOAPMessage GetVideoSources(Uri IOService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            lBody.AppendChild(lSOAPEnvelope.CreateElement("GetVideoSources", "http://www.onvif.org/ver10/deviceIO/wsdl"));

            return new SOAPMessage(lSOAPEnvelope.OuterXml, IOService, "http://www.onvif.org/ver10/deviceIO/wsdl/GetVideoSources");
        }
        #region ReplayService

        /// <summary>
        /// Uses the recording namespace, while the URI is whatever the caller passes as
        /// deviceService.
        /// </summary>
        public static SOAPMessage GetRecordings(Uri deviceService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            lBody.AppendChild(lSOAPEnvelope.CreateElement("GetRecordings", "http://www.onvif.org/ver10/recording/wsdl"));

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/recording/wsdl/GetRecordings");
        }
        public static SOAPMessage GetRecordingSummary(Uri deviceService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            // Uses the search namespace, as do GetRecordingInformation, FindEvents and
            // GetEventSearchResults.
            lBody.AppendChild(lSOAPEnvelope.CreateElement("GetRecordingSummary", "http://www.onvif.org/ver10/search/wsdl"));

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/search/wsdl/GetRecordingSummary");
        }

        public static SOAPMessage GetRecordingInformation(Uri deviceService, string recordingToken)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            XmlElement lGetRecordingInformation = (XmlElement)lBody.AppendChild(lSOAPEnvelope.CreateElement("GetRecordingInformation", "http://www.onvif.org/ver10/search/wsdl"));
            // RecordingToken uses the schema namespace, while its parent uses the search
            // namespace.
            XmlNode lrecordingToken = lGetRecordingInformation.AppendChild(lSOAPEnvelope.CreateElement("RecordingToken", "http://www.onvif.org/ver10/schema"));
            lrecordingToken.InnerText = recordingToken;

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/search/wsdl/GetRecordingInformation");
        }
        public static SOAPMessage FindEvents(Uri deviceService, string recordingToken, DateTime startTime, DateTime? endTime = null)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);
            // Children are appended in the order StartPoint, Scope, SearchFilter,
            // IncludeStartState, MaxMatches, KeepAliveTime, and IncludedRecordings is nested in
            // Scope. SearchFilter is left empty.
            XmlNode lFindEvents = lBody.AppendChild(lSOAPEnvelope.CreateElement("FindEvents", "http://www.onvif.org/ver10/search/wsdl"));
            XmlNode lStartPoint = lFindEvents.AppendChild(lSOAPEnvelope.CreateElement("StartPoint", "http://www.w3.org/2001/XMLSchema"));
            XmlNode lScope = lFindEvents.AppendChild(lSOAPEnvelope.CreateElement("Scope", "http://www.onvif.org/ver10/schema"));
            XmlNode lSearchFilterFindEvents = lFindEvents.AppendChild(lSOAPEnvelope.CreateElement("SearchFilter", "http://www.onvif.org/ver10/schema"));
            XmlNode lIncludeStartState = lFindEvents.AppendChild(lSOAPEnvelope.CreateElement("IncludeStartState", "http://www.w3.org/2001/XMLSchema"));
            XmlNode lMaxMatches = lFindEvents.AppendChild(lSOAPEnvelope.CreateElement("MaxMatches", "http://www.w3.org/2001/XMLSchema"));
            XmlNode lKeepAliveTime = lFindEvents.AppendChild(lSOAPEnvelope.CreateElement("KeepAliveTime", "http://www.w3.org/2001/XMLSchema"));
            XmlNode lIncludedRecordings = lScope.AppendChild(lSOAPEnvelope.CreateElement("IncludedRecordings", "http://www.onvif.org/ver10/schema"));

            // The "o" round-trip format writes seven fractional digits and a suffix taken from
            // DateTime.Kind: "Z" for Utc, an offset such as +02:00 for Local, and nothing for
            // Unspecified. The caller therefore controls the zone marker through the Kind of
            // startTime and endTime.
            lStartPoint.InnerText = startTime.ToString("o");
            if (endTime.HasValue)
            {
                // The optional EndPoint goes right after StartPoint, before Scope.
                XmlNode lEndPointFindEvents = lFindEvents.InsertAfter(lSOAPEnvelope.CreateElement("EndPoint", "http://www.w3.org/2001/XMLSchema"), lStartPoint);
                lEndPointFindEvents.InnerText = endTime.Value.ToString("o");
            }
            // Only one recording token is placed in IncludedRecordings.
            lIncludedRecordings.InnerText = recordingToken;
            lIncludeStartState.InnerText = "false";
            // The limit of 10 matches, the excluded start state and the one-minute keep-alive
            // (PT1M) are fixed values, not parameters.
            lMaxMatches.InnerText = "10";
            lKeepAliveTime.InnerText = "PT1M";

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/search/wsdl/FindEvents");
        }
        public static SOAPMessage GetEventSearchResults(Uri deviceService, string searchToken)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);
            XmlNode lGetEventSearchResults = lBody.AppendChild(lSOAPEnvelope.CreateElement("GetEventSearchResults", "http://www.onvif.org/ver10/search/wsdl"));
            // searchToken is copied into SearchToken as given, in the schema namespace.
            XmlNode lSearchToken = lGetEventSearchResults.AppendChild(lSOAPEnvelope.CreateElement("SearchToken", "http://www.onvif.org/ver10/schema"));
            lSearchToken.InnerText = searchToken;

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/search/wsdl/GetEventSearchResults");
        }
        public static SOAPMessage GetReplayUri(Uri deviceService, string recordingToken)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);
            XmlNode lGetReplayUri = lBody.AppendChild(lSOAPEnvelope.CreateElement("GetReplayUri", "http://www.onvif.org/ver10/replay/wsdl"));

            // Here StreamSetup and RecordingToken are in the schema namespace, whereas
            // GetStreamUri puts StreamSetup and ProfileToken in the media namespace.
            XmlNode lStreamSetup = lGetReplayUri.AppendChild(lSOAPEnvelope.CreateElement("StreamSetup", "http://www.onvif.org/ver10/schema"));

            XmlNode lStream = lStreamSetup.AppendChild(lSOAPEnvelope.CreateElement("Stream", "http://www.onvif.org/ver10/schema"));

            XmlNode lTransport = lStreamSetup.AppendChild(lSOAPEnvelope.CreateElement("Transport", "http://www.onvif.org/ver10/schema"));
            XmlNode lProtocol = lTransport.AppendChild(lSOAPEnvelope.CreateElement("Protocol", "http://www.onvif.org/ver10/schema"));

            XmlNode lRecordingToken = lGetReplayUri.AppendChild(lSOAPEnvelope.CreateElement("RecordingToken", "http://www.onvif.org/ver10/schema"));

            // As in GetStreamUri, the stream is always unicast RTP over RTSP.
            lStream.InnerText = "RTP-Unicast";
            lProtocol.InnerText = "RTSP";
            lRecordingToken.InnerText = recordingToken;

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/replay/wsdl/GetReplayUri");
        }
        public static SOAPMessage GetReplayConfiguration(Uri deviceService)
        {
            XmlElement lBody;
            XmlDocument lSOAPEnvelope = GenerateBody(out lBody);

            lBody.AppendChild(lSOAPEnvelope.CreateElement("GetReplayConfiguration", "http://www.onvif.org/ver10/replay/wsdl"));

            return new SOAPMessage(lSOAPEnvelope.OuterXml, deviceService, "http://www.onvif.org/ver10/replay/wsdl/GetReplayConfiguration");
        }
        #endregion

        #region Static Helpers

        /// <summary>
        /// Generates the SOAP envelope body
        /// </summary>
        private static XmlDocument GenerateBody(out XmlElement body)
        {
            // A new document is made on every call, so envelopes never share nodes, and each one
            // gets its own nonce and timestamp when digest is on.
            XmlDocument lSOAPEnvelope = new XmlDocument();

            // The "s" prefix is bound to the SOAP 1.2 envelope namespace. Header is appended
            // before Body, the order SOAP requires within an Envelope.
            XmlElement lEnvelope = (XmlElement)lSOAPEnvelope.AppendChild(lSOAPEnvelope.CreateElement("s", "Envelope", "http://www.w3.org/2003/05/soap-envelope"));
            XmlElement lHeader = (XmlElement)lEnvelope.AppendChild(lSOAPEnvelope.CreateElement("s", "Header", "http://www.w3.org/2003/05/soap-envelope"));

            // The Header element is always present; without digest it stays empty.
            if (mUseDigest)
                AddSecurityNode(lSOAPEnvelope, lHeader);

            body = (XmlElement)lEnvelope.AppendChild(lSOAPEnvelope.CreateElement("s", "Body", "http://www.w3.org/2003/05/soap-envelope"));
            // These calls declare the xsi and xsd prefixes on Body so that content below it can
            // use them; they add namespace declarations only and leave Body's own namespace
            // unchanged.
            body.SetAttribute("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
            body.SetAttribute("xmlns:xsd", "http://www.w3.org/2001/XMLSchema");

            return lSOAPEnvelope;
        }

        /// <summary>
        /// Adds a WS-Security UsernameToken under the header containing Username, a password
        /// digest, the Base64 nonce and the Created time, in that order. Nonce and Created are
        /// computed first because the digest depends on both, and the same two strings are written
        /// into the header so the receiver can repeat the hash.
        /// </summary>
        private static void AddSecurityNode(XmlDocument doc, XmlNode header)
        {
            string lNonce = GenerateRandomNonce();
            string lCreated = CreateCreatedString();
            string lDigestPassword = GenerateDigestPassword(mPassword, lCreated, lNonce);

            XmlElement lSecurity = (XmlElement)header.AppendChild(doc.CreateElement("wsse", "Security", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd"));
            // mustUnderstand is placed in the SOAP 1.2 namespace with the value 1, so a receiving
            // SOAP 1.2 node must process this header or return a fault.
            lSecurity.SetAttribute("mustUnderstand", "http://www.w3.org/2003/05/soap-envelope", "1");
            // lSecurity.NamespaceURI reuses the secext namespace, so all of the wsse elements
            // share one namespace.
            XmlElement lToken = (XmlElement)lSecurity.AppendChild(doc.CreateElement("wsse", "UsernameToken", lSecurity.NamespaceURI));
            XmlNode lUsername = lToken.AppendChild(doc.CreateElement("wsse", "Username", lSecurity.NamespaceURI));
            XmlElement lPassword = (XmlElement)lToken.AppendChild(doc.CreateElement("wsse", "Password", lSecurity.NamespaceURI));
            XmlElement lNonceElement = (XmlElement)lToken.AppendChild(doc.CreateElement("wsse", "Nonce", lSecurity.NamespaceURI));
            // Created uses the WS-Security utility namespace under the wsu prefix, unlike its wsse
            // siblings.
            XmlElement lCreatedElement = (XmlElement)lToken.AppendChild(doc.CreateElement("wsu", "Created", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd"));

            lUsername.InnerText = mUsername;
            // The Type attribute marks the password text as a digest rather than a clear-text
            // password.
            lPassword.SetAttribute("Type", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordDigest");
            lPassword.InnerText = lDigestPassword;

            // EncodingType states that the nonce text is Base64; it must match
            // GenerateRandomNonce, which returns Base64.
            lNonceElement.SetAttribute("EncodingType", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-soap-message-security-1.0#Base64Binary");
            lNonceElement.InnerText = lNonce;

            lCreatedElement.InnerText = lCreated;
        }

        private static string GenerateRandomNonce()
        {
            // Twenty random bytes from the cryptographic generator encode to 28 Base64 characters:
            // six full 3-byte groups plus 2 leftover bytes make seven 4-character groups, ending
            // in one "=".
            byte[] lNonceBytes = new byte[20];

            RandomNumberGenerator.Fill(lNonceBytes);

            return Convert.ToBase64String(lNonceBytes);
        }

        private static string CreateCreatedString()
        {
            // DateTime.UtcNow formatted with "o" always ends in "Z" and carries seven fractional
            // digits of seconds.
            return DateTime.UtcNow.ToString("o");
        }

        /// <summary>
        /// Computes Base64(SHA-1(nonce bytes + Created + password)), the UsernameToken password
        /// digest. The order nonce, then Created, then password matters: any other order produces a
        /// different digest.
        /// </summary>
        private static string GenerateDigestPassword(string devicePassword, string createdDateTime, string nonce)
        {
            SHA1Managed lSha1 = new();

            // The nonce is Base64-decoded back to its raw bytes and read as code page 1252 text,
            // then concatenated with the Created string and the password.
            string lDigestString = Encoding.GetEncoding(1252).GetString(Convert.FromBase64String(nonce)) + createdDateTime + devicePassword;

            // The combined string is turned back into bytes with the same code page before
            // hashing. The 20-byte SHA-1 result then Base64-encodes to 28 characters, the same
            // length as the nonce.
            return Convert.ToBase64String(lSha1.ComputeHash(Encoding.GetEncoding(1252).GetBytes(lDigestString)));
        }
        #endregion
        /// <summary>
        /// These settings belong to the calling thread. Every envelope built on it after this call
        /// uses them; envelopes built on other threads keep their own.
        /// </summary>
        public static void SetSoapSettings(string user, string password, bool useDigest)
        {
            // All three fields are overwritten together, so passing useDigest false keeps the
            // given credentials stored but unused until a later call on this thread turns digest
            // on.
            mUsername = user;
            mPassword = password;
            mUseDigest = useDigest;
        }
    }
}
