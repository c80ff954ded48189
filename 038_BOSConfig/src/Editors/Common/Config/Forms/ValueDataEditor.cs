/*
 * Shows six display properties of one NodeValueData as name and value rows, reading and writing
 * them by reflection. The edited texts are written back only when the dialog button is clicked.
 * ShowData must run before Save, because Save writes into the object that ShowData stored.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using BOSCommon.Node.Attributes;
using BOSConfig.Editors.Common.Config.Helpers;

namespace BOSConfig.Editors.Common.Config.Forms
{
    /// <summary>
    /// Edits how a value is shown: its unit, decimal places, limits and the texts of false and
    /// true. OK writes them into the NodeValueData; the values grid then sends them to the node.
    /// </summary>
    public class ValueDataEditor : Form
    {
        /// <summary>
        /// The order here is the row order. A name with no matching public property gets no row in
        /// ShowData and is skipped in Save.
        /// </summary>
        private static readonly string[] Fields = { "Unit", "DecimalPlaces", "MinValue", "MaxValue", "TextFalse", "TextTrue" };
        private readonly DataGridView mGrid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, Name = "gridUnits" };
        private NodeValueData mData;

        public ValueDataEditor()
        {
            Name = "ValueDataEditor";
            Text = "Value display";
            ClientSize = new Size(380, 240);
            mGrid.Columns.Add("Name", "Setting");
            mGrid.Columns.Add("Value", "Value");
            mGrid.Columns[0].ReadOnly = true;
            Controls.Add(mGrid);
            DialogButtons.Add(this).Click += (s, e) => Save();
            // With no accept button, Enter in a grid cell stays in the grid and does not trigger
            // the dialog button.
            AcceptButton = null;
        }

        public void ShowData(NodeValueData data)
        {
            mData = data;
            Text = data.Attribute?.GetDisplayName(data.Name) ?? data.Name;
            mGrid.Rows.Clear();
            foreach (string field in Fields)
            {
                PropertyInfo property = typeof(NodeValueData).GetProperty(field);
                if (property != null)
                {
                    object value = property.GetValue(data, null);
                    // "R": double.MinValue/MaxValue (no limit set) must read back, the shortest text overflows.
                    mGrid.Rows.Add(field, value is double number ? number.ToString("R") : Convert.ToString(value));
                }
            }
        }

        private void Save()
        {
            foreach (DataGridViewRow row in mGrid.Rows)
            {
                // Column 0 holds the property name that ShowData wrote, so each row finds its
                // property again.
                PropertyInfo property = typeof(NodeValueData).GetProperty((string)row.Cells[0].Value);
                if (property?.CanWrite != true)
                {
                    continue;
                }

                string text = row.Cells[1].Value as string;
                // A Nullable type such as int? is converted as int.
                Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                // Empty text becomes null only for reference and Nullable types, and an object
                // property keeps the raw text. Everything else goes through the type's converter,
                // so "2" becomes the int 2 for an int property.
                object value = string.IsNullOrEmpty(text) && (!type.IsValueType || Nullable.GetUnderlyingType(property.PropertyType) != null) ? null
                    : type == typeof(object) ? text : TypeDescriptor.GetConverter(type).ConvertFromString(text);
                property.SetValue(mData, value, null);
            }
        }
    }
}
