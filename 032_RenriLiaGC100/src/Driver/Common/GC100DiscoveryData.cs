using BOSCommon.Drivers.Discovery;
using System.Collections.Generic;

namespace RenriLia.GC100.Driver.Common
{
    [System.Serializable]
    public class GC100DiscoveryData : DiscoveryData
    {
        /// <summary>
        /// Model of GC100
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// Gui columns for Discovery
        /// </summary>
        public override List<string> Columns => ["Address", "Model"];
        /// <summary>
        /// Width of each column
        /// </summary>
        public override List<int> Widths => [250, -1];


        /// <summary>
        /// Constructor
        /// </summary>
        public GC100DiscoveryData()
        {
        }
    }
}
