using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;
using Knx.Falcon;
using System;
using System.Runtime.Serialization;

namespace RenriLia.EIB.DPT
{
	/// <summary>
	/// Object for exchanging data with values of type DPT3BitControlledType.
	/// </summary>
	[Serializable]
	[NodeInfo(DisplayName = "003.000 3Bit Controlled", Icon = "DeviceInteger.svg", Info = "Object for exchanging data with values of type DPT3BitControlledType.",
		Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
	public class DPT3BitControlled : EIBDataPoint
	{
		/// <summary>
		/// Данные
		/// </summary>
		private object currentValue;

		/// <summary>
		/// Тип данных
		/// </summary>
		private DPT3BitControlledType valueType;

		/// <summary>
		/// Short flag
		/// </summary>
		public override bool ShortData
		{
			get
			{
				// This is true because the 4-bit value fits into the short data form of the
				// telegram.
				return true;
			}
		}

		/// <summary>
		/// Initializes a new instance of <see cref="DPT3BitControlled"/> class.
		/// </summary>
		public DPT3BitControlled() : base()
		{
			ValueObject = 0;
		}

		/// <summary>
		/// Initializes a new instance of <see cref="DPT3BitControlled"/> class.
		/// </summary>
		/// <param name="info">Serialization info.</param>
		/// <param name="ctxt">Streaming context.</param>
		public DPT3BitControlled(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		protected override void OnCreate()
		{
			base.OnCreate();
			ValueObject = 0;
			ValueType = DPT3BitControlledType.ControlDimming;
		}

		public override object ValueObject
		{
			get
			{
				return this.currentValue;
			}
			set
			{
				this.currentValue = value;
				this.OnPropertyChanged("ValueObject");
			}
		}

		[NodeSetting(DisplayName = "Value Type", Category = "	Value", Description = "Sub type of the data point.")]
		public DPT3BitControlledType ValueType
		{
			get
			{
				return this.valueType;
			}
			set
			{
				this.valueType = value;
				this.OnPropertyChanged("ValueType");
			}
		}

		[NodeValue(DisplayName = "Value", Description = "Current object's value.")]
		public int Value
		{
			get
			{
				// This is a direct unbox, which throws if ValueObject holds anything other than a
				// boxed int.
				return (int)ValueObject;
			}
			set
			{
				// When setter actions are enabled, the value is sent to the bus instead of being
				// stored locally. The stored value then changes only once a telegram comes back.
				if (!PropertiesSetterActionEnabled)
				{
					ValueObject = value;
				}
				else
				{
					OnDataSend(value, false);
				}
			}
		}

		[NodeValue(DisplayName = "Up", Description = "TrueToggling is toggling between TrueBreak and TrueStep1.", Template = "Up",
			PersistToDatabase = false)]
		public bool TrueToggle
		{
			get
			{
				object val = ValueObject;
				// Only values above 8 count as Up, so 8 itself, the value sent when Up is
				// released, reads as false. A non-int ValueObject also reads as false instead of
				// throwing.
				if (val is int && (int)val > 8) return true;
				else return false;
			}
			set
			{
				if (PropertiesSetterActionEnabled)
				{
					// Sending 9 means up with step 1, and sending 8 means up with a break.
					// Toggling from the interface therefore alternates between stepping and
					// stopping.
					if (value)
						OnDataSend(9, false);
					else
						OnDataSend(8, false);
				}
			}
		}

		[NodeValue(DisplayName = "Down", Description = "FalseToggle is toggling between FalseBreak and FalseStep1.", Template = "Down",
			PersistToDatabase = false)]
		public bool FalseToggle
		{
			get
			{
				object val = ValueObject;
				if (val is int)
				{
					int valInt = (int)val;
					// Values 1-7 mean a downward step, and 0 means a downward break. Values of 8
					// and above belong to Up, so they are excluded.
					if (valInt > 0 && valInt < 8) return true;
					else return false;
				}
				else return false;
			}
			set
			{
				if (PropertiesSetterActionEnabled)
				{
					// Sending 1 means down with step 1, and sending 0 stops a downward movement.
					if (value)
						OnDataSend(1, false);
					else
						OnDataSend(0, false);
				}
			}
		}

		public override void DataChanged(object newValue)
		{
			base.DataChanged(newValue);
			// The toggles are derived from ValueObject and have no fields of their own, so they
			// must be re-raised explicitly after each received value.
			this.ForcePropertyChange("TrueToggle");
			this.ForcePropertyChange("FalseToggle");
		}

		/// <summary>
		/// Анализируем поступающие данные и записываем их в переменную типа данных EIB объекта связи. Также отображаем в web клиенте
		/// </summary>
		/// <param name="data">Входящие данные в виде байтового массива длиной 1.</param>
		/// <returns>DPT3BitControlled value.</returns>
		public override object GetReceivedValue(byte[] data)
		{
			// Only the first byte is read, and an empty array throws. The control bit and the
			// 3-bit step stay together as a single int from 0 to 15.
			return System.Convert.ChangeType((int)data[0], typeof(int));
		}

		/// <summary>
		/// Преобразуем данные из переменной типа данных EIB объекта в байтовый массив для последующей отправки в канал связи
		/// </summary>
		/// <param name="value">Входящие данные.</param>
		/// <returns>Исходящие данные в виде байтового массива длиной 1.</returns>
		public override byte[] GetSendData(object value)
		{
			return new byte[] { System.Convert.ToByte(value) };
		}

		public override GroupValue GetGroupValue(object value)
		{
			// The 0x04 argument marks a 4-bit short value for the Falcon GroupValue. Inputs above
			// 255 make Convert.ToByte throw an OverflowException.
			return new GroupValue(System.Convert.ToByte(value), 0x04);
		}


		public override void SetValueType(int typeNumber)
		{
			if (Enum.IsDefined(typeof(DPT3BitControlledType), typeNumber))
			{
				ValueType = (DPT3BitControlledType)typeNumber;
			}
		}
	}
}
