/*
 * Models a carbon monoxide sensor as a HAP device node exposing one required detection flag, four
 * status flags, and the current and peak levels. The references are created and numbered 9 to 15
 * in OnCreate, collected into the inherited ReferenceList by OnStartAsync, and published by
 * GetAccessoryData as one service on the accessory built by the base class. The calls depend on
 * that order: GetAccessoryData and OnStartAsync both read the references that OnCreate assigns. No
 * accessory is produced until the detection characteristic is set.
 */
using BOSCommon.Node.Attributes;
using ZalraNor.HAP.Service;
using ZalraNor.References;
using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace ZalraNor.Devices
{
    [Serializable]
    [NodeInfo(DisplayName = "Carbon Monoxide Sensor", Icon = @"CarbonMonoxide.svg", Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
    public class CarbonMonoxideSensor : Base.HAPDevice
    {
        #region Private Fields

        /// <summary>
        /// This is the required characteristic's backing field. The gate in GetAccessoryData
        /// dereferences it, so a null here throws there rather than returning null.
        /// </summary>
        private CarbonMonoxideDetected _CarbonMonoxideDetectedReference;
        private StatusActive _StatusActiveReference;
        private StatusFault _StatusFaultReference;
        private StatusTampered _StatusTamperedReference;
        private StatusLowBattery _StatusLowBatteryReference;
        private CarbonMonoxideLevel _CarbonMonoxideLevelReference;
        private CarbonMonoxidePeakLevel _CarbonMonoxidePeakLevelReference;
        #endregion

        #region Public Properties

        /// <summary>
        /// Of the seven, only this setting carries the tab-prefixed "\tRequired" category. It is
        /// the only one GetAccessoryData checks before building an accessory.
        /// </summary>
        [NodeSetting(DisplayName = "Carbon Monoxide Detected", Category = "\tRequired", Description = "This characteristic indicates if a sensor detects abnormal levels of Carbon Monoxide. Value should revert to 0 after the Carbon Monoxide levels drop to normal levels. Minimum value is 0, maximum value is 1. Meaning of values:\r\n0 - Carbon Monoxide levels are normal\r\n1 - Carbon Monoxide levels are abnormal")]
        public CarbonMonoxideDetected CarbonMonoxideDetectedReference
        {
            get => _CarbonMonoxideDetectedReference;
            set
            {
                _CarbonMonoxideDetectedReference = value;
                // Each setter stores the new object and then raises OnPropertyChanged with the
                // property's name. Assigning the same object again still raises the notification,
                // because there is no equality check.
                OnPropertyChanged("CarbonMonoxideDetectedReference");
            }
        }

        [NodeSetting(DisplayName = "Status Active", Category = @"Optional", Description = "This characteristic describes an accessoryʼs current working status. A value of true indicates that the accessory is active and is functioning without any errors.")]
        public StatusActive StatusActiveReference
        {
            get => _StatusActiveReference;
            set
            {
                _StatusActiveReference = value;
                OnPropertyChanged("StatusActiveReference");
            }
        }

        [NodeSetting(DisplayName = "Status Fault", Category = @"Optional", Description = "This characteristic describes an accessory which has a fault. A non-zero value indicates that the accessory has experienced a fault that may be interfering with its intended functionality. A value of 0 indicates that there is no fault. Minimum value is 0, maximum value is 1. Meaning of values:\r\n0 - No Fault\r\n1 - General Fault")]
        public StatusFault StatusFaultReference
        {
            get => _StatusFaultReference;
            set
            {
                _StatusFaultReference = value;
                OnPropertyChanged("StatusFaultReference");
            }
        }

        [NodeSetting(DisplayName = "Status Tampered", Category = @"Optional", Description = "This characteristic describes an accessory which has been tampered with. A status of 1 indicates that the accessory has been tampered with. Value should return to 0 when the accessory has been reset to a non-tampered state. Minimum value is 0, maximum value is 1. Meaning of values:\r\n0 - Accessory is not tampered\r\n1 - Accessory is tampered with")]
        public StatusTampered StatusTamperedReference
        {
            get => _StatusTamperedReference;
            set
            {
                _StatusTamperedReference = value;
                OnPropertyChanged("StatusTamperedReference");
            }
        }

        [NodeSetting(DisplayName = "Status Low Battery", Category = @"Optional", Description = "This characteristic describes an accessory's battery status. A status of 1 indicates that the battery level of the accessory is low. Value should return to 0 when the battery charges to a level thats above the low threshold. Minimum value is 0, maximum value is 1. Meaning of values:\r\n0 - Battery level is normal\r\n1 - Battery level is low")]
        public StatusLowBattery StatusLowBatteryReference
        {
            get => _StatusLowBatteryReference;
            set
            {
                _StatusLowBatteryReference = value;
                OnPropertyChanged("StatusLowBatteryReference");
            }
        }

        /// <summary>
        /// The description states a bound of 0 to 100 ppm, a thousandth of the carbon dioxide
        /// sensor's 100000. The bound is text only and is not enforced in this class.
        /// </summary>
        [NodeSetting(DisplayName = "Carbon Monoxide Level", Category = @"Optional", Description = "This characteristic indicates the Carbon Monoxide levels detected in parts per million (ppm). Minimum value is 0, maximum value is 100.")]
        public CarbonMonoxideLevel CarbonMonoxideLevelReference
        {
            get => _CarbonMonoxideLevelReference;
            set
            {
                _CarbonMonoxideLevelReference = value;
                OnPropertyChanged("CarbonMonoxideLevelReference");
            }
        }

        [NodeSetting(DisplayName = "Carbon Monoxide Peak Level", Category = @"Optional", Description = "This characteristic indicates the highest detected level (ppm) of carbon monoxide detected by a sensor. Minimum value is 0, maximum value is 100.")]
        public CarbonMonoxidePeakLevel CarbonMonoxidePeakLevelReference
        {
            get => _CarbonMonoxidePeakLevelReference;
            set
            {
                _CarbonMonoxidePeakLevelReference = value;
                OnPropertyChanged("CarbonMonoxidePeakLevelReference");
            }
        }
        #endregion

        #region Public Constructors

        public CarbonMonoxideSensor()
        {
        }

        /// <summary>
        /// The serialization constructor passes info and ctxt straight to the base class and
        /// restores no fields of its own here.
        /// </summary>
        public CarbonMonoxideSensor(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }
        #endregion

        #region Protected Methods

        protected override void OnCreate()
        {
            base.OnCreate();
            // Every reference is replaced with a new object, so any earlier references are dropped
            // from this node's properties. The Iids below can only be set once these objects
            // exist.
            CarbonMonoxideDetectedReference = new CarbonMonoxideDetected();
            StatusActiveReference = new StatusActive();
            StatusFaultReference = new StatusFault();
            StatusTamperedReference = new StatusTampered();
            StatusLowBatteryReference = new StatusLowBattery();
            CarbonMonoxideLevelReference = new CarbonMonoxideLevel();
            CarbonMonoxidePeakLevelReference = new CarbonMonoxidePeakLevel();
            // The Iids are numbered 9 to 15 in declaration order. The detection flag takes 9 and
            // the peak level 15, matching the order OnStartAsync adds them.
            CarbonMonoxideDetectedReference.Iid = 9;
            StatusActiveReference.Iid = 10;
            StatusFaultReference.Iid = 11;
            StatusTamperedReference.Iid = 12;
            StatusLowBatteryReference.Iid = 13;
            CarbonMonoxideLevelReference.Iid = 14;
            CarbonMonoxidePeakLevelReference.Iid = 15;
        }

        protected override async Task OnStartAsync()
        {
            // The base start completes first, and then the seven references are appended in Iid
            // order. GetAccessoryData later passes the whole list, unfiltered, to the service.
            await base.OnStartAsync();
            ReferenceList.Add(CarbonMonoxideDetectedReference);
            ReferenceList.Add(StatusActiveReference);
            ReferenceList.Add(StatusFaultReference);
            ReferenceList.Add(StatusTamperedReference);
            ReferenceList.Add(StatusLowBatteryReference);
            ReferenceList.Add(CarbonMonoxideLevelReference);
            ReferenceList.Add(CarbonMonoxidePeakLevelReference);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns null in two cases: the detection reference is not set, or the base method
        /// returns null. Otherwise it returns the base accessory with one more entry in Services.
        /// Example: if the detection flag is set but the base method returns null, this method
        /// returns null and adds no service.
        /// </summary>
        public override HAP.Accessory GetAccessoryData()
        {
            // The check happens before base.GetAccessoryData, so an unset sensor never calls the
            // base method at all.
            if (!CarbonMonoxideDetectedReference.IsSet())
                return null;
            HAP.Accessory accessory = base.GetAccessoryData();
            if (accessory == null)
                return null;
            // The service receives ReferenceList itself, so it sees exactly what OnStartAsync
            // appended; if start has not run, the service gets whatever the list holds at that
            // moment.
            HAPService Service_CarbonMonoxideSensor = new HAPService(@"7F", 8, ReferenceList);
            accessory.Services.Add(Service_CarbonMonoxideSensor);
            return accessory;
        }
        #endregion

    }
}
