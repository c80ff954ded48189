/*
 * Default interface members shared by label clusters. One renders LabelList as text; the other
 * rebuilds it from a JSON array of Matter structures.
 */
using BOSCommon.Drivers.Matter;
using RenriLia.Matter.Clusters.General.Labels.Attributes;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Common;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Clusters.Common.Interfaces
{
	public interface ILabelCollection : ICluster, ISetAttributes
    {
        public List<LabelPair> LabelList { get; set; }

        /// <summary>
        /// Each pair is joined as Label-Value with ", ", so (room, kitchen) and (floor, 2) give
        /// "room-kitchen, floor-2". A null or empty list gives an empty string.
        /// </summary>
        public string GetLabelsToString()
        {
            List<LabelPair> pairs = LabelList ?? [];
            return string.Join(", ", pairs.Select(p => $"{p.Label}-{p.Value}"));
        }

        /// <summary>
        /// Ignores attributeId and replaces the whole list. The list is cleared first and left
        /// empty for a null array. Each token's label and value are read from its structure
        /// elements by the LabelAttribute keys.
        /// </summary>
        void ISetAttributes.SetAttributeArray(uint attributeId, JArray? values)
        {
            if (LabelList is null) LabelList = [];
            LabelList.Clear();

            if (values is null) return;

            foreach (JToken token in values)
            {
                MatterStructure structure = token.To<MatterStructure>();
                string label = structure.MatterStructureElements[(byte)LabelAttribute.Label].Value.ToString()!;
                string matterValue = structure.MatterStructureElements[(byte)LabelAttribute.Value].Value.ToString()!;
                LabelList.Add(new LabelPair(label, matterValue));
            }
        }
    }
}
