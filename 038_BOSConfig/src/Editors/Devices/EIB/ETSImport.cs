/*
 * Imports KNX group addresses from ETS exports into a node host through a modal property-grid
 * editor. Import picks a parser by file extension. Plain XML exports and .knxproj archives both
 * end in the recursive GroupRange/GroupAddress walk, while .esf files are read line by line as
 * tab-separated columns. A .knxproj may be password protected; a prompt then checks each candidate
 * password by decrypting an archive entry before the full parse runs. The resulting ImportObject
 * records go to ETSImportForm for selection, and a value-setting dialog follows only when that
 * form is accepted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using BOSCommon;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config;
using BOSConfig.Editors.Common.Config.Forms;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using RenriLia.EIB.Config.Import;
using RenriLia.EIB.Driver.Common;

namespace BOSConfig.Editors.Devices.EIB
{
    /// <summary>
    /// Used as a modal editor, so the property grid shows an ellipsis button. The edited value is
    /// returned unchanged; the import works on the host instead.
    /// </summary>
    public class ETSImport : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // A null context skips the import. Otherwise the instance must be a
            // SettingsInfoGridAdapter, and its Host is passed on to Import.
            if (context != null)
                Import(((SettingsInfoGridAdapter)context.Instance).Host);
            return value;
        }

        public static void Import(NodeHost host)
        {
            OpenFileDialog diag = new OpenFileDialog { Filter = "ETS export|*.esf;*.xml;*.knxproj" };
            if (diag.ShowDialog() != DialogResult.OK)
                return;

            List<ImportObject> importObjects = new List<ImportObject>();
            try
            {
                // The extension decides the parser: anything not ending in .xml or .knxproj, .esf
                // included, goes to the tab-separated reader. EndsWith here is case-sensitive, so
                // an upper-case extension such as .XML also takes the .esf branch.
                if (diag.FileName.EndsWith(".xml"))
                    importObjects = ParseXml(diag.FileName);
                else if (diag.FileName.EndsWith(".knxproj"))
                {
                    importObjects = ParseKNXProj(diag.FileName, out bool canceled);
                    // Cancelling the password prompt ends the import silently, with no error box.
                    if (canceled)
                        return;
                }
                else
                    importObjects = ParseEsf(diag.FileName);
            }
            catch (Exception ex)
            {
                // importObjects is only assigned when a parser returns, so after a thrown
                // exception it stays empty and the selection form is skipped.
                MessageBox.Show("Error importing KNX devices from " + diag.FileName + ". " + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // An empty result shows nothing. The value dialog opens only after the user accepts
            // the selection form, and ShowNodeValues(null) runs before that dialog is displayed.
            if (importObjects.Count > 0 && new ETSImportForm(host, importObjects).ShowDialog() == DialogResult.OK)
            {
                ValueSettingForm valetsettingform = new ValueSettingForm(host);
                valetsettingform.ShowNodeValues(null);
                valetsettingform.ShowDialog();
            }
        }

        /// <summary>
        /// Only top-level document nodes named GroupAddress-Export are walked. Each one's children
        /// are parsed with no starting path, so ranges directly under it become the first path
        /// segment.
        /// </summary>
        private static List<ImportObject> ParseXml(string fileName)
        {
            List<ImportObject> importObjects = new List<ImportObject>();
            XmlDocument document = new XmlDocument();
            document.Load(fileName);
            foreach (XmlNode node in document.ChildNodes)
            {
                if (node.Name == "GroupAddress-Export")
                    importObjects.AddRange(ParseXMLNodeList(node.ChildNodes, null));
            }
            return importObjects;
        }

        private static List<ImportObject> ParseEsf(string fileName)
        {
            List<ImportObject> importObjects = new List<ImportObject>();
            using (StreamReader reader = new StreamReader(fileName, Encoding.Default))
            {
                // The first line is a header and is discarded.
                reader.ReadLine();
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Column 0 holds a dotted path whose third part is the group address, column 1
                    // the name and column 2 the data type text. For example, "X.Y.Z" gives Path
                    // "X\Y" and address "Z". A line with fewer than three columns or path parts
                    // throws and aborts the whole file.
                    string[] columns = line.Split('\t');
                    string[] path = columns[0].Split('.');
                    var datatype = columns[2];

                    var importObj = new ImportObject
                    {
                        DeviceName = columns[1],
                        EIBDeviceType = KnxDataPointTypes.Unknown,
                        EIBAddress = path[2],
                        Import = true,
                        Path = path[0] + "\\" + path[1],
                    };

                    // Only two data type texts map to a concrete point type. The Uncertain sizes
                    // keep Unknown but record a size-specific enum in EIBDeviceEnumType.
                    if (datatype == "EIS 1 'Switching' (1 Bit)")
                    {
                        importObj.EIBDeviceEnumType = typeof(KnxDataPointTypes);
                        importObj.EIBDeviceType = KnxDataPointTypes.DPTBoolean;
                    }
                    else if (datatype == "EIS 2 'Dimming - control' (4 Bit)")
                    {

                        importObj.EIBDeviceEnumType = typeof(KnxDataPointTypes);
                        importObj.EIBDeviceType = KnxDataPointTypes.DPT3BitControlled;
                    }
                    else if (datatype == "Uncertain (1 Byte)")
                    {
                        importObj.EIBDeviceEnumType = typeof(Uncertain1ByteTypes);
                        importObj.EIBDeviceType = KnxDataPointTypes.Unknown;
                    }
                    else if (datatype == "Uncertain (2 Byte)")
                    {
                        importObj.EIBDeviceEnumType = typeof(Uncertain2ByteTypes);
                        importObj.EIBDeviceType = KnxDataPointTypes.Unknown;
                    }
                    else if (datatype == "Uncertain (3 Byte)")
                    {
                        importObj.EIBDeviceEnumType = typeof(Uncertain3ByteTypes);
                        importObj.EIBDeviceType = KnxDataPointTypes.Unknown;
                    }
                    else if (datatype == "Uncertain (4 Byte)")
                    {
                        importObj.EIBDeviceEnumType = typeof(Uncertain4ByteTypes);
                        importObj.EIBDeviceType = KnxDataPointTypes.Unknown;
                    }
                    else
                    {
                        // Any other text, an empty column included, falls back to Unknown with the
                        // general enum.
                        importObj.EIBDeviceEnumType = typeof(KnxDataPointTypes);
                        importObj.EIBDeviceType = KnxDataPointTypes.Unknown;
                    }
                    importObjects.Add(importObj);
                }
            }

            return importObjects;
        }

        /// <summary>
        /// Parses a .knxproj archive by unwrapping it to in-memory XML and delegating to the
        /// existing XML parser.
        /// </summary>
        private static List<ImportObject> ParseKNXProj(string filePath, out bool canceled)
        {
            canceled = false;

            bool passwordProtected;
            // The archive is opened here only to check for protection and is closed again; each
            // later read reopens the file.
            using (var archiveStream = File.OpenRead(filePath))
            using (var archive = new System.IO.Compression.ZipArchive(archiveStream, System.IO.Compression.ZipArchiveMode.Read))
            {
                passwordProtected = KnxProjArchiveReader.IsPasswordProtected(archive);
            }

            if (!passwordProtected)
                return ParseKNXProjAttempt(filePath, password: null);

            // Prompt until we either get a valid password or the user cancels; the password
            // is validated by attempting to decrypt the wrapped entry.
            string validatedPassword = null;
            // The lambda captures validatedPassword, so the password that passed is known after
            // Prompt returns. Only InvalidDataException counts as a wrong password; other
            // exceptions are not caught here.
            if (KnxPasswordPromptForm.Prompt(password =>
            {
                try
                {
                    using (var s = File.OpenRead(filePath))
                    {
                        KnxProjArchiveReader.ReadEntry(s, "0.xml", password);
                        validatedPassword = password;
                        return true;
                    }
                }
                catch (InvalidDataException)
                {
                    return false;
                }
            }) == null
                || validatedPassword == null)
            {
                // A null from Prompt, or no validated password, is reported as a cancel with an
                // empty list, which Import turns into a silent return.
                canceled = true;
                return new List<ImportObject>();
            }

            return ParseKNXProjAttempt(filePath, validatedPassword);
        }

        /// <summary>
        /// Reads project.xml for the group address style and 0.xml for the addresses. Both reads
        /// use the same open stream and the given password, which is null for unprotected archives.
        /// </summary>
        private static List<ImportObject> ParseKNXProjAttempt(string filePath, string password)
        {
            using (var archiveStream = File.OpenRead(filePath))
            {
                // Free is kept when project.xml is absent or has no ThreeLevel or TwoLevel
                // GroupAddressStyle attribute.
                var addressStyle = GroupAddressesType.Free;
                byte[] projectXmlBytes = KnxProjArchiveReader.ReadEntry(archiveStream, "project.xml", password);
                if (projectXmlBytes != null)
                {
                    using (var projectXmlStream = new MemoryStream(projectXmlBytes))
                    {
                        var projectXmlDocument = new XmlDocument();
                        projectXmlDocument.Load(projectXmlStream);
                        XmlElement projectInformation = projectXmlDocument["KNX"]?["Project"]?["ProjectInformation"];
                        string addressStyleString = projectInformation?.Attributes["GroupAddressStyle"]?.Value;
                        if (addressStyleString == "ThreeLevel")
                            addressStyle = GroupAddressesType.ThreeLevel;
                        else if (addressStyleString == "TwoLevel")
                            addressStyle = GroupAddressesType.TwoLevel;
                    }
                }

                byte[] zeroXmlBytes = KnxProjArchiveReader.ReadEntry(archiveStream, "0.xml", password);
                // Without 0.xml there is nothing to import, so an empty list is returned.
                if (zeroXmlBytes == null)
                    return new List<ImportObject>();

                using (var xmlStream = new MemoryStream(zeroXmlBytes))
                {
                    var importObjects = new List<ImportObject>();

                    var document = new XmlDocument();
                    document.Load(xmlStream);

                    // The KNX root is looked up among the document's top-level nodes; a file
                    // without one yields an empty list.
                    var xknx = document.ChildNodes
                        .Cast<XmlNode>()
                        .SingleOrDefault(x => x.Name == "KNX");

                    if (xknx == null)
                        return importObjects;

                    // The nested loops follow
                    // KNX/Project/Installations/Installation/GroupAddresses/GroupRanges, skipping
                    // other node names at each level. Every matching Installation and GroupRanges
                    // node adds its addresses.
                    foreach (XmlNode projectNode in xknx.ChildNodes)
                    {
                        if (projectNode.Name != "Project")
                            continue;

                        foreach (XmlNode projectChildNode in projectNode.ChildNodes)
                        {
                            if (projectChildNode.Name != "Installations")
                                continue;

                            foreach (XmlNode installationsChildNode in projectChildNode.ChildNodes)
                            {
                                if (installationsChildNode.Name != "Installation")
                                    continue;

                                foreach (XmlNode installationChildNode in installationsChildNode.ChildNodes)
                                {
                                    if (installationChildNode.Name != "GroupAddresses")
                                        continue;

                                    foreach (XmlNode groupAddressesChildNode in installationChildNode.ChildNodes)
                                    {
                                        if (groupAddressesChildNode.Name != "GroupRanges")
                                            continue;

                                        importObjects.AddRange(ParseXMLNodeList(groupAddressesChildNode.ChildNodes, null));
                                    }
                                }
                            }
                        }
                    }

                    // Only the three-level style rewrites addresses. Each address that parses as a
                    // ushort is formatted through AddressHelper.GroupToString. Values that fail to
                    // parse, and all addresses under TwoLevel or Free, stay as read.
                    if (addressStyle == GroupAddressesType.ThreeLevel)
                    {
                        foreach (var importObject in importObjects)
                        {
                            if (ushort.TryParse(importObject.EIBAddress, out ushort rawAddress))
                                importObject.EIBAddress = AddressHelper.GroupToString(GroupAddressesType.ThreeLevel, rawAddress);
                        }
                    }

                    return importObjects;
                }
            }
        }

        /// <summary>
        /// Walks nested GroupRange elements depth first, joining their Name attributes with
        /// backslashes into the path given to each GroupAddress. For example, range A containing
        /// range B containing an address gives that address Path "A\B". A GroupRange without a Name
        /// attribute is ignored together with its children, and so are nodes with other names.
        /// </summary>
        private static List<ImportObject> ParseXMLNodeList(XmlNodeList nodeList, string currentPath)
        {
            var importObjects = new List<ImportObject>();
            foreach (XmlNode node in nodeList)
            {
                if (node.Name == "GroupRange" && node.Attributes != null && node.Attributes["Name"] != null)
                {
                    string scopedPath = currentPath;
                    // A null or blank current path means top level, so no leading backslash is
                    // added.
                    if (string.IsNullOrWhiteSpace(scopedPath))
                        scopedPath = node.Attributes["Name"].Value;
                    else
                        scopedPath = scopedPath + "\\" + node.Attributes["Name"].Value;

                    importObjects.AddRange(ParseXMLNodeList(node.ChildNodes, scopedPath));
                }
                else if (node.Name == "GroupAddress")
                    importObjects.Add(GetImportObject(node, currentPath));
            }
            return importObjects;
        }

        /// <summary>
        /// The DPTs attribute is preferred over DatapointType. With neither present, DataType and
        /// EIBDeviceType stay 0.
        /// </summary>
        private static ImportObject GetImportObject(XmlNode groupAddressNode, string path)
        {
            var dpt = 0;
            var deviceType = 0;

            var datapointTypeAttribute = groupAddressNode.Attributes?["DPTs"];

            if (datapointTypeAttribute == null)
                datapointTypeAttribute = groupAddressNode.Attributes?["DatapointType"];

            if (datapointTypeAttribute != null)
            {
                // For "DPST-9-1" the device type is 9 and the subtype 1; for "DPT-9" the device
                // type is 9 and the subtype defaults to 1. A value with no dash, or a non-numeric
                // second part, throws.
                deviceType = GetGeviceType(datapointTypeAttribute.Value);
                dpt = GetDPTType(datapointTypeAttribute.Value);
            }

            var importObj = new ImportObject
            {
                DeviceName = groupAddressNode.Attributes?["Name"].Value,
                Path = path,
                EIBAddress = groupAddressNode.Attributes?["Address"].Value,
                DataType = dpt,
                EIBDeviceEnumType = typeof(KnxDataPointTypes),
                EIBDeviceType = (KnxDataPointTypes)deviceType,
                Import = true
            };
            return importObj;
        }


        /// <summary>
        /// Builds one line per object matching the predicate: "- ", then the object's ToString,
        /// then a newline. No match gives an empty string.
        /// </summary>
        public static string GetErrorMessageForDevices(List<ImportObject> eibObjects, Predicate<ImportObject> predicate)
        {
            List<ImportObject> ErrorDevices = new List<ImportObject>();
            ErrorDevices.Clear();

            ErrorDevices = eibObjects.FindAll(predicate);

            string ErrorMSG = string.Empty;

            if (ErrorDevices.Count > 0)
            {
                foreach (var errorDevice in ErrorDevices)
                {
                    ErrorMSG += "- " + errorDevice + Environment.NewLine;
                }
            }
            return ErrorMSG;
        }

        /// <summary>
        /// Only a three-part value supplies its own subtype; any other part count yields 1.
        /// </summary>
        private static int GetDPTType(string datapointType)
        {
            var parts = datapointType.Split('-');
            var dptType = 1;
            if (parts.Length == 3)
                dptType = int.Parse(parts[2].Trim());

            return dptType;
        }

        /// <summary>
        /// Returns the number after the first dash; without a dash, parts[1] throws.
        /// </summary>
        private static int GetGeviceType(string datapointType)
        {
            var parts = datapointType.Split('-');
            return int.Parse(parts[1].Trim());
        }
    }
}
