/*
 * Looks up the basic class byte for a pair of generic and specific device classes in an XML
 * document embedded in the assembly, reading and parsing the resource again on every call. Only
 * Generic elements under a DeviceClasses root and their Specific children are read, with key and
 * basic attributes parsed as hexadecimal.
 */
using RenriLia.Zwave.Common;
using System.IO;
using System.Reflection;
using System.Xml;

namespace RenriLia.Zwave.Helpers
{
    public static class DeviceClassesReader
    {
        public static byte GetBasicBind(byte genric, byte spec)
        {
            byte result = 0;

            string content;

            using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("RenriLia.Zwave.DevicesDB.device_classes.xml"))
            using (StreamReader reader = new StreamReader(s))
            {
                content = reader.ReadToEnd();
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(content);

            foreach (XmlNode node in doc.ChildNodes)
            {
                if (node.Name != "DeviceClasses") continue;

                foreach (XmlNode genericNode in node.ChildNodes)
                {
                    if (genericNode.Name != "Generic") continue;

                    // The first Generic whose key matches decides the answer: its own basic, or 0
                    // if it has none, unless a matching Specific supplies a non-zero basic. If no
                    // Generic matches, the result is 0.
                    if (System.Convert.ToByte(genericNode.Attributes["key"].Value, 16) != genric) continue;

                    result = (genericNode.Attributes["basic"] == null) ? (byte)0 : System.Convert.ToByte(genericNode.Attributes["basic"].Value, 16);

                    // Check for Specific
                    foreach (XmlNode specificNode in genericNode.ChildNodes)
                    {
                        if (specificNode.Name != "Specific") continue;

                        if (System.Convert.ToByte(specificNode.Attributes["key"]?.Value, 16) != spec) continue;

                        byte specResult = (specificNode.Attributes["basic"] == null) ? (byte)0 : System.Convert.ToByte(specificNode.Attributes["basic"].Value, 16);
                        // A matching Specific whose basic is 0 or missing does not override the
                        // generic value, and the search goes on to later Specific elements.
                        if (specResult != 0) return specResult;
                    }

                    return result;
                }
            }

            return result;
        }
    }
}
