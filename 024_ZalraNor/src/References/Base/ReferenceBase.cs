/*
 * Abstract base for a characteristic backed by a ValueReference. It turns the subclass's metadata
 * flags into JSON models and reports value changes to its parent device. OnCreate creates the
 * ValueReference, OnStartAsync subscribes to its changes and OnStopAsync unsubscribes, so reports
 * only flow between start and stop. GetCharacteristicData builds the full description for service
 * listings. GetCharacteristics builds a reply for a caller-given aid and iid. IsDouble chooses
 * between the double and int models, and int bounds come from truncating the double settings.
 */
using BOSCommon.Node.Object;
using BOSCommon.References.Common;
using BOSCommon.References;
using ZalraNor.Devices.Base;
using ZalraNor.HAP;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using SettingInfoAttribute = BOSCommon.Object.Attributes.SettingInfoAttribute;

namespace ZalraNor.References.Base
{
    [Serializable]
    public abstract class ReferenceBase : HostObject
    {
        #region Setting

        /// <summary>
        /// GetCharacteristicData writes this id into its model, and PropertyChanged uses it to
        /// report changes; each setter here raises OnPropertyChanged.
        /// </summary>
        [SettingInfo(ReadOnly = true, Hidden = true)]
        public uint Iid
        {
            get
            {
                return mIid;
            }
            set
            {
                mIid = value;
                OnPropertyChanged(nameof(Iid));
            }
        }
        private uint mIid;

        /// <summary>
        /// Bounds and step are stored as double for every format and are only emitted or enforced
        /// when the matching Supports flag is true.
        /// </summary>
        [SettingInfo(ReadOnly = true)]
        public double MinValue
        {
            get
            {
                return mMinValue;
            }
            set
            {
                mMinValue = value;
                OnPropertyChanged(nameof(MinValue));
            }
        }
        private double mMinValue;

        [SettingInfo(ReadOnly = true)]
        public double MaxValue
        {
            get
            {
                return mMaxValue;
            }
            set
            {
                mMaxValue = value;
                OnPropertyChanged(nameof(MaxValue));
            }
        }
        private double mMaxValue;

        [SettingInfo(ReadOnly = true)]
        public double StepValue
        {
            get
            {
                return mStepValue;
            }
            set
            {
                mStepValue = value;
                OnPropertyChanged(nameof(StepValue));
            }
        }
        private double mStepValue;

        /// <summary>
        /// Holds the previous value for type D4; it is seeded at start and updated in
        /// PropertyChanged to filter small drops.
        /// </summary>
        private int mLastValue;

        #endregion Setting

        #region Terminal

        /// <summary>
        /// Format property representing the Type to this characteristic's apps
        /// </summary>
        public abstract string Format { get; }

        /// <summary>
        /// Type property representing the Type to this characteristic's instantiation
        /// </summary>
        public abstract string Type { get; }

        public abstract ValueReference ValueReference { get; set; }

        public abstract void SetValue(object value);

        #region Metadata

        protected abstract bool IsDouble { get; }

        protected abstract bool SupportsRead { get; }

        /// <summary>
        /// HAP protocol permissions
        /// </summary>
        public abstract bool SupportsWrite { get; }

        protected abstract bool SupportsNotify { get; }

        protected abstract bool SupportsMinValue { get; }

        protected abstract bool SupportsMaxValue { get; }

        protected abstract bool SupportsStepValue { get; }

        #endregion Metadata

        #endregion Terminal

        protected ReferenceBase()
        {

        }

