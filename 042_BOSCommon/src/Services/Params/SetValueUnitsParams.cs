namespace BOSCommon.Services.Params
{
    /// <summary>How one value of a node is shown (its unit, decimals, limits, texts), as the configurator sets it.</summary>
    public class SetValueUnitsParams
    {
        /// <summary>Path of the node.</summary>
        public string objectName { get; set; }

        public string valueName { get; set; }

        /// <summary>Texts of the value's states ("0=Off;1=On").</summary>
        public string Descriptions { get; set; }

        public int DecimalPlaces { get; set; }

        public double MaxValue { get; set; }

        public double MinValue { get; set; }

        public string TextFalse { get; set; }

        public string TextTrue { get; set; }

        public string Unit { get; set; }
    }
}
