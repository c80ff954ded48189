/*
 * Represents a structured view whose subordinate list is read once at startup and stored as the
 * raw list of BACnet values. GetObjects gathers the BACnet object nodes below this one in the node
 * tree, and present values are ignored.
 */
using BOSCommon.Node.Attributes;
using System;
using System.Collections.Generic;
using System.IO.BACnet;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using RenriLia.BACnet.Common;

namespace RenriLia.BACnet.Values
{
    [Serializable]
    [NodeInfo(DisplayName = "Structured View", Icon = "MultiStateValue.svg", Parents = "RenriLia.BACnet.Values.Folder, RenriLia.BACnet")]
    public class StructuredView : BACnetObjectBase
    {
        public StructuredView() { }

        public StructuredView(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            BACnetPropertyReader.AddOneTimeReadProperty(BacnetPropertyIds.PROP_SUBORDINATE_LIST);
        }

        private IList<BacnetValue> slt;
        /// <summary>
        /// Has no NodeValue attribute and no saved-value restore. It holds only what the latest
        /// matching batch delivered and is null before then.
        /// </summary>
        public IList<BacnetValue> SubordinateList
        {
            get => slt;
            set
            {
                slt = value;
                this.OnPropertyChanged(nameof(SubordinateList));
            }
        }

        public List<BACnetObjectBase> GetObjects()
        {
            // ToList gives the caller its own list, built from the descendants found at the time
            // of the call.
            return Host.GetDescendantsNodeObjectsOfType<BACnetObjectBase>().ToList();
        }

        public override void SetPresentValue(object? newValue)
        {
        }

        public override void UpdateValues(List<BacnetPropertyValue> values)
        {
            base.UpdateValues(values);

            foreach (BacnetPropertyValue value in values)
            {
                if (value.property.propertyIdentifier == (int)BacnetPropertyIds.PROP_SUBORDINATE_LIST)
                {
                    SubordinateList = value.value;
                }
            }
        }
    }
}
