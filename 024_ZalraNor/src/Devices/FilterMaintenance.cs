/*
 * Models a filter maintenance accessory with three characteristic references, and only Filter
 * Change Indication must be set for an accessory to be built. OnCreate creates the references and
 * numbers them 9 to 11. OnStartAsync appends them to the inherited ReferenceList. GetAccessoryData
 * adds one service over that list to the base accessory. Property setters raise change
 * notifications under literal names that must match the properties.
 */
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using ZalraNor.Devices.Base;
using ZalraNor.HAP.Service;
using ZalraNor.References;
using ZalraNor.References.Base;

namespace ZalraNor.Devices
{
    [NodeInfo(DisplayName = "Filter Maintenance", Icon = "Filter.svg", Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
    [Serializable]
    public class FilterMaintenance : HAPDevice
    {
        public FilterMaintenance() { }
        /// <summary>
        /// Deserialization constructor; restoring is left entirely to the base constructor.
        /// </summary>
        public FilterMaintenance(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// Backing field for the required characteristic that GetAccessoryData checks before
        /// building anything.
        /// </summary>
        private FilterChangeIndication filterChangeIndicationReference;
        [NodeSetting(DisplayName = "[Required] Filter Change Indication", Category = "\tRequired", Description =
            "This characteristic describes if a filter needs to be changed. Minimum value is 0, maximum value is 1. Meaning of values:\r\n" +
            "0 - Filter does not need to be changed\r\n1 - Filter needs to be changed")]
        public FilterChangeIndication FilterChangeIndicationReference
        {
            get => filterChangeIndicationReference;
            set { filterChangeIndicationReference = value; OnPropertyChanged("FilterChangeIndicationReference"); }
        }
        private FilterLifeLevel filterLifeLevelReference;
        [NodeSetting(DisplayName = "Filter Life Level", Category = "Optional", Description =
            "This characteristic describes the current filter life level. Minimum value is 0, maximum value is 100.")]
        public FilterLifeLevel FilterLifeLevelReference
        {
            get => filterLifeLevelReference;
            set { filterLifeLevelReference = value; OnPropertyChanged("FilterLifeLevelReference"); }
        }
        private ResetFilterIndication resetFilterIndicationReference;
        [NodeSetting(DisplayName = "Reset Filter Indication", Category = "Optional", Description =
            "This characteristic allows a user to reset the filter indication. When the value of 1 is written to this characteristic by the user, "+
            "the accessory should reset it to 0 once the relevant action to reset the filter indication is executed. If the accessory supports Filter Change Indication,"+
            " the value of that characteristic should also reset back to 0. Minimum value is 0, maximum value is 1.")]
        public ResetFilterIndication ResetFilterIndicationReference
        {
            get => resetFilterIndicationReference;
            set { resetFilterIndicationReference = value; OnPropertyChanged("ResetFilterIndicationReference"); }
        }

        /// <summary>
        /// Creates the three references through the property setters, so each raises a change
        /// notification, then assigns ids 9, 10 and 11 in declaration order.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            FilterChangeIndicationReference = new FilterChangeIndication();
            FilterLifeLevelReference = new FilterLifeLevel();
            ResetFilterIndicationReference = new ResetFilterIndication();

            FilterChangeIndicationReference.Iid = 9;
            FilterLifeLevelReference.Iid = 10;
            ResetFilterIndicationReference.Iid = 11;
        }
        /// <summary>
        /// Runs the base start first, then appends the references. They reach the published service
        /// only through this list, so a reference left out here is absent from the accessory.
        /// </summary>
        protected async override Task OnStartAsync()
        {
            await base.OnStartAsync();
            ReferenceList.Add(FilterChangeIndicationReference);
            ReferenceList.Add(FilterLifeLevelReference);
            ReferenceList.Add(ResetFilterIndicationReference);
        }

        public override HAP.Accessory GetAccessoryData()
        {
            // If Filter Change Indication has no value, the method returns null before asking the
            // base for anything. This dereferences the reference, so OnCreate must have run.
            // Filter Life Level and Reset Filter Indication are never checked.
            if (!FilterChangeIndicationReference.IsSet())
                return null;
            var accessory = base.GetAccessoryData();
            // A null from the base also yields null, and no service is created.
            if (accessory == null) return null;

            // One service carries every entry of ReferenceList, whether set or not; no second
            // service is added.
            HAPService service = new HAPService("BA", 8, ReferenceList);
            accessory.Services.Add(service);

            return accessory;
        }
    }
}
