/*
 * Publishes an on/off switch as an accessory whose single service holds one On reference. OnCreate
 * creates that reference with Iid 9, and OnStartAsync appends it to the inherited ReferenceList.
 * GetAccessoryData publishes it only once it is set.
 */
using System;
using System.Threading.Tasks;
using BOSCommon.Node.Attributes;
using ZalraNor.Devices.Base;
using ZalraNor.HAP.Service;
using ZalraNor.References;

namespace ZalraNor.Devices
{

    [Serializable]
    [NodeInfo(DisplayName = "Switch", Icon = "Switch.svg", Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
    public class Switch : HAPDevice
    {
        private On _OnReference;

        #region public methods
        public Switch() { }
        public Switch(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }
        #endregion
        
        #region public properties
        [NodeSetting(Category = "	Required", DisplayName = "On", Description = "This characteristic represents the states for on and off.")]
        public On OnReference
        {
            get => _OnReference;
            set
            {
                _OnReference = value;
                // The notification fires on every assignment, including the one in OnCreate.
                OnPropertyChanged(nameof(OnReference));
            }
        }
        #endregion

        #region public methods
        protected override void OnCreate()
        {
            base.OnCreate();

            // The object initializer sets Iid 9 before the setter stores the object, so the change
            // notification already sees the numbered reference.
            OnReference = new()
            {
                Iid = 9
            };
        }
        
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            
            ReferenceList.Add(OnReference);
        }

        #region HAP Methods
        public override HAP.Accessory GetAccessoryData()
        {
            // With only one characteristic, an unset On makes the whole method return null and no
            // service is built.
            if (!OnReference.IsSet())
                return null;

            var accessory = base.GetAccessoryData();

            if (accessory == null)
                return null;
            
            // 8 and the fixed type string go to the service together with ReferenceList, whose
            // entry from this class is OnReference.
            var service = new HAPService("49", 8, ReferenceList);

            accessory.Services.Add(service);
            
            return accessory;
        }
        #endregion
        #endregion
    }
}