        protected ReferenceBase(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {

        }

        #region Function

        /// <summary>
        /// The cast assumes the parent is an HAPDevice and throws InvalidCastException if it is
        /// another type.
        /// </summary>
        protected HAPDevice Device => (HAPDevice)Parent;

        protected override void OnCreate()
        {
            base.OnCreate();

            //初始化reference
            ValueReference = new ValueReference();
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            // Changes made before start are not reported; OnStopAsync removes this same handler.
            ValueReference.PropertyChanged += PropertyChanged;

            //処理の差異化の必要がある場合は型判定を追加する。
            if (Type == "D4" && ValueReference.Value != null)
            {
                // Seeds the comparison for the first D4 change; the cast needs the stored value to
                // be a boxed int.
                mLastValue = (int)ValueReference.Value;
            }
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            ValueReference.PropertyChanged -= PropertyChanged;
        }

        /// <summary>
        /// Returns null when read is not supported, so a write-only characteristic never exposes
        /// its stored value.
        /// </summary>
        public virtual object GetValue() {

            if (!SupportsRead)
            {
                return null;
            }
            return ValueReference.Value;
        }
        /// <summary>
        /// A reference counts as set only when its ValueReference is neither empty nor in error;
        /// every builder checks this first.
        /// </summary>
        public virtual bool IsSet()
        {
            if (ValueReference.Empty || ValueReference.Error)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null when the reference is unset, which lets HAPService skip it. Otherwise each
        /// bound is added only when its flag is true. For example, an int characteristic with
        /// MinValue 0.0 and MaxValue 100.0, where only min and max are supported, gives minValue 0,
        /// maxValue 100 and a null minStep.
        /// </summary>
        public HAPCharacteristic GetCharacteristicData() {
            if (!IsSet()) {
                return null;
            }

            if (IsDouble) {
                var characteristics = new HAPCharacteristicDouble {
                    Iid = Iid,
                    Type = Type,
                    Permissions = GeneratePermissions(),
                    Format = Format
                };

                characteristics.Value = GetValue();
                if (SupportsMinValue) {
                    characteristics.MinValue = MinValue;
                }

                if (SupportsMaxValue) {
                    characteristics.MaxValue = MaxValue;
                }

                if (SupportsStepValue) {
                    characteristics.MinStep = StepValue;
                }

                return characteristics;
            }
            var characteristicsInt = new HAPCharacteristicInt {
                Iid = Iid,
                Type = Type,
                Permissions = GeneratePermissions(),
                Format = Format
            };
            characteristicsInt.Value = GetValue();
            if (SupportsMinValue) {
                characteristicsInt.MinValue = DoubleToInt(MinValue);
            }

            if (SupportsMaxValue) {
                characteristicsInt.MaxValue = DoubleToInt(MaxValue);
            }

            if (SupportsStepValue) {
                characteristicsInt.MinStep = DoubleToInt(StepValue);
            }

            return characteristicsInt;
        }

        /// <summary>
        /// An unset reference yields a status-only int model with status -70409, not null. A set
        /// reference gets status 0 and its value. Format, permissions and type are added only on
        /// request, and range fields only with includeMeta.
        /// </summary>
        public HAPCharacteristic GetCharacteristics(uint aid, uint iid, bool includeMeta, bool includePerms, bool includeType) {
            if (!IsSet()) {
                return new HAPCharacteristicInt {
                    Aid = aid,
                    Iid = iid,
                    Status = -70409
                };
            }

            var characteristics = PopulateCharacteristics(includeMeta);
            characteristics.Aid = aid;
            characteristics.Iid = iid;
            characteristics.Status = 0;
            characteristics.Value = GetValue();

            if (includeMeta) {
                characteristics.Format = Format;
            }

            if (includePerms) {
                characteristics.Permissions = GeneratePermissions();
            }

            if (includeType) {
                characteristics.Type = Type;
            }

            return characteristics;
        }

        #endregion Function

        public override string ToString()
        {
            return IsSet() ? "[Set]" : "[Empty]";
        }

        /// <summary>
        /// Permissions come out in the fixed order pr, pw, ev; read plus write without notify gives
        /// pr, pw.
        /// </summary>
        protected string[] GeneratePermissions() {
            var permissions = new List<string>();
            if (SupportsRead) {
                permissions.Add("pr");
            }

            if (SupportsWrite) {
                permissions.Add("pw");
            }

            if (SupportsNotify) {
                permissions.Add("ev");
            }

            return permissions.ToArray();
        }

        /// <summary>
        /// The incoming value is replaced by GetValue, so the report follows the current reference
        /// and the read flag.
        /// </summary>
        protected void PropertyChanged(string deviceName, string propertyName, object value) {
            if (!SupportsNotify) {
                return;
            }

            value = GetValue();

            if (Type == "D4")
            {
                int lastValue = (int)value;
                // valueAbs is the signed drop, not an absolute difference. From a previous value
                // of 50, a new 49 or 48 is not reported, while 47, 50, 52 or 0 are. mLastValue is
                // updated before the check in every case.
                int valueAbs = mLastValue - lastValue;

                mLastValue = lastValue;
                if ((valueAbs > 0) && (valueAbs < 3) && (lastValue != 0))
                {
                    return;
                }
            }

            // Clamping only happens when a minimum or maximum is supported. The casts assume the
            // value's runtime type matches IsDouble.
            if (SupportsMinValue || SupportsMaxValue) {
                if (IsDouble)
                {
                    var doubleValue = ValidateDoubleValue((double)value);

                    Device.ReportPropertyChanged(Iid, doubleValue);
                }
                else
                {
                    var intValue = ValidateIntValue((int)value);
                    Device.ReportPropertyChanged(Iid, intValue);
                }
            }
            else {
                Device.ReportPropertyChanged(Iid, value);
            }
        }

        /// <summary>
        /// Compares against the double bounds and substitutes the truncated bound. With a range of
        /// 0 to 100, -5 becomes 0 and 150 becomes 100.
        /// </summary>
        protected int ValidateIntValue(int value)
        {
            if (SupportsMinValue && value < MinValue)
            {
                value = DoubleToInt(MinValue);
            }

            if (SupportsMaxValue && value > MaxValue)
            {
                value = DoubleToInt(MaxValue);
            }
            return value;
        }

        /// <summary>
        /// The minimum is checked before the maximum, so if MinValue exceeds MaxValue, a value
        /// below MinValue ends up as MaxValue.
        /// </summary>
        protected double ValidateDoubleValue(double value)
        {
            if (SupportsMinValue && value < MinValue)
            {
                value = MinValue;
            }

            if (SupportsMaxValue && value > MaxValue)
            {
                value = MaxValue;
            }
            return value;
        }

        /// <summary>
        /// Truncates toward zero: 2.9 becomes 2 and -2.9 becomes -2.
        /// </summary>
        private int DoubleToInt(double value) {
            return (int)value;
        }

        /// <summary>
        /// Builds the empty model that GetCharacteristics fills in. Without includeMeta, it returns
        /// a bare int model even for a double characteristic, with no range fields set.
        /// </summary>
        private HAPCharacteristic PopulateCharacteristics(bool includeMeta) {
            if (includeMeta) {
                if (IsDouble) {
                    var characteristics = new HAPCharacteristicDouble();
                    if (SupportsMinValue) {
                        characteristics.MinValue = MinValue;
                    }

                    if (SupportsMaxValue) {
                        characteristics.MaxValue = MaxValue;
                    }

                    if (SupportsStepValue) {
                        characteristics.MinStep = StepValue;
                    }

                    return characteristics;
                }

                var characteristicsInt = new HAPCharacteristicInt();
                if (SupportsMinValue) {
                    characteristicsInt.MinValue = DoubleToInt(MinValue);
                }

                if (SupportsMaxValue) {
                    characteristicsInt.MaxValue = DoubleToInt(MaxValue);
                }

                if (SupportsStepValue) {
                    characteristicsInt.MinStep = DoubleToInt(StepValue);
                }

                return characteristicsInt;
            }

            return new HAPCharacteristicInt();
        }
    }
}
