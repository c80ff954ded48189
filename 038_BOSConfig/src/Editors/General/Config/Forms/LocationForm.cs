/*
 * Shows the Sun node's latitude and longitude for editing and returns the edited values through
 * Latitude and Longitude. The form never writes to the node, so the caller applies the values
 * after OK.
 */
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.Helpers;

namespace BOSConfig.Editors.General.Config.Forms
{
    /// <summary>The building's geographical location (the Sun node's Latitude and Longitude, in degrees); the values after OK.</summary>
    public class LocationForm : Form
    {
        /// <summary>
        /// The ranges match valid coordinates, and six decimal places keep about a tenth of a
        /// metre.
        /// </summary>
        private readonly NumericUpDown mLatitude = new NumericUpDown { Name = "numericLatitude", Minimum = -90, Maximum = 90, DecimalPlaces = 6, Dock = DockStyle.Fill };
        private readonly NumericUpDown mLongitude = new NumericUpDown { Name = "numericLongitude", Minimum = -180, Maximum = 180, DecimalPlaces = 6, Dock = DockStyle.Fill };

        public LocationForm(NodeHost sun)
        {
            Name = "LocationForm";
            Text = "Location";
            ClientSize = new Size(320, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            var fields = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
            fields.Controls.Add(new Label { Text = "Latitude", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            fields.Controls.Add(mLatitude, 1, 0);
            fields.Controls.Add(new Label { Text = "Longitude", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
            fields.Controls.Add(mLongitude, 1, 1);
            Controls.Add(fields);
            DialogButtons.Add(this);
            // The settings must hold boxed doubles, or the unboxing cast throws; a value outside
            // the range makes setting Value throw ArgumentOutOfRangeException.
            mLatitude.Value = (decimal)(double)sun.GetSetting("Latitude");
            mLongitude.Value = (decimal)(double)sun.GetSetting("Longitude");
        }

        public double Latitude => (double)mLatitude.Value;

        public double Longitude => (double)mLongitude.Value;
    }
}
