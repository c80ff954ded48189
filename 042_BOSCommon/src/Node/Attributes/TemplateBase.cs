using System;

namespace BOSCommon.Node.Attributes
{
    /// <summary>
    /// The display settings of a node value that a node may set per value (NodeHost.SetValueSetting)
    /// over its [NodeValue] attribute: the control template, image, unit, limits and decimals.
    /// </summary>
    [Serializable]
    public class TemplateBase
    {
        public string Template { get; set; }

        public string Image { get; set; }

        public string Unit { get; set; }

        public object MinValue { get; set; }

        public object MaxValue { get; set; }

        public int? DecimalPlaces { get; set; }
    }
}
