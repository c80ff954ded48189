/*
 * Models one multilevel sensor reading on a Z-Wave node: it sends Get or SupportedGet frames,
 * decodes the replies into a scaled double with a unit label, and publishes the result through the
 * host. On non-slave nodes at version 5 or later, configuration first asks which sensor types the
 * device supports. OnSupportedReport then retargets this instance to the first supported type and
 * adds one sibling instance for each further type. Every reading, whether requested, polled or
 * unsolicited, goes through OnReport, which relies on SensorType having been set beforehand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.Zwave.Common;

namespace RenriLia.Zwave.Commands.Application;

[Serializable]
[NodeInfo(DisplayName = "Multilevel Sensor", Icon = "DeviceDouble.svg", Info = "Multilevel Sensor Command Class.", PreventDelete = true)]
public class SensorMultilevel : CommandClassValue
{
	/// <summary>
	/// Command bytes for this class; each Get is paired with the report command that its reply must
	/// carry before the handler runs.
	/// </summary>
	private enum SensorMultilevelCmd
	{
		SupportedGet = 1,
		SupportedReport = 2,
		Get = 4,
		Report = 5
	}

	/// <summary>
	/// The numeric values are cast straight to the type byte sent in Get and compared with data[1]
	/// of reports, and OnSupportedReport derives them from bit positions, so renumbering would
	/// break matching.
	/// </summary>
	public enum SensorTypes
	{
		Temperature = 1,
		General = 2,
		Luminance = 3,
		Power = 4,
		RelativeHumidity = 5,
		Velocity = 6,
		Direction = 7,
		AtmosphericPressure = 8,
		BarometricPressure = 9,
		SolarRadiation = 10,
		DewPoint = 11,
		RainRate = 12,
		TideLevel = 13,
		Weight = 14,
		Voltage = 15,
		Current = 16,
		Co2 = 17,
		AirFlow = 18,
		TankCapacity = 19,
		Distance = 20,
		AnglePosition = 21,
		Rotation = 22,
		WaterTemperature = 23,
		SoilTemperature = 24,
		SeismicIntensity = 25,
		SeismicMagnitude = 26,
		Ultraviolet = 27,
		ElectricalResistivity = 28,
		ElectricalConductivity = 29,
		Loudness = 30,
		Moisture = 31,
		Frequency = 32,
		Time = 33,
		TargetTemperature = 34,
		ParticulateMatter25 = 35,
		FormaldehydeCh2Olevel = 36,
		RadonConcentration = 37,
		MethaneDensity = 38,
		VolatileOrganicCompoundlevel = 39,
		CarbonMonoxideLevel = 40,
		SoilHumidity = 41,
		SoilReactivity = 42,
		SoilSalinity = 43,
		HeartRate = 44,
		BloodPressure = 45,
		MuscleMass = 46,
		FatMass = 47,
		BoneMass = 48,
		TotalBodywater = 49,
		BasisMetabolicRate = 50,
		BodyMassIndex = 51,
		AccelerationXaxis = 52,
		AccelerationYaxis = 53,
		AccelerationZaxis = 54,
		SmokeDensity = 55,
		WaterFlow = 56,
		WaterPressure = 57,
		RFsignalStrength = 58,
		ParticulateMatter10 = 59,
		RespiratoryRate = 60,
		RelativeModulationLevel = 61,
		BoilerWaterTemperature = 62,
		DomesticHotWaterTemperature = 63,
		OutsideTemperature = 64,
		ExhaustTemperature = 65
	}

	private double mValue;

	private SensorTypes mSensorType;

	/// <summary>
	/// Persisted flag that lets only the first accepted report write the unit label; later reports
	/// with another scale leave the label unchanged.
	/// </summary>
	private bool mUnitSet;

	[NodeSetting(DisplayName = "Sensor Type", Description = "Sensor type.")]
	public SensorTypes SensorType
	{
		get
		{
			return mSensorType;
		}
		set
		{
			mSensorType = value;
			OnPropertyChanged("SensorType");
		}
	}

	[NodeSetting(Hidden = true)]
	public bool UnitSet
	{
		get
		{
			return mUnitSet;
		}
		set
		{
			mUnitSet = value;
			OnPropertyChanged("UnitSet");
		}
	}

	public override byte CommandClassId => (byte)CommandClasses.SENSOR_MULTILEVEL;

	[NodeValue(DisplayName = "Value", Description = "Sensor level.", ReadOnly = true, Template = "Label")]
	public double Value => mValue;

	/// <summary>
	/// New instances default to Temperature; instances created in OnSupportedReport overwrite this
	/// through their object initializer.
	/// </summary>
	public SensorMultilevel()
	{
		SensorType = SensorTypes.Temperature;
	}

	public SensorMultilevel(SerializationInfo info, StreamingContext ctxt)
		: base(info, ctxt)
	{
	}

	/// <summary>
	/// Restores the last saved reading from the host, passing the current value along with the key.
	/// </summary>
	protected override void OnInit()
	{
		base.OnInit();
		mValue = base.Host.GetSavedValue("Value", Value);
	}

	/// <summary>
	/// Only non-slave nodes at version 5 or above query supported types, and the value is requested
	/// after the type is known; other nodes request the configured type at once.
	/// </summary>
	public override void ConfigureCommandClass()
	{
		if (!Slave && Version >= 5)
		{
			GetCommand(SensorMultilevelCmd.SupportedGet, SensorMultilevelCmd.SupportedReport, OnSupportedReport);
		}
		else
		{
			RequestValue();
		}
	}

	public override void RequestValue()
	{
		// The payload is the configured type byte followed by a zero byte, and the reply is
		// handled by OnReport.
		GetCommand(SensorMultilevelCmd.Get, SensorMultilevelCmd.Report, OnReport, new byte[2]
		{
			(byte)SensorType,
			0
		});
	}

	public override void PollValue()
	{
		PollCommand(SensorMultilevelCmd.Get, SensorMultilevelCmd.Report, OnReport, new byte[2]
		{
			(byte)SensorType,
			0
		});
	}

	/// <summary>
	/// Unsolicited frames are decoded only when their first byte is Report; empty frames are
	/// ignored.
	/// </summary>
	public override void OnStatusReceived(byte[] data)
	{
		if (data.Length > 0 && data[0] == (byte)SensorMultilevelCmd.Report)
		{
			OnReport(data);
		}
	}

	/// <summary>
	/// Decodes the supported-type bitmask: data[0] is the command byte and each following byte
	/// holds eight types, bit 0 first.
	/// </summary>
	private bool OnSupportedReport(byte[] data)
	{
		List<SensorTypes> supportedSensors = new List<SensorTypes>();
		// The pass where i equals data.Length breaks at once, so only data[1] onward is read.
		for (int i = 1; i <= data.Length; i++)
		{
			for (int j = 0; j < 8; j++)
			{
				if (i == data.Length)
				{
					break;
				}
				if ((data[i] & (1 << j)) != 0)
				{
					// Example: data[1] = 0x05 sets bits 0 and 2, which give types 1 (Temperature)
					// and 3 (Luminance); bit 0 of data[2] gives type 9.
					int sensorTypeId = (i - 1) * 8 + j + 1;
					if (!supportedSensors.Contains((SensorTypes)sensorTypeId))
					{
						supportedSensors.Add((SensorTypes)sensorTypeId);
					}
				}
			}
		}
		for (int k = 0; k < supportedSensors.Count; k++)
		{
			SensorTypes sensType = supportedSensors[k];
			// The first supported type reuses this instance: it is retyped, renamed after the type
			// and asked for its value.
			if (k == 0)
			{
				SensorType = sensType;
				RenameCommand(SensorType.ToString());
				RequestValue();
			}
			else if (!Node.ValueNodes.Any((CommandClassValue x) => x is SensorMultilevel sensor && sensor.SensorType == sensType && sensor.Instance == Instance))
			{
				// Each further type gets a new instance unless the node already has one with that
				// type on the same Instance, so repeated supported reports add no duplicates.
				SensorMultilevel sensorMultilevel = new SensorMultilevel
				{
					SensorType = sensType
				};
				AddCommand(sensorMultilevel, sensorMultilevel.SensorType);
			}
		}
		return true;
	}

	/// <summary>
	/// Frame layout: data[0] command, data[1] sensor type, data[2] size/precision/scale byte, then
	/// the value bytes, most significant first. Frames shorter than 3 bytes are ignored, and the
	/// method returns true in every case.
	/// </summary>
	private bool OnReport(byte[] data)
	{
		if (data.Length < 3)
		{
			return true;
		}
		byte reportedType = data[1];
		// Before version 5 the reported type is not compared with SensorType. Units still follow
		// the reported type.
		if ((int)SensorType == reportedType || Version < 5)
		{
			// Copies from data[2] on, so valueData[0] is the descriptor byte and the value bytes
			// start at offset 1.
			byte[] valueData = new byte[data.Length - 2];
			int index = 0;
			for (int i = 2; i < data.Length; i++)
			{
				valueData[index] = data[i];
				index++;
			}
			// Example: descriptor 0x22 gives size 2 (bits 0-2), scale 0 (bits 3-4) and precision 1
			// (bits 5-7).
			int size = valueData[0] & 0x7;
			int precision = (valueData[0] & 0xE0) >> 5;
			int scale = (valueData[0] & 0x18) >> 3;
			string sensorUnits = GetSensorUnits((SensorTypes)reportedType, scale);
			byte offset = 1;
			uint rawValue = 0u;
			for (int byteIndex = 0; byteIndex < size; byteIndex++)
			{
				// The shift comes before the bounds check, so a frame shorter than its stated size
				// still shifts once before the loop stops.
				rawValue <<= 8;
				if (byteIndex + offset >= valueData.Length)
				{
					break;
				}
				rawValue |= valueData[byteIndex + offset];
			}
			// The sign comes from parsing the hex text at the declared width. For example, bytes
			// FF F6 give "FFF6", which Int16 parses as -10; E6 with size 2 gives 230. Sizes above
			// 4 leave the value at 0.
			string hex = rawValue.ToString("X");
			int signedValue = 0;
			if (size == 1)
			{
				signedValue = Convert.ToSByte(hex, 16);
			}
			else if (size == 2)
			{
				signedValue = Convert.ToInt16(hex, 16);
			}
			else if (size <= 4)
			{
				signedValue = Convert.ToInt32(hex, 16);
			}
			double scaledValue;
			// Precision moves the decimal point: 230 with precision 1 becomes 23.0, and with a
			// Temperature scale of 0 it is shown in "C".
			if (precision != 0)
			{
				scaledValue = (double)signedValue / Math.Pow(10.0, precision);
			}
			else
			{
				scaledValue = signedValue;
			}
			if (!UnitSet)
			{
				base.Host.SetValueSetting("Value", "Unit", sensorUnits);
				UnitSet = true;
			}
			// Fires the change even when the value is the same as before, then marks the command
			// class configured.
			mValue = scaledValue;
			base.Host.ForcePropertyChange("Value");
			SetConfigured();
		}
		return true;
	}

	/// <summary>
	/// The two-bit scale chooses between a type's units. Types without a case, including Direction,
	/// Ultraviolet and every type from TargetTemperature on, get an empty label.
	/// </summary>
	private string GetSensorUnits(SensorTypes sensorType, int scale)
	{
		string[] tankCapacityUnits = new string[3] { "l", "cbm", "gal" };
		string[] distanceUnits = new string[3] { "m", "cm", "ft" };
		string[] anglePositionUnits = new string[3] { "%", "deg N", "deg S" };
		string[] seismicIntensityUnits = new string[4] { "mercalli", "EU macroseismic", "liedu", "shindo" };
		string[] seismicMagnitudeUnits = new string[4] { "local", "moment", "surface wave", "body wave" };
		string[] moistureUnits = new string[4] { "%", "content", "k ohms", "water activity" };
		switch (sensorType)
		{
		default:
			return "";
		case SensorTypes.Temperature:
			if (scale == 0)
			{
				return "C";
			}
			return "F";
		case SensorTypes.General:
			if (scale == 0)
			{
				return "%";
			}
			return "";
		case SensorTypes.Luminance:
			if (scale == 0)
			{
				return "%";
			}
			return "lux";
		case SensorTypes.Power:
			if (scale == 0)
			{
				return "W";
			}
			return "BTU/h";
		case SensorTypes.RelativeHumidity:
			if (scale == 0)
			{
				return "%";
			}
			return "";
		case SensorTypes.Velocity:
			if (scale == 0)
			{
				return "m/s";
			}
			return "mph";
		case SensorTypes.Direction:
			return "";
		case SensorTypes.AtmosphericPressure:
			if (scale == 0)
			{
				return "kPa";
			}
			return "inHg";
		case SensorTypes.BarometricPressure:
			if (scale == 0)
			{
				return "kPa";
			}
			return "inHg";
		case SensorTypes.SolarRadiation:
			return "W/m2";
		case SensorTypes.DewPoint:
			if (scale == 0)
			{
				return "C";
			}
			return "F";
		case SensorTypes.RainRate:
			if (scale == 0)
			{
				return "mm/h";
			}
			return "in/h";
		case SensorTypes.TideLevel:
			if (scale == 0)
			{
				return "m";
			}
			return "ft";
		case SensorTypes.Weight:
			if (scale == 0)
			{
				return "kg";
			}
			return "lb";
		case SensorTypes.Voltage:
			if (scale == 0)
			{
				return "V";
			}
			return "mV";
		case SensorTypes.Current:
			if (scale == 0)
			{
				return "A";
			}
			return "mA";
		case SensorTypes.Co2:
			return "ppm";
		case SensorTypes.AirFlow:
			if (scale == 0)
			{
				return "m3/h";
			}
			return "cfm";
		case SensorTypes.TankCapacity:
			return UnitAt(tankCapacityUnits, scale);
		case SensorTypes.Distance:
			return UnitAt(distanceUnits, scale);
		case SensorTypes.AnglePosition:
			return UnitAt(anglePositionUnits, scale);
		case SensorTypes.Rotation:
			if (scale == 0)
			{
				return "rpm";
			}
			return "hz";
		case SensorTypes.WaterTemperature:
			if (scale == 0)
			{
				return "C";
			}
			return "F";
		case SensorTypes.SoilTemperature:
			if (scale == 0)
			{
				return "C";
			}
			return "F";
		case SensorTypes.SeismicIntensity:
			return UnitAt(seismicIntensityUnits, scale);
		case SensorTypes.SeismicMagnitude:
			return UnitAt(seismicMagnitudeUnits, scale);
		case SensorTypes.Ultraviolet:
			return "";
		case SensorTypes.ElectricalResistivity:
			return "ohm";
		case SensorTypes.ElectricalConductivity:
			return "siemens/m";
		case SensorTypes.Loudness:
			if (scale == 0)
			{
				return "db";
			}
			return "dBA";
		case SensorTypes.Moisture:
			return UnitAt(moistureUnits, scale);
		}
	}

	/// <summary>
	/// The scale comes from two bits and so ranges from 0 to 3; a three-entry table therefore
	/// returns "" for scale 3 instead of throwing.
	/// </summary>
	private static string UnitAt(string[] units, int scale)
	{
		if (scale < 0 || scale >= units.Length)
		{
			return "";
		}
		return units[scale];
	}
}
