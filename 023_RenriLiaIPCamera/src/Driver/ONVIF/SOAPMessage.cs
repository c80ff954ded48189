/*
 * Carries one SOAP request: the envelope XML, the service URI to POST to, and the SOAPACTION
 * header value.
 */
using System;

namespace RenriLia.IPCamera.Driver.ONVIF
{
    public class SOAPMessage
    {
        public string EnvelopeString { get; }
        public Uri PostUri { get; }
        public string ActionUrl { get; }

        public SOAPMessage(string envelopestring, Uri postUri, string actionUrl)
        {
            EnvelopeString = envelopestring;
            PostUri = postUri;
            ActionUrl = actionUrl;
        }
    }
}
