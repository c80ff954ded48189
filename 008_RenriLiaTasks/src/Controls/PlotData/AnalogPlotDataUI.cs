/*
 * Holds the display settings for one analog plot series: color, legend text, step or filled
 * drawing, and which statistics appear in the legend. Each setting is a field-backed property that
 * raises OnPropertyChanged when set, and its SettingInfo attribute gives it a display name,
 * category and description. The parameterless constructor assigns defaults through the properties,
 * so each default also raises a change notification, while the serialization constructor sets no
 * defaults and hands the data to the HostObject base.
 */
using BOSCommon.Object.Attributes;
using BOSCommon.Drawing;
using System.Runtime.Serialization;
using BOSCommon.Node.Object;

namespace RenriLia.Tasks.Controls.PlotData
{
    [Serializable]
    public class AnalogPlotDataUI : HostObject
    {
        private Color plotColor;
        private string legendText;
        private bool stepPlot;
        private bool fillPlot;
        private bool showMinValue;
        private bool showMaxValue;
        private bool showAverageValue;
        private bool showCurrentValue;

        public AnalogPlotDataUI()
        {
            // Opaque color: alpha 255 with RGB 154, 200, 207.
            PlotColor = Color.FromArgb(255, 154, 200, 207);
            StepPlot = false;
            ShowMinValue = false;
            ShowMaxValue = false;
            // Average is the only legend statistic turned on by default; ShowCurrentValue is never
            // assigned here and stays false.
            ShowAverageValue = true;
            ShowMinValue = false;
            // Empty string rather than null, so a newly constructed object never has a null legend
            // text.
            LegendText = "";
            // Defaults to true, so a new plot draws as a filled area.
            FillPlot = true;
        }

        /// <summary>
        /// Used for deserialization; it assigns no defaults of its own and passes the data to the
        /// HostObject base constructor.
        /// </summary>
        public AnalogPlotDataUI(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {
        }

        #region Settings

        [SettingInfo(DisplayName = "Plot Color", Category = "Graph properties", Description = "Default plot color.")]
        public Color PlotColor { get { return plotColor; } set { plotColor = value; OnPropertyChanged(); } }
        /// <summary>
        /// Translate = true marks the legend text for translation, the only setting in this class
        /// that has it.
        /// </summary>
        [SettingInfo(DisplayName = "Legend Text", Category = "Graph properties", Description = "Text displayed on a legend.", Translate = true)]
        public string LegendText { get { return legendText; } set { legendText = value; OnPropertyChanged(); } }
        [SettingInfo(DisplayName = "Step Plot", Category = "Graph properties", Description = "Plot with step line.")]
        public bool StepPlot { get { return stepPlot; } set { stepPlot = value; OnPropertyChanged(); } }
        [SettingInfo(DisplayName = "Fill Plot", Category = "Graph properties", Description = "Draw chart as filled area.")]
        public bool FillPlot { get { return fillPlot; } set { fillPlot = value; OnPropertyChanged(); } }
        [SettingInfo(DisplayName = "Show Min Value", Category = "Graph properties", Description = "Show minimum value in legend.")]
        public bool ShowMinValue { get { return showMinValue; } set { showMinValue = value; OnPropertyChanged(); } }
        [SettingInfo(DisplayName = "Show Max Value", Category = "Graph properties", Description = "Show maximum value in legend.")]
        public bool ShowMaxValue { get { return showMaxValue; } set { showMaxValue = value; OnPropertyChanged(); } }
        [SettingInfo(DisplayName = "Show Average Value", Category = "Graph properties", Description = "Show average value in legend.")]
        public bool ShowAverageValue { get { return showAverageValue; } set { showAverageValue = value; OnPropertyChanged(); } }
        [SettingInfo(DisplayName = "Show Current Value", Category = "Graph properties", Description = "Show current value in legend.")]
        public bool ShowCurrentValue { get { return showCurrentValue; } set { showCurrentValue = value; OnPropertyChanged(); } }

        #endregion Settings
    }
}
