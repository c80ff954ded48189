/*
 * Holds the display settings for one counter plot series: color, legend text and which statistics
 * the legend shows. Each field-backed property raises OnPropertyChanged when set and carries a
 * SettingInfo attribute with its display name, category and description. Defaults come from the
 * parameterless constructor through the properties, while the serialization constructor sets none
 * and passes the data to the HostObject base.
 */
using BOSCommon.Object.Attributes;
using BOSCommon.Drawing;
using System.Runtime.Serialization;
using BOSCommon.Node.Object;

namespace RenriLia.Tasks.Controls.PlotData
{
    [Serializable]
    public class CounterPlotDataUI : HostObject
    {
        private Color plotColor;
        private string legendText;
        private bool showMinValue;
        private bool showMaxValue;
        private bool showSumValue;
        private bool showTotalValue;

        public CounterPlotDataUI()
        {
            // Opaque color: alpha 255 with RGB 161, 197, 188.
            PlotColor = Color.FromArgb(255, 161, 197, 188);
            ShowMinValue = false;
            ShowMaxValue = false;
            // Sum is the only legend statistic turned on by default.
            ShowSumValue = true;
            ShowTotalValue = false;
            // Empty string rather than null, so the legend text of a new object is never null.
            LegendText = "";
        }

        /// <summary>
        /// Used for deserialization; it sets no defaults and passes the data to the HostObject base
        /// constructor.
        /// </summary>
        public CounterPlotDataUI(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {
        }

        #region Settings

        [SettingInfo(DisplayName = "Plot Color", Category = "Graph properties", Description = "Default plot color.")]
        public Color PlotColor { get { return plotColor; } set { plotColor = value; OnPropertyChanged(); } }
        /// <summary>
        /// Translate = true marks the legend text for translation, unlike the other settings here.
        /// </summary>
        [SettingInfo(DisplayName = "Legend Text", Category = "Graph properties", Description = "Text displayed on a legend.", Translate = true)]
        public string LegendText { get { return legendText; } set { legendText = value; OnPropertyChanged(); } }
        [SettingInfo(DisplayName = "Show Min Value", Category = "Graph properties", Description = "Show minimum value in legend.")]
        public bool ShowMinValue { get { return showMinValue; } set { showMinValue = value; OnPropertyChanged(); } }
        [SettingInfo(DisplayName = "Show Max Value", Category = "Graph properties", Description = "Show maximum value in legend.")]
        public bool ShowMaxValue { get { return showMaxValue; } set { showMaxValue = value; OnPropertyChanged(); } }
        [SettingInfo(DisplayName = "Show Sum Value", Category = "Graph properties", Description = "Show average value in legend.")]
        public bool ShowSumValue { get { return showSumValue; } set { showSumValue = value; OnPropertyChanged(); } }
        [SettingInfo(DisplayName = "Show Total Value", Category = "Graph properties", Description = "Show current value in legend.")]
        public bool ShowTotalValue { get { return showTotalValue; } set { showTotalValue = value; OnPropertyChanged(); } }

        #endregion Settings
    }
}
