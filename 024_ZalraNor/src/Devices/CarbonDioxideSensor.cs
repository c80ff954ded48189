/*
 * Models a carbon dioxide sensor as a HAP device node with seven characteristic references: one
 * required detection flag, four status flags, and the current and peak levels. OnCreate builds
 * each reference and gives it a fixed Iid from 9 to 15. OnStartAsync then appends them, in that
 * same order, to the inherited ReferenceList. GetAccessoryData wraps that list in one service and
 * adds it to the accessory the base class returns, but it returns null until the detection
 * reference reports IsSet.
 */
using BOSCommon.Node.Attributes;
using ZalraNor.HAP.Service;
using ZalraNor.References;
using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace ZalraNor.Devices
{
    /// <summary>
    /// The NodeInfo attribute supplies the editor display name, the icon file and the parent node
    /// types, with two parents separated by a semicolon.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Carbon Dioxide Sensor", Icon = @"CarbonDioxide.svg", Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
    public class CarbonDioxideSensor : Base.HAPDevice
    {
        #region Private Fields

        /// <summary>
        /// This is the backing field for the one required characteristic. GetAccessoryData calls
        /// IsSet on it, so it must be non-null by then.
        /// </summary>
        private CarbonDioxideDetected _CarbonDioxideDetectedReference;
        private StatusActive _StatusActiveReference;
        private StatusFault _StatusFaultReference;
        private StatusTampered _StatusTamperedReference;
        private StatusLowBattery _StatusLowBatteryReference;
        private CarbonDioxideLevel _CarbonDioxideLevelReference;
        private CarbonDioxidePeakLevel _CarbonDioxidePeakLevelReference;
        #endregion

        #region Public Properties

        /// <summary>
        /// The Category string begins with a tab character, so it differs from a plain "Required",
        /// and any code that matches categories must include the tab. The 0 to 1 range in
        /// Description is display text only; nothing in this class checks the value.
        /// </summary>
        [NodeSetting(DisplayName = "Carbon Dioxide Detected", Category = "\tRequired", Description = "This characteristic indicates if a sensor detects abnormal levels of Carbon Dioxide. Value should revert to 0 after the Carbon Dioxide levels drop to normal levels. Minimum value is 0, maximum value is 1. Meaning of values:\r\n0 - Carbon Dioxide levels are normal\r\n1 - Carbon Dioxide levels are abnormal")]
        public CarbonDioxideDetected CarbonDioxideDetectedReference
        {
            get => _CarbonDioxideDetectedReference;
            set
            {
                _CarbonDioxideDetectedReference = value;
                // The name passed to OnPropertyChanged is a string literal and must match the
                // property name. Renaming the property without updating the literal sends
                // notifications under the old name.
                OnPropertyChanged("CarbonDioxideDetectedReference");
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
        /// The 0 to 100000 ppm bound lives only in the description text; the carbon monoxide sensor
        /// describes a bound of 100 instead.
        /// </summary>
        [NodeSetting(DisplayName = "Carbon Dioxide Level", Category = @"Optional", Description = "This characteristic indicates the detected level of Carbon Dioxide in parts per million (ppm). Minimum value is 0, maximum value is 100000.")]
        public CarbonDioxideLevel CarbonDioxideLevelReference
        {
            get => _CarbonDioxideLevelReference;
            set
            {
                _CarbonDioxideLevelReference = value;
                OnPropertyChanged("CarbonDioxideLevelReference");
            }
        }

        [NodeSetting(DisplayName = "Carbon Dioxide Peak Level", Category = @"Optional", Description = "This characteristic indicates the highest detected level (ppm) of carbon dioxide detected by a sensor. Minimum value is 0, maximum value is 100000.")]
        public CarbonDioxidePeakLevel CarbonDioxidePeakLevelReference
        {
            get => _CarbonDioxidePeakLevelReference;
            set
            {
                _CarbonDioxidePeakLevelReference = value;
                OnPropertyChanged("CarbonDioxidePeakLevelReference");
            }
        }
        #endregion

        #region Public Constructors

        /// <summary>
        /// This constructor does nothing, so every reference stays null until OnCreate assigns it.
        /// </summary>
        public CarbonDioxideSensor()
        {
        }

        /// <summary>
        /// This is the deserialization constructor. Its body reads nothing from info, so saved
        /// state reaches this object only through the base constructor.
        /// </summary>
        public CarbonDioxideSensor(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }
        #endregion

        #region Protected Methods

        protected override void OnCreate()
        {
            base.OnCreate();
            // All seven references are created before any Iid is set, because setting Iid on a
            // null reference would throw NullReferenceException. Each assignment goes through a
            // property setter and raises one change notification.
            CarbonDioxideDetectedReference = new CarbonDioxideDetected();
            StatusActiveReference = new StatusActive();
            StatusFaultReference = new StatusFault();
            StatusTamperedReference = new StatusTampered();
            StatusLowBatteryReference = new StatusLowBattery();
            CarbonDioxideLevelReference = new CarbonDioxideLevel();
            CarbonDioxidePeakLevelReference = new CarbonDioxidePeakLevel();
            // The Iids run from 9 to 15 in the same order the references are later added to
            // ReferenceList. They must stay distinct within this device, so a new characteristic
            // would take 16.
            CarbonDioxideDetectedReference.Iid = 9;
            StatusActiveReference.Iid = 10;
            StatusFaultReference.Iid = 11;
            StatusTamperedReference.Iid = 12;
            StatusLowBatteryReference.Iid = 13;
            CarbonDioxideLevelReference.Iid = 14;
            CarbonDioxidePeakLevelReference.Iid = 15;
        }

        /// <summary>
        /// The base start is awaited before anything is appended. This method expects OnCreate to
        /// have run; otherwise ReferenceList receives null entries.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            // This is the same list that GetAccessoryData hands to HAPService, so every reference
            // added here ends up in the service, including the optional ones.
            ReferenceList.Add(CarbonDioxideDetectedReference);
            ReferenceList.Add(StatusActiveReference);
            ReferenceList.Add(StatusFaultReference);
            ReferenceList.Add(StatusTamperedReference);
            ReferenceList.Add(StatusLowBatteryReference);
            ReferenceList.Add(CarbonDioxideLevelReference);
            ReferenceList.Add(CarbonDioxidePeakLevelReference);
        }
        #endregion

        #region Public Methods

        public override HAP.Accessory GetAccessoryData()
        {
            // Only the required characteristic is checked. Optional references that were never set
            // still stay in ReferenceList.
            if (!CarbonDioxideDetectedReference.IsSet())
                return null;
            HAP.Accessory accessory = base.GetAccessoryData();
            if (accessory == null)
                return null;
            // The "97" and 8 arguments are fixed for this class. The characteristic Iids chosen in
            // OnCreate start at 9, one above this 8.
            HAPService Service_CarbonDioxideSensor = new HAPService(@"97", 8, ReferenceList);
            accessory.Services.Add(Service_CarbonDioxideSensor);
            return accessory;
        }
        #endregion

    }
}
