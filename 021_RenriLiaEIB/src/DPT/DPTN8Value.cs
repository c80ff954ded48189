/*
 * Holds a one-byte enumerated value whose meaning depends on ValueType, which selects one of the
 * nested enums to label it. The raw number lives in ValueObject and is exposed as Value, while
 * Mode wraps the same number in a BOSEnum built by CreateEnum for the current subtype. OnInit
 * restores Mode from saved state, and DataChanged copies each received byte into Mode so both
 * views stay in step. Writes through either property are sent out as one byte.
 */
using System;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.EIB.Common;

namespace RenriLia.EIB.DPT;

[Serializable]
[NodeInfo(DisplayName = "020.000 N8", Icon = "DeviceMode.svg", Info = "Object for exchanging data with values of type DPTN8ValueType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
public sealed class DPTN8Value : EIBDataPoint
{
	/// <summary>
	/// Members of these enums take their declared numbers, which are the values DataChanged writes
	/// into Mode; for example, a received 2 under SCLOMode lines up with Master.
	/// </summary>
	public enum SCLOMode
	{
		Autonomous,
		Slave,
		Master
	}

	public enum BuildingMode
	{
		BuildingInUse,
		BuildingNotUsed,
		BuildingProtection
	}

	public enum OccMode
	{
		Occupied,
		Standby,
		NotOccupied
	}

	public enum Priority
	{
		High,
		Medium,
		Low,
		None
	}

	public enum ApplicationMode
	{
		Normal,
		PresenceSimulation,
		NightRound
	}

	public enum ApplicationArea
	{
		NoFault,
		SystemAndFunctionsOfCommonInterest,
		/// <summary>
		/// Numbering jumps here, so values such as 2 to 9 have no member in this enum.
		/// </summary>
		HVACGeneralFBs = 10,
		HVACHotWaterHeating,
		HVACDirectElectricalHeating,
		HVACTerminalUnits,
		HVACVAC,
		Lighting = 20,
		Security = 30,
		LoadManagement = 40,
		ShuttersAndBlinds = 50
	}

	public enum AlarmClassType
	{
		Reserved,
		SimpleAlarm,
		BasicAlarm,
		ExtendedAlarm
	}

	public enum PSUMode
	{
		Disabled,
		Enabled,
		Auto
	}

	public enum ErrorClass_System
	{
		NoFault,
		GeneralDeviceFault,
		CommunicationFault,
		ConfigurationFault,
		HardwareFault,
		SoftwareFault,
		InsufficientNonVolatileMemory,
		InsufficientVolatileMemory,
		MemoryAllocationCommandWithSize0Received,
		CRCError,
		WatchdogResetDetected,
		InvalidOpcodeDetected,
		GeneralProtectionFault,
		MaximalTableLengthExceeded,
		UndefinedLoadCommandReceived,
		GroupAddressTableIsNotSorted,
		InvalidConnectionNumber,
		InvalidGroupObjectNumber,
		GroupObjectTypeExceedsLength
	}

	public enum AlarmClass_HVAC
	{
		NoFault,
		SensorFault,
		ProcessFault,
		ActuatorFault,
		OtherFault
	}

	public enum TimeDelay
	{
		NoFault,
		SensorFault,
		ProcessFault,
		ActuatorFault,
		OtherFault
	}

	public enum WindForceScale
	{
		Calm,
		LightAir,
		LightBreeze,
		GentleBreeze,
		ModerateBreeze,
		FreshBreeze,
		StrongBreeze,
		NearGale,
		FreshGale,
		StrongGale,
		WholeGale,
		ViolentStorm,
		Hurricane
	}

	public enum SensorSelect
	{
		Inactive,
		DigitalInputNotInverted,
		DigitalInputInverted,
		AnalogInput,
		TemperatureSensorInput
	}

	public enum ActuatorConnectType
	{
		Reserved,
		SensorConnection,
		ControllerConnection
	}

	public enum FuelType
	{
		Auto,
		Oil,
		Gas,
		SolidStateFuel
	}

	public enum BurnerType
	{
		Reserved,
		Stage1,
		Stage2,
		Modulating
	}

	public enum HVACMode
	{
		Auto,
		Comfort,
		Standby,
		Economy,
		BuildingProtection
	}

	public enum DHWMode
	{
		Auto,
		LegioProtect,
		Normal,
		Reduced,
		OffFrostProtect
	}

	public enum LoadPriority
	{
		None,
		Shift,
		Absolute
	}

	public enum HVACContrMode
	{
		Auto,
		Heat,
		MorningWarmup,
		Cool,
		NightPurge,
		Precool,
		Off,
		Test,
		EmergencyHeat,
		FanOnly,
		FreeCool,
		Ice,
		MaximumHeatingMode,
		EconomicHeatCoolMode,
		Dehumidification,
		CalibrationMode,
		EmergencyCoolMode,
		EmergencySteamMode,
		/// <summary>
		/// NoDem is 20, leaving 18 and 19 without a member.
		/// </summary>
		NoDem = 20
	}

	public enum HVACEmergMode
	{
		Normal,
		EmergPressure,
		EmergDepressure,
		EmergPurge,
		EmergShutdown,
		EmergFire
	}

	public enum ChangeoverMode
	{
		Auto,
		CoolingOnly,
		HeatingOnly
	}

	public enum ValveMode
	{
		Reserved,
		HeatStageA,
		HeatStageB,
		CoolStageA,
		CoolStageB,
		HeatCoolChangeover
	}

	public enum DamperMode
	{
		Reserved,
		FreshAir,
		SupplyAir,
		ExtractAir
	}

	public enum HeaterMode
	{
		Reserved,
		HeatStageAOnOff,
		HeatStageAProportional,
		HeatStageBProportional
	}

	public enum FanMode
	{
		NotRunning,
		PermanentlyRunning,
		RunningInIntervals
	}

	public enum MasterSlaveMode
	{
		Autonomous,
		Master,
		Slave
	}

	public enum StatusRoomSetp
	{
		NormalSetpoint,
		AlternativeSetpoint,
		BuildingProtectionSetpoint
	}

	public enum Metering_DeviceType
	{
		Other,
		OilMeter,
		ElectricityMeter,
		GasMeter,
		HeatMeter,
		SteamMeter,
		WarmWaterMeter,
		WaterMeter,
		HeatCostAllocator,
		CoolingLoadMeterInlet,
		CoolingLoadMeterOutlet,
		HeatInlet,
		HeatAndCool,
		Breaker = 32,
		Valve = 33,
		WasteWater = 40,
		Garbage = 41,
		/// <summary>
		/// Void takes 255, the largest value one byte can carry.
		/// </summary>
		Void = 255
	}

	public enum ADAType
	{
		NotUsed,
		AirDamper,
		VAV
	}

	public enum BackupMode
	{
		BackupValue,
		KeepLastState
	}

	public enum StartSynchronization
	{
		PositionUnchanged,
		SingleClose,
		SingleOpen
	}

	/// <summary>
	/// Enumerated view of the current value; it is replaced in OnInit and updated in place by
	/// DataChanged.
	/// </summary>
	private BOSEnum mMode;

    private DPTN8ValueType _valueType;

    public DPTN8Value()
	{
		// ValueObject is kept as a boxed int, which the Value getter unboxes with an int cast.
		base.ValueObject = 0;
	}

	public DPTN8Value(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
		: base(info, ctxt)
	{
	}

	protected override void OnCreate()
	{
		base.OnCreate();
		// New nodes start at value 0 with the SCLOMode subtype.
		base.ValueObject = 0;
		ValueType = DPTN8ValueType.SCLOMode;
	}

	[NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
	public DPTN8ValueType ValueType
	{
		get
		{
			return _valueType;
		}
		set
		{
			_valueType = value;
			OnPropertyChanged("ValueType");
		}
	}

	[NodeValue(DisplayName = "Value", Description = "Current object's value.")]
	public int Value
	{
		get
		{
			return (int)base.ValueObject;
		}
		set
		{
			// Every write is sent with no local store or range check; GetSendData uses
			// Convert.ToByte, so a value below 0 or above 255 throws OverflowException.
			OnDataSend((object)value);
		}
	}

	[NodeValue(DisplayName = "Mode", Description = "Current object's value.")]
	public BOSEnum Mode
	{
		get
		{
			return mMode;
		}
		set
		{
			// With setter actions disabled the whole BOSEnum is replaced; otherwise only its Mode
			// number is sent and mMode is not changed here.
			if (!base.PropertiesSetterActionEnabled)
			{
				mMode = value;
			}
			else
			{
				OnDataSend((object)value.Mode);
			}
		}
	}

	protected override void OnInit()
	{
		base.OnInit();
		// The fallback for a missing saved Mode is a fresh enum for whatever ValueType holds at
		// this point.
		mMode = base.Host.GetSavedValue("Mode", CreateEnum(ValueType));
		// The labels always come from the current ValueType, so a saved value keeps its number but
		// shows the current subtype's names; the ValueType setter does not rebuild mMode, only
		// this method does.
		mMode.StatusValues = CreateEnum(ValueType).StatusValues;
	}

	public override void DataChanged(object newValue)
	{
		// base.DataChanged runs first; then the received number, a boxed int from
		// GetReceivedValue, is copied into mMode.
		base.DataChanged(newValue);
		mMode.Mode = (int)newValue;
		// mMode is changed in place rather than through the Mode setter, so the change notice is
		// raised by hand.
		base.ForcePropertyChange("Mode");
	}

	public override object GetReceivedValue(byte[] data)
	{
		// Reads the first byte only, widened to int; an empty array throws.
		return (int)Convert.ChangeType(data[0], typeof(int));
	}

	public override byte[] GetSendData(object value)
	{
		return new byte[1] { Convert.ToByte(value) };
	}

	public override void SetValueType(int typeNumber)
	{
		// Numbers that DPTN8ValueType does not define leave the subtype unchanged.
		if (Enum.IsDefined(typeof(DPTN8ValueType), typeNumber))
		{
			ValueType = (DPTN8ValueType)typeNumber;
		}
	}

	private BOSEnum CreateEnum(DPTN8ValueType valueType)
	{
		// Undefined and any unmatched subtype get an empty BOSEnum; ErrorClassHVAC uses
		// AlarmClass_HVAC and LightApplicationMode uses ApplicationMode.
		return valueType switch
		{
			DPTN8ValueType.Undefined => new BOSEnum(), 
			DPTN8ValueType.SCLOMode => new BOSEnum(typeof(SCLOMode)), 
			DPTN8ValueType.BuildingMode => new BOSEnum(typeof(BuildingMode)), 
			DPTN8ValueType.OccMode => new BOSEnum(typeof(OccMode)), 
			DPTN8ValueType.Priority => new BOSEnum(typeof(Priority)), 
			DPTN8ValueType.LightApplicationMode => new BOSEnum(typeof(ApplicationMode)), 
			DPTN8ValueType.ApplicationArea => new BOSEnum(typeof(ApplicationArea)), 
			DPTN8ValueType.AlarmClassType => new BOSEnum(typeof(AlarmClassType)), 
			DPTN8ValueType.PSUMode => new BOSEnum(typeof(PSUMode)), 
			DPTN8ValueType.ErrorClassSystem => new BOSEnum(typeof(ErrorClass_System)), 
			DPTN8ValueType.ErrorClassHVAC => new BOSEnum(typeof(AlarmClass_HVAC)), 
			DPTN8ValueType.TimeDelay => new BOSEnum(typeof(TimeDelay)), 
			DPTN8ValueType.BeaufortWindForceScale => new BOSEnum(typeof(WindForceScale)), 
			DPTN8ValueType.SensorSelect => new BOSEnum(typeof(SensorSelect)), 
			DPTN8ValueType.ActuatorConnectType => new BOSEnum(typeof(ActuatorConnectType)), 
			DPTN8ValueType.FuelType => new BOSEnum(typeof(FuelType)), 
			DPTN8ValueType.BurnerType => new BOSEnum(typeof(BurnerType)), 
			DPTN8ValueType.HVACMode => new BOSEnum(typeof(HVACMode)), 
			DPTN8ValueType.DHWMode => new BOSEnum(typeof(DHWMode)), 
			DPTN8ValueType.LoadPriority => new BOSEnum(typeof(LoadPriority)), 
			DPTN8ValueType.HVACContrMode => new BOSEnum(typeof(HVACContrMode)), 
			DPTN8ValueType.HVACEmergMode => new BOSEnum(typeof(HVACEmergMode)), 
			DPTN8ValueType.ChangeoverMode => new BOSEnum(typeof(ChangeoverMode)), 
			DPTN8ValueType.ValveMode => new BOSEnum(typeof(ValveMode)), 
			DPTN8ValueType.DamperMode => new BOSEnum(typeof(DamperMode)), 
			DPTN8ValueType.HeaterMode => new BOSEnum(typeof(HeaterMode)), 
			DPTN8ValueType.FanMode => new BOSEnum(typeof(FanMode)), 
			DPTN8ValueType.MasterSlaveMode => new BOSEnum(typeof(MasterSlaveMode)), 
			DPTN8ValueType.StatusRoomSetp => new BOSEnum(typeof(StatusRoomSetp)), 
			DPTN8ValueType.Metering_DeviceType => new BOSEnum(typeof(Metering_DeviceType)), 
			DPTN8ValueType.ADAType => new BOSEnum(typeof(ADAType)), 
			DPTN8ValueType.BackupMode => new BOSEnum(typeof(BackupMode)), 
			DPTN8ValueType.StartSynchronization => new BOSEnum(typeof(StartSynchronization)), 
			_ => new BOSEnum(), 
		};
	}
}
