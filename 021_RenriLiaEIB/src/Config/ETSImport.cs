/*
 * Imports KNX group addresses from an ETS export that the user picks, and hands them to
 * ETSImportForm for review. Import chooses one of three readers by file name: a tab-separated ESF
 * text file, an XML group-address export, or a zipped .knxproj project. The two XML formats share
 * ParseXMLNodeList, which walks nested GroupRange elements and turns each GroupAddress into an
 * ImportObject with a backslash-joined path. Any exception from a reader is shown in a message box
 * and leaves the list empty, so no form opens.
 */
#region INCLUDES
using BOSCommon.Config.SettingsAdapters;
using BOSCommon.Node.Common;
using RenriLia.EIB.Config.Import;
using RenriLia.EIB.Driver.Common;
using Knx.Bus.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
#endregion

namespace RenriLia.EIB.Config
{
	/// <summary>
	/// A modal editor whose only effect is to launch the import; the property value it is attached
	/// to is returned unchanged.
	/// </summary>
	public class ETSImport : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// The grid supplies the host node through SettingsInfoGridAdapter; without a context
			// no import runs.
			if (context != null)
				Import(((SettingsInfoGridAdapter)context.Instance).Host);

			return value;
		}

		/// <summary>
		/// Shows its own file dialog; cancelling returns before anything is read.
		/// </summary>
		public static void Import(NodeHost host)
		{
			OpenFileDialog fileDialog = new OpenFileDialog();
			fileDialog.Filter = "ETS export|*.esf;*.xml;*.knxproj";
			if(fileDialog.ShowDialog() != DialogResult.OK)
				return;

			List<ImportObject> eibObjects = new List<ImportObject>();
            try
            {
				// EndsWith here is case-sensitive, so only lower-case '.xml' and '.knxproj' pick
				// the XML readers. Every other name, including '.esf', goes to the ESF text
				// reader.
				if (fileDialog.FileName.EndsWith(".xml"))
					eibObjects = ParseXml(fileDialog.FileName);
				else if (fileDialog.FileName.EndsWith(".knxproj"))
					eibObjects = ParseKNXProj(fileDialog.FileName);
				else
					eibObjects = ParseEsf(fileDialog.FileName);
            }
            catch (Exception ex)
            {
                // A failing reader leaves eibObjects as the empty list created above, so the
                // review form is skipped.
                MessageBox.Show("Error importing KNX devices from " + fileDialog.FileName + ". " + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
			// A file that parses but yields no addresses also opens nothing.
			if (eibObjects.Count > 0)
			{
				ETSImportForm dialog = new ETSImportForm(host, eibObjects);
				dialog.ShowDialog();
			}
		}

		private static List<ImportObject> ParseXml(string fileName)
		{
			List<ImportObject> eibObjects = new List<ImportObject>();
			XmlDocument xmlDocument = new XmlDocument();
			// With no resolver, DTDs and other external references in the file are not fetched.
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(fileName);
			foreach (XmlNode childNode in xmlDocument.ChildNodes)
			{
				// Only top-level GroupAddress-Export elements are read, and their children start
				// with no path.
				if (childNode.Name != "GroupAddress-Export")
					continue;

				eibObjects.AddRange(ParseXMLNodeList(childNode.ChildNodes, null));
			}
			return eibObjects;
		}

		private static List<ImportObject> ParseEsf(string fileName)
		{
			List<ImportObject> eibObjects = new List<ImportObject>();
			using (StreamReader reader = new StreamReader(fileName, Encoding.Default))
			{
				{
					// Skips the header line.
					reader.ReadLine();
					string line;
					while ((line = reader.ReadLine()) != null)
					{
						// Columns are the dotted group address, the name and the data point type
						// text. A line with fewer columns, or with fewer than three address parts,
						// throws and aborts the whole import.
						string[] lineItems = line.Split(new char[] { '\t' });
						string[] addressItems = lineItems[0].Split(new char[] { '.' });
						string dataPointType = lineItems[2];
						// The main and middle groups become the path and only the sub group is
						// kept as the address: '1.2.3' gives Path '1\2' and EIBAddress '3'.
						ImportObject eibObject = new ImportObject {
							DeviceName = lineItems[1],
							EIBDeviceType = KnxDataPointTypes.Undefined,
							EIBAddress = addressItems[2],
							Import = true,
							Path = addressItems[0] + "\\" + addressItems[1]
						};

						// Only these exact type texts are recognized; any other text falls to the
						// Undefined default.
						if (dataPointType == "EIS 1 'Switching' (1 Bit)")
                        {
							eibObject.EIBDeviceEnumType = typeof(KnxDataPointTypes);
							eibObject.EIBDeviceType = KnxDataPointTypes.DPTBoolean;
						}
						else if (dataPointType == "EIS 2 'Dimming - control' (4 Bit)")
						{
							eibObject.EIBDeviceEnumType = typeof(KnxDataPointTypes);
							eibObject.EIBDeviceType = KnxDataPointTypes.DPT3BitControlled;
						}
						else if (dataPointType == "Uncertain (1 Byte)")
                        {
							// The Uncertain sizes keep the type Undefined but set
							// EIBDeviceEnumType to the enum for that byte size.
							eibObject.EIBDeviceEnumType = typeof(Uncertain1ByteTypes);
							eibObject.EIBDeviceType = KnxDataPointTypes.Undefined;
						}
						else if (dataPointType == "Uncertain (2 Byte)")
						{
							eibObject.EIBDeviceEnumType = typeof(Uncertain2ByteTypes);
							eibObject.EIBDeviceType = KnxDataPointTypes.Undefined;
						}
						else if (dataPointType == "Uncertain (3 Byte)")
						{
							eibObject.EIBDeviceEnumType = typeof(Uncertain3ByteTypes);
							eibObject.EIBDeviceType = KnxDataPointTypes.Undefined;
						}
						else if (dataPointType == "Uncertain (4 Byte)")
						{
							eibObject.EIBDeviceEnumType = typeof(Uncertain4ByteTypes);
							eibObject.EIBDeviceType = KnxDataPointTypes.Undefined;
						}
						else
						{
							eibObject.EIBDeviceEnumType = typeof(KnxDataPointTypes);
							eibObject.EIBDeviceType = KnxDataPointTypes.Undefined;
						}
						eibObjects.Add(eibObject);
					}
				}
			}
			return eibObjects;
		}

		/// <summary>
		/// Reads two zip entries: the entry named project.xml supplies the group address style, and
		/// the one named 0.xml supplies the group address tree.
		/// </summary>
		private static List<ImportObject> ParseKNXProj(string filePath)
        {
			using FileStream zipFile = File.OpenRead(filePath);
			using ZipArchive zipArchive = new ZipArchive(zipFile, ZipArchiveMode.Read);
			// Stays Free when project.xml, its ProjectInformation element or the GroupAddressStyle
			// attribute is missing, or when the style is neither ThreeLevel nor TwoLevel.
			GroupAddressesType groupAddressesType = GroupAddressesType.Free;
			// Entries are matched on file name only, so more than one entry with this name makes
			// SingleOrDefault throw.
			ZipArchiveEntry projectXmlFile = zipArchive.Entries.SingleOrDefault(x => x.Name == "project.xml");

			if (projectXmlFile != null)
            {
				using Stream entry = projectXmlFile.Open();
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = null;
				xmlDocument.Load(entry);
				XmlElement projectInformation = xmlDocument["KNX"]?["Project"]?["ProjectInformation"];
				if (projectInformation != null)
				{
					string groupAddressStyle = projectInformation.Attributes["GroupAddressStyle"]?.Value;
					if (groupAddressStyle != null)
					{
						if (groupAddressStyle == "ThreeLevel")
							groupAddressesType = GroupAddressesType.ThreeLevel;
						else if (groupAddressStyle == "TwoLevel")
							groupAddressesType = GroupAddressesType.TwoLevel;
					}
				}
			}

			// Without 0.xml no addresses are returned, even if project.xml was read.
			ZipArchiveEntry zipArchiveEntry = zipArchive.Entries.SingleOrDefault(x => x.Name == "0.xml");
			if (zipArchiveEntry == null)
				return new List<ImportObject>();

			using Stream stream = zipArchiveEntry.Open();
			List<ImportObject> eibObjects = new List<ImportObject>();
			XmlDocument xmlDocument1 = new XmlDocument();
			xmlDocument1.XmlResolver = null;
			xmlDocument1.Load(stream);
			XmlNode xmlNode1 = xmlDocument1.ChildNodes.Cast<XmlNode>().SingleOrDefault(x => x.Name == "KNX");
			if (xmlNode1 == null)
				return eibObjects;

			// Descends KNX > Project > Installations > Installation > GroupAddresses >
			// GroupRanges, skipping differently named nodes at each level, and collects the
			// addresses under every GroupRanges element.
			foreach (XmlNode childNode in xmlNode1.ChildNodes)
			{
				if (childNode.Name != "Project")
					continue;

				foreach (XmlNode childNode1 in childNode.ChildNodes)
				{
					if (childNode1.Name != "Installations")
						continue;

					foreach (XmlNode childNode2 in childNode1.ChildNodes)
					{
						if (childNode2.Name != "Installation")
							continue;

						foreach (XmlNode childNode3 in childNode2.ChildNodes)
						{
							if (childNode3.Name != "GroupAddresses")
								continue;

							foreach (XmlNode childNode4 in childNode3.ChildNodes)
							{
								if (childNode4.Name != "GroupRanges")
									continue;

								eibObjects.AddRange(ParseXMLNodeList(childNode4.ChildNodes, null));
							}
						}
					}
				}
			}

			// Only the ThreeLevel style rewrites addresses, through AddressHelper.GroupToString.
			// Addresses that are not ushort numbers, and every address under TwoLevel or Free,
			// keep their original text, which EIBAddressValidator accepts when it is a number from
			// 0 to 65535.
			if (groupAddressesType == GroupAddressesType.ThreeLevel)
				foreach (ImportObject importObject in eibObjects)
				{
					if (ushort.TryParse(importObject.EIBAddress, out UInt16 groupAddress))
						importObject.EIBAddress = AddressHelper.GroupToString(GroupAddressesType.ThreeLevel, groupAddress);
				}

			return eibObjects;
		}

		/// <summary>
		/// Recursive walk. Each named GroupRange appends its Name to the path with a backslash, so
		/// GroupRange 'Ground' &gt; GroupRange 'Lights' &gt; GroupAddress gives Path
		/// 'Ground\Lights'. A GroupAddress takes the current path, which is null at the top. All
		/// other nodes, including a GroupRange without a Name, are skipped along with their
		/// children.
		/// </summary>
		private static List<ImportObject> ParseXMLNodeList(XmlNodeList nodeList, string currentPath)
		{
			List<ImportObject> eibObjects = new List<ImportObject>();
			foreach (XmlNode childNode in nodeList)
			{
				if (childNode.Name == "GroupRange" && childNode.Attributes != null && childNode.Attributes["Name"] != null)
				{
					string path = currentPath;
					if (string.IsNullOrWhiteSpace(path))
						path = childNode.Attributes["Name"].Value;
					else
						path = path + "\\" + childNode.Attributes["Name"].Value;

					eibObjects.AddRange(ParseXMLNodeList(childNode.ChildNodes, path));
				}
				else if (childNode.Name == "GroupAddress")
					eibObjects.Add(GetImportObject(childNode, currentPath));
			}
			return eibObjects;
		}

		private static ImportObject GetImportObject(XmlNode groupAddressNode, string path)
		{
			int type = 0;
			int deviceType = 0;

			// 'DPTs' is read first and 'DatapointType' is the fallback; with neither, DataType and
			// EIBDeviceType both stay 0.
			XmlAttribute dptsAttribue = groupAddressNode.Attributes?["DPTs"];
			if (dptsAttribue == null)
				dptsAttribue = groupAddressNode.Attributes?["DatapointType"];

			if (dptsAttribue != null)
			{
				deviceType = GetGeviceType(dptsAttribue.Value);
				type = GetDPTType(dptsAttribue.Value);
			}

			// The ?. only guards a missing attribute collection, so a GroupAddress without a Name
			// or Address attribute throws here and aborts the import.
			return new ImportObject()
			{
				DeviceName = groupAddressNode.Attributes?["Name"].Value,
				Path = path,
				EIBAddress = groupAddressNode.Attributes?["Address"].Value,
				DataType = type,
				EIBDeviceEnumType = typeof(KnxDataPointTypes),
				EIBDeviceType = ((KnxDataPointTypes)deviceType),
				Import = true
			};
		}

		#region Helpers
		/// <summary>
		/// Return a string where each line contains an error for the device that is specified in "predicate"
		/// </summary>
		/// <param name="eibObjects">List of devices</param>
		/// <param name="predicate">Search predicate that specifies for wich devices we want to return an error messages</param>
		/// <returns>String where each line contains an error</returns>
		public static string GetErrorMessageForDevices(List<ImportObject> eibObjects, Predicate<ImportObject> predicate)
		{
			// Each object that matches the predicate is written through its ToString as '- item'
			// followed by a newline; with no match the result is an empty string.
			List<ImportObject> list_with_duplicates = new List<ImportObject>();
			list_with_duplicates.Clear();
			list_with_duplicates = eibObjects.FindAll(predicate);
			string returnVal = string.Empty;
			if (list_with_duplicates.Count > 0)
				foreach (ImportObject baseObject in list_with_duplicates)
					returnVal = returnVal + "- " + baseObject + Environment.NewLine;
			return returnVal;
		}

		/// <summary>
		/// Returns the third dash-separated part as the subtype: 'DPST-1-8' gives 8, while 'DPT-1'
		/// keeps the default of 1.
		/// </summary>
		private static int GetDPTType(string datapointType)
		{
			string[] splitted = datapointType.Split(new char[] { '-' });
			int type = 1;
			if (splitted.Length == 3)
				type = int.Parse(splitted[2].Trim());
			return type;
		}

		/// <summary>
		/// Returns the second dash-separated part as the main type, so 'DPST-1-8' and 'DPT-1' both
		/// give 1. A value without a dash, or with a non-numeric part, throws.
		/// </summary>
		private static int GetGeviceType(string datapointType)
		{
			string[] splitted = datapointType.Split('-');
			int returnVal;
			returnVal = int.Parse(splitted[1].Trim());

			return returnVal;
		}
		#endregion
	}
}
