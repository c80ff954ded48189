/*
 * Describes a power outlet for accessory discovery through two required references, On and Outlet
 * In Use. The references are built and numbered in OnCreate and added to ReferenceList in
 * OnStartAsync. Both must report IsSet before GetAccessoryData attaches a service to the base
 * accessory.
 */
using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCommon.Node.Attributes;
using ZalraNor.Devices.Base;
using ZalraNor.HAP;
using ZalraNor.HAP.Service;
using ZalraNor.References;

namespace ZalraNor.Devices
{
    /// <summary>
    /// Node that defines a Outlet Service.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Outlet", Icon = "Outlet.svg", Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
    public class Outlet : HAPDevice
    {
        #region Fields

        /// <summary>
        /// Unlike the sensor nodes, this node has no optional references. Both fields are required
        /// by GetAccessoryData.
        /// </summary>
        private On on;
        private OutletInUse outletInUse;

        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public Outlet()
        {
        }

        /// <summary>
        /// Deserialization Constructor
        /// </summary>
        public Outlet(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets and sets On Reference.
        /// </summary>
        [NodeSetting(DisplayName = "On", Category = "\tRequired", Description = "This characteristic represents the states for on and off.")]
        public On OnReference
        {
            get => on;
            // Setter stores the value and then raises OnPropertyChanged, with no equality check.
            set
            {
                on = value;
                OnPropertyChanged(nameof(OnReference));
            }
        }

        /// <summary>
        /// Gets and sets OutletInUse Reference.
        /// </summary>
        [NodeSetting(DisplayName = "Outlet In Use", Category = "\tRequired", Description = "This characteristic describes if the power outlet has an appliance e.g., a floor lamp, physically plugged in. This characteristic is set to True even if the plugged-in appliance is off.")]
        public OutletInUse OutletInUseReference
        {
            get => outletInUse;
            set
            {
                outletInUse = value;
                OnPropertyChanged(nameof(OutletInUseReference));
            }
        }

        #endregion

        #region BHomeKitNode Implementation

        /// <summary>
        /// Builds both references after the base creation and numbers them 9 and 10.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            OnReference = new On();
            OutletInUseReference = new OutletInUse();

            OnReference.Iid = 9;
            OutletInUseReference.Iid = 10;
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            // Added after the base start, in Iid order.
            ReferenceList.Add(OnReference);
            ReferenceList.Add(OutletInUseReference);
        }

        #endregion

        #region IAccessoryDiscovery Implementation

        public override Accessory GetAccessoryData()
        {
            // Both references must be set. If On is set but Outlet In Use is not, the second
            // operand is true and null is returned before the base call.
            if (!OnReference.IsSet() || !OutletInUseReference.IsSet())
            {
                return null;
            }

            Accessory accessory = base.GetAccessoryData();
            if (accessory == null)
            {
                return null;
            }

            // Wraps ReferenceList in one service with "47" and 8 and attaches it to the base
            // accessory.
            HAPService outletService = new HAPService("47", 8, ReferenceList);
            accessory.Services.Add(outletService);

            return accessory;
        }

        #endregion
    }
}
