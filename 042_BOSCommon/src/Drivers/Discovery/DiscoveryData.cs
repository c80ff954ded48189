using System.Collections.Generic;

namespace BOSCommon.Drivers.Discovery
{
    /// <summary>
    /// One device found by a discovery driver; the configurator lists the <see cref="Columns"/>
    /// properties with the given <see cref="Widths"/> (-1 fills the rest).
    /// </summary>
    public class DiscoveryData
    {
        /// <summary>Network address of the found device.</summary>
        public string Address { get; set; }

        /// <summary>Names of the properties shown, one column each.</summary>
        public virtual List<string> Columns => new() { "Address" };

        /// <summary>Column widths in pixels; -1 fills the remaining width.</summary>
        public virtual List<int> Widths => new() { -1 };

        public override string ToString()
        {
            return Address;
        }
    }
}
