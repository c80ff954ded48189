/*
 * Extracts values from ONVIF SOAP response strings: profile and video source tokens, snapshot and
 * stream URIs, PTZ presets and capabilities, event subscription details, pulled motion
 * notifications, fault reasons and service addresses. Each public method parses the whole string
 * into a new XmlDocument, builds the prefix table from GetNamespaceManager, and runs absolute
 * XPath queries starting at the envelope. The methods keep no state and may be called in any
 * order. Empty input gives null, false, -1, an empty object or an empty string. Malformed XML
 * throws from LoadXml, except in CheckErrorReason, which catches it.
 */
using RenriLia.IPCamera.Common;
using System;
using System.Collections.Generic;
using System.Xml;

namespace RenriLia.IPCamera.Driver.ONVIF.Helpers
{
	public static class SOAPEnvelopeParserHelper
	{
		/// <summary>
		/// Reads the token attribute of the first Profiles element in a GetProfilesResponse; later
		/// profiles are ignored, and null comes back when there are none.
		/// </summary>
		public static string GetMediaProfileToken(string xml)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return null;
			}
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xml);
			XmlNode documentElement = xmlDocument.DocumentElement;
			if (documentElement == null)
			{
				return null;
			}
			XmlNamespaceManager namespaceManager = GetNamespaceManager(xmlDocument);
			XmlNodeList xmlNodeList = documentElement.SelectNodes("/s:Envelope/s:Body/trt:GetProfilesResponse/trt:Profiles", namespaceManager);
			if (xmlNodeList == null)
			{
				return null;
			}
			if (xmlNodeList.Count == 0)
			{
				return null;
			}
			return xmlNodeList[0].Attributes?["token"].Value;
		}

		/// <summary>
		/// Returns the text of MediaUri/Uri in a GetSnapshotUriResponse, or null when that element
		/// is absent.
		/// </summary>
		public static string GetSnapshotUriResponse(string xml)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return null;
			}
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xml);
			XmlNode documentElement = xmlDocument.DocumentElement;
			if (documentElement == null)
			{
				return null;
			}
			XmlNamespaceManager namespaceManager = GetNamespaceManager(xmlDocument);
			return documentElement.SelectSingleNode("/s:Envelope/s:Body/trt:GetSnapshotUriResponse/trt:MediaUri/tt:Uri", namespaceManager)?.InnerText;
		}

		/// <summary>
		/// Same lookup as GetSnapshotUriResponse, but under GetStreamUriResponse.
		/// </summary>
		public static string GetStreamUriResponse(string xml)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return null;
			}
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xml);
			XmlNode documentElement = xmlDocument.DocumentElement;
			if (documentElement == null)
			{
				return null;
			}
			XmlNamespaceManager namespaceManager = GetNamespaceManager(xmlDocument);
			return documentElement.SelectSingleNode("/s:Envelope/s:Body/trt:GetStreamUriResponse/trt:MediaUri/tt:Uri", namespaceManager)?.InnerText;
		}

		/// <summary>
		/// Reads SourceToken from the video source configuration of a single GetProfileResponse; an
		/// empty element counts as missing and gives null.
		/// </summary>
		public static string GetVideoSourceToken(string xml)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return null;
			}
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xml);
			XmlNode documentElement = xmlDocument.DocumentElement;
			if (documentElement == null)
			{
				return null;
			}
			XmlNamespaceManager namespaceManager = GetNamespaceManager(xmlDocument);
			XmlNode xmlNode = documentElement.SelectSingleNode("/s:Envelope/s:Body/trt:GetProfileResponse/trt:Profile/tt:VideoSourceConfiguration/tt:SourceToken", namespaceManager);
			if (string.IsNullOrEmpty(xmlNode?.InnerText))
			{
				return null;
			}
			return xmlNode.InnerText;
		}

		/// <summary>
		/// Builds one Preset per Preset element that has a Name descendant; Preset elements without
		/// a Name are skipped.
		/// </summary>
		public static List<Preset> GetPresetsResponse(string xml)
		{
			// Empty input gives null, while a parsed response with no presets gives an empty list,
			// so callers must handle both.
			if (string.IsNullOrEmpty(xml))
			{
				return null;
			}
			List<Preset> list = new List<Preset>();
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xml);
			XmlNode documentElement = xmlDocument.DocumentElement;
			if (documentElement == null)
			{
				return null;
			}
			XmlNamespaceManager namespaceManager = GetNamespaceManager(xmlDocument);
			XmlNodeList xmlNodeList = documentElement.SelectNodes("/s:Envelope/s:Body/tptz:GetPresetsResponse/tptz:Preset", namespaceManager);
			if (xmlNodeList != null)
			{
				for (int i = 0; i < xmlNodeList.Count; i++)
				{
					// The .// axis searches all descendants, so a Name nested deeper than a direct
					// child is also found; only the first match is used.
					XmlNode xmlNode = xmlNodeList[i].SelectSingleNode(".//tt:Name", namespaceManager);
					if (xmlNodeList[i]?.Attributes != null && xmlNode != null)
					{
						string value = xmlNodeList[i].Attributes["token"].Value;
						string innerText = xmlNode.InnerText;
						list.Add(new Preset
						{
							Name = innerText,
							Token = value
						});
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Reports pan/tilt support when any PTZConfiguration in a GetConfigurationsResponse
		/// contains a PanTiltLimits element; the limits themselves are not read.
		/// </summary>
		public static bool CheckPanTiltSupport(string xml)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return false;
			}
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xml);
			XmlNode documentElement = xmlDocument.DocumentElement;
			if (documentElement == null)
			{
				return false;
			}
			XmlNamespaceManager namespaceManager = GetNamespaceManager(xmlDocument);
			return documentElement.SelectSingleNode("/s:Envelope/s:Body/tptz:GetConfigurationsResponse/tptz:PTZConfiguration/tt:PanTiltLimits", namespaceManager) != null;
		}

		/// <summary>
		/// Same presence test as CheckPanTiltSupport, using ZoomLimits.
		/// </summary>
		public static bool CheckZoomSupport(string xml)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return false;
			}
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xml);
			XmlNode documentElement = xmlDocument.DocumentElement;
			if (documentElement == null)
			{
				return false;
			}
			XmlNamespaceManager namespaceManager = GetNamespaceManager(xmlDocument);
			return documentElement.SelectSingleNode("/s:Envelope/s:Body/tptz:GetConfigurationsResponse/tptz:PTZConfiguration/tt:ZoomLimits", namespaceManager) != null;
		}

		/// <summary>
		/// Gives the subscription's lifetime in milliseconds as TerminationTime minus CurrentTime.
		/// Both times come from the camera's response, so the local clock plays no part; for
		/// example, times one minute apart give 60000. -1 means the input or either time was
		/// missing.
		/// </summary>
		public static double GetSubscriptionTerminationDuration(string xml)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return -1.0;
			}
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xml);
			XmlNode documentElement = xmlDocument.DocumentElement;
			if (documentElement == null)
			{
				return -1.0;
			}
			XmlNamespaceManager namespaceManager = GetNamespaceManager(xmlDocument);
			XmlNode currentTimeNode = documentElement.SelectSingleNode("/s:Envelope/s:Body/tev:CreatePullPointSubscriptionResponse/wsnt:CurrentTime", namespaceManager);
			XmlNode terminationTimeNode = documentElement.SelectSingleNode("/s:Envelope/s:Body/tev:CreatePullPointSubscriptionResponse/wsnt:TerminationTime", namespaceManager);
			if (currentTimeNode != null && terminationTimeNode != null)
			{
				DateTime dateTime = DateTime.Parse(currentTimeNode.InnerText);
				return (DateTime.Parse(terminationTimeNode.InnerText) - dateTime).TotalMilliseconds;
			}
			return -1.0;
		}

		/// <summary>
		/// Returns the subscription reference's Address, the endpoint to pull messages from, or
		/// null when it is missing or empty. The Uri constructor throws if the text is not an
		/// absolute URI.
		/// </summary>
		public static Uri GetSubscriptionPullPointUri(string xml)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return null;
			}
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xml);
			XmlNode documentElement = xmlDocument.DocumentElement;
			if (documentElement == null)
			{
				return null;
			}
			XmlNamespaceManager namespaceManager = GetNamespaceManager(xmlDocument);
			XmlNode xmlNode = documentElement.SelectSingleNode("/s:Envelope/s:Body/tev:CreatePullPointSubscriptionResponse/tev:SubscriptionReference/wsa5:Address", namespaceManager);
			if (string.IsNullOrEmpty(xmlNode?.InnerText))
			{
				return null;
			}
			return new Uri(xmlNode.InnerText);
		}

		/// <summary>
		/// Summarises motion events in a PullMessagesResponse. It never returns null: on empty or
		/// unmatched input it returns a new response left at its defaults.
		/// </summary>
		public static PullMessagesResponse PullMessagesResponseMotion(string xml)
		{
			PullMessagesResponse pullMessagesResponse = new PullMessagesResponse();
			if (string.IsNullOrEmpty(xml))
			{
				return pullMessagesResponse;
			}
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xml);
			XmlNode documentElement = xmlDocument.DocumentElement;
			if (documentElement == null)
			{
				return pullMessagesResponse;
			}
			XmlNamespaceManager namespaceManager = GetNamespaceManager(xmlDocument);
			XmlNodeList xmlNodeList = documentElement.SelectNodes("/s:Envelope/s:Body/tev:PullMessagesResponse/wsnt:NotificationMessage", namespaceManager);
			if (xmlNodeList != null)
			{
				for (int i = 0; i < xmlNodeList.Count; i++)
				{
					// Only the first SimpleItem of each notification is checked, and only one
					// named IsMotion counts.
					XmlNode xmlNode = xmlNodeList[i].SelectSingleNode(".//wsnt:Message/tt:Message/tt:Data/tt:SimpleItem", namespaceManager);
					if (xmlNode?.Attributes != null && xmlNode.Attributes["Name"].Value == "IsMotion")
					{
						// Flags build up across all notifications. A true message followed by a
						// false one leaves MotionChanges and IsMotion both true, with
						// LastMotionEndTime set to the local time of parsing, not the event's
						// time.
						pullMessagesResponse.MotionChanges = true;
						if (xmlNode.Attributes["Value"].Value == "false")
						{
							pullMessagesResponse.LastMotionEndTime = DateTime.Now;
						}
						if (xmlNode.Attributes["Value"].Value == "true")
						{
							pullMessagesResponse.IsMotion = true;
						}
					}
				}
			}
			return pullMessagesResponse;
		}

		/// <summary>
		/// Returns the token of the first Profiles element, the same value GetMediaProfileToken
		/// yields, through a single-node query.
		/// </summary>
		public static string GetVideoSources(string xml)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return null;
			}
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xml);
			XmlNode documentElement = xmlDocument.DocumentElement;
			if (documentElement == null)
			{
				return null;
			}
			XmlNamespaceManager namespaceManager = GetNamespaceManager(xmlDocument);
			return documentElement.SelectSingleNode("/s:Envelope/s:Body/trt:GetProfilesResponse/trt:Profiles", namespaceManager)?.Attributes?["token"].Value;
		}

		/// <summary>
		/// Extracts the SOAP fault reason text. It returns an empty string for empty input or when
		/// no Reason/Text is found, and a fixed message when the text is not XML or has no root.
		/// </summary>
		public static string CheckErrorReason(string reasonXml)
		{
			if (string.IsNullOrEmpty(reasonXml))
			{
				return "";
			}
			XmlDocument xmlDocument = new XmlDocument();
			XmlNode documentElement;
			try
			{
				xmlDocument.LoadXml(reasonXml);
				documentElement = xmlDocument.DocumentElement;
				if (documentElement == null)
				{
					return "Unauthorized or Bad Request";
				}
			}
			catch (Exception)
			{
				return "Unauthorized or Bad Request";
			}
			XmlNamespaceManager namespaceManager = GetNamespaceManager(xmlDocument);
			XmlNode xmlNode = null;
			try
			{
				// The raw text is searched for the closing tag, such as </s:Envelope>, to choose
				// which prefix's path to query. Both prefixes map to the same namespace. An
				// envelope written with any other prefix matches neither check and gives an empty
				// string.
				if (reasonXml.Contains("/s:Envelope"))
				{
					xmlNode = documentElement.SelectSingleNode("/s:Envelope/s:Body/s:Fault/s:Reason/s:Text", namespaceManager);
				}
				if (reasonXml.Contains("/env:Envelope"))
				{
					xmlNode = documentElement.SelectSingleNode("/env:Envelope/env:Body/env:Fault/env:Reason/env:Text", namespaceManager);
				}
				return xmlNode?.InnerText ?? "";
			}
			catch (Exception)
			{
				return "";
			}
		}

		/// <summary>
		/// Returns one service's XAddr from a GetCapabilitiesResponse. serviceCategoryName is
		/// pasted in as an element name, so "Media" reads Capabilities/Media/XAddr, and it must be
		/// a plain name with no XPath syntax. The UriBuilder lets callers change parts of the
		/// address.
		/// </summary>
		public static UriBuilder GetServiceAddress(string xml, string serviceCategoryName)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return null;
			}
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xml);
			XmlNode documentElement = xmlDocument.DocumentElement;
			if (documentElement == null)
			{
				return null;
			}
			XmlNamespaceManager namespaceManager = GetNamespaceManager(xmlDocument);
			XmlNode xmlNode = documentElement.SelectSingleNode("/s:Envelope/s:Body/tds:GetCapabilitiesResponse/tds:Capabilities/tt:" + serviceCategoryName + "/tt:XAddr", namespaceManager);
			if (string.IsNullOrEmpty(xmlNode?.InnerText))
			{
				return null;
			}
			if (xmlNode != null)
			{
				return new UriBuilder(xmlNode.InnerText);
			}
			return null;
		}

		/// <summary>
		/// Same as GetServiceAddress, but looks one level deeper, under Capabilities/Extension.
		/// </summary>
		public static UriBuilder GetExtensionServiceAddress(string xml, string extensionServiceCategoryName)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return null;
			}
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xml);
			XmlNode documentElement = xmlDocument.DocumentElement;
			if (documentElement == null)
			{
				return null;
			}
			XmlNamespaceManager namespaceManager = GetNamespaceManager(xmlDocument);
			XmlNode xmlNode = documentElement.SelectSingleNode("/s:Envelope/s:Body/tds:GetCapabilitiesResponse/tds:Capabilities/tt:Extension/tt:" + extensionServiceCategoryName + "/tt:XAddr", namespaceManager);
			if (string.IsNullOrEmpty(xmlNode?.InnerText))
			{
				return null;
			}
			if (xmlNode != null)
			{
				return new UriBuilder(xmlNode.InnerText);
			}
			return null;
		}

		/// <summary>
		/// XPath prefixes resolve through this table, not through the prefixes written in the
		/// document, so only the namespace URIs must match. s and env both stand for the SOAP 1.2
		/// envelope, so a SOAP 1.1 response matches none of the queries. PTZ and imaging use the
		/// ver20 namespaces; the others use ver10.
		/// </summary>
		private static XmlNamespaceManager GetNamespaceManager(XmlDocument doc)
		{
			XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(doc.NameTable);
			xmlNamespaceManager.AddNamespace("s", "http://www.w3.org/2003/05/soap-envelope");
			xmlNamespaceManager.AddNamespace("env", "http://www.w3.org/2003/05/soap-envelope");
			xmlNamespaceManager.AddNamespace("tds", "http://www.onvif.org/ver10/device/wsdl");
			xmlNamespaceManager.AddNamespace("tt", "http://www.onvif.org/ver10/schema");
			xmlNamespaceManager.AddNamespace("tev", "http://www.onvif.org/ver10/events/wsdl");
			xmlNamespaceManager.AddNamespace("wsa5", "http://www.w3.org/2005/08/addressing");
			xmlNamespaceManager.AddNamespace("wsnt", "http://docs.oasis-open.org/wsn/b-2");
			xmlNamespaceManager.AddNamespace("trt", "http://www.onvif.org/ver10/media/wsdl");
			xmlNamespaceManager.AddNamespace("sc", "http://www.w3.org/2003/05/soap-encoding");
			xmlNamespaceManager.AddNamespace("tptz", "http://www.onvif.org/ver20/ptz/wsdl");
			xmlNamespaceManager.AddNamespace("timg", "http://www.onvif.org/ver20/imaging/wsdl");
			return xmlNamespaceManager;
		}

		private static string CalculateNetMask(uint startIndex, uint length)
		{
			uint mask = 255u;
			if (length - startIndex != 8)
			{
				uint exponent = length - startIndex;
				uint blockSize = (uint)(256.0 / Math.Pow(2.0, exponent));
				mask = 256 - blockSize;
			}
			return ((byte)(mask & 0xFF)).ToString();
		}
	}
}
