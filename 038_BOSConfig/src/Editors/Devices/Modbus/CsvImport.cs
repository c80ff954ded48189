/*
 * Imports Modbus definitions from a CSV file, either from a property-grid editor or through a
 * direct call to Import. Import parses the chosen file into ImportObject rows and shows
 * CsvImportForm with them. On OK it opens ValueSettingForm for the same host. A parse error is
 * reported in a message box, and no form is shown after it.
 */
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.Forms;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using BOSCommon.Parsing;
using RenriLia.Modbus;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;


namespace BOSConfig.Editors.Devices.Modbus
{
    public class CsvImport: UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override Object? EditValue(ITypeDescriptorContext? context, IServiceProvider? provider, object? value)
        {
            if (context !=null) {
                // The edited instance is cast to SettingsInfoGridAdapter and its host is passed
                // on; the property value itself is returned unchanged.
                Import(((SettingsInfoGridAdapter)context.Instance).Host);
            }
            return value;
        }

        public static void Import(NodeHost? host)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog { Filter = "CSV files (*.csv)|*.csv" };
            if (openFileDialog1.ShowDialog() != DialogResult.OK) return;

            List<ImportObject> modbusObjects = new List<ImportObject>();

            try
            {
                // If parsing throws, modbusObjects stays the empty list, so the check below skips
                // both forms.
                modbusObjects = ParseCsv(openFileDialog1.FileName);
            }
            catch (Exception exception)
            {
                MessageBox.Show("Error importing Modbus devices from " + openFileDialog1.FileName + "." + Environment.NewLine + exception.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // The import also ends here for a file with no rows or when CsvImportForm is
            // cancelled.
            if (modbusObjects.Count > 0 && new CsvImportForm(host, modbusObjects).ShowDialog() == DialogResult.OK)
            {
                ValueSettingForm? form = new ValueSettingForm(host);
                form.ShowNodeValues(null);
                form.ShowDialog();
            }
        }

        private static List<ImportObject> ParseCsv(string filename)
        {
            // Fields are split on commas; how columns map to ImportObject is decided by CsvParser.
            CsvParser<ImportObject> parser = new CsvParser<ImportObject>()
            {
                Delimiter = ','
            };
            return parser.Parse(filename);
        }




        /// <summary>
        /// Builds one "- item" line, from each item's ToString, for every object the predicate
        /// matches, and returns an empty string when none match; e.g. two matches give two lines,
        /// each ending in a newline.
        /// </summary>
        public static string GetErrorMessageForDevices(List<ImportObject> modbusObjects, Predicate<ImportObject> predicate)
        {
            List<ImportObject> faultyAttributes = new List<ImportObject>();

            faultyAttributes.Clear();
            faultyAttributes = modbusObjects.FindAll(predicate);

            string deviceNames = string.Empty;

            if (faultyAttributes.Count > 0)
            {
                foreach (var item in faultyAttributes)
                {
                    deviceNames += "- " + item + Environment.NewLine;
                }
            }
            return deviceNames;
        }
    }
}
