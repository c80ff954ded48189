using RenriLia.EIB.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Interfaces;
using System;

namespace RenriLia.EIB.DPT
{
	/// <summary>
	/// Object for exchanging data with values of type DPT32BitType.
	/// </summary>
	[Serializable]
	[NodeInfo(DisplayName = "027.000 Combined Info On Off", Icon = "DeviceBinaryValue.svg", Info = "Object for exchanging data with values of type DPT32BitType.",
		Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;"
	)]
	public sealed class DPT32Bit : EIBDataPoint
	{
		#region Variables declaration
		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private DPT32BitType valueType;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool s0;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool s1;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool s2;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool s3;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool s4;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool s5;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool s6;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool s7;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool s8;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool s9;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool s10;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool s11;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool s12;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool s13;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool s14;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool s15;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool m0;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool m1;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool m2;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool m3;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool m4;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool m5;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool m6;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool m7;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool m8;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool m9;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool m10;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool m11;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool m12;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool m13;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool m14;

		/// <summary>
		/// Объявляем переменную типа данных EIB объекта связи
		/// </summary>
		private bool m15;
		#endregion

		#region Default private functions
		/// <summary>
		/// Initializes a new instance of <see cref="DPT32Bit"/> class.
		/// </summary>
		public DPT32Bit() : base()
		{
		}

		/// <summary>
		/// Initializes a new instance of <see cref="DPT32Bit"/> class.
		/// </summary>
		/// <param name="info">Serialization info.</param>
		/// <param name="ctxt">Streaming context.</param>
		public DPT32Bit(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
		{
			// After deserialization the value is reset to an unsigned 64-bit zero rather than
			// restored from the stream.
			ValueObject = (UInt64)0;
		}

		protected override void OnCreate()
		{
			base.OnCreate();
			// The zero is boxed as UInt64, so any code reading ValueObject must unbox it with that
			// type.
			ValueObject = (UInt64)0;
			ValueType = DPT32BitType.CombinedInfoOnOff;
		}
		#endregion

		#region Properties

		/// <summary>
		/// The display category starts with a tab character, as it also does in DPT3BitControlled.
		/// </summary>
		[NodeSetting(DisplayName = "Value Type", Category = "	Value", Description = "Sub type of the data point.")]
		public DPT32BitType ValueType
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

		[NodeValue(DisplayName = "S0", Description = "Info On Off Output 1")]
		public bool S0 
		{
			get
			{
				return this.s0;
			}
			set
			{
				this.s0 = value;
				this.OnPropertyChanged("S0");
			}	
		}

		[NodeValue(DisplayName = "S1", Description = "Info On Off Output 2")]
		public bool S1 
		{
			get
			{
				return this.s1;
			}
			set
			{
				this.s1 = value;
				this.OnPropertyChanged("S1");
			}	
		}
	
		[NodeValue(DisplayName = "S2", Description = "Info On Off Output 3")]
		public bool S2 
		{
			get
			{
				return this.s2;
			}
			set
			{
				this.s2 = value;
				this.OnPropertyChanged("S2");
			}	
		}
		
		[NodeValue(DisplayName = "S3", Description = "Info On Off Output 4")]
		public bool S3 
		{
			get
			{
				return this.s3;
			}
			set
			{
				this.s3 = value;
				this.OnPropertyChanged("S3");
			}	
		}
		
		[NodeValue(DisplayName = "S4", Description = "Info On Off Output 5")]
		public bool S4 
		{
			get
			{
				return this.s4;
			}
			set
			{
				this.s4 = value;
				this.OnPropertyChanged("S4");
			}	
		}
		
		[NodeValue(DisplayName = "S5", Description = "Info On Off Output 6")]
		public bool S5 
		{
			get
			{
				return this.s5;
			}
			set
			{
				this.s5 = value;
				this.OnPropertyChanged("S5");
			}	
		}
		
		[NodeValue(DisplayName = "S6", Description = "Info On Off Output 7")]
		public bool S6 
		{
			get
			{
				return this.s6;
			}
			set
			{
				this.s6 = value;
				this.OnPropertyChanged("S6");
			}	
		}
		
		[NodeValue(DisplayName = "S7", Description = "Info On Off Output 8")]
		public bool S7 
		{
			get
			{
				return this.s7;
			}
			set
			{
				this.s7 = value;
				this.OnPropertyChanged("S7");
			}	
		}

		[NodeValue(DisplayName = "S8", Description = "Info On Off Output 9")]
		public bool S8 
		{
			get
			{
				return this.s8;
			}
			set
			{
				this.s8 = value;
				this.OnPropertyChanged("S8");
			}	
		}
		
		[NodeValue(DisplayName = "S9", Description = "Info On Off Output 10")]
		public bool S9 
		{
			get
			{
				return this.s9;
			}
			set
			{
				this.s9 = value;
				this.OnPropertyChanged("S9");
			}	
		}
		
		[NodeValue(DisplayName = "S10", Description = "Info On Off Output 11")]
		public bool S10 
		{
			get
			{
				return this.s10;
			}
			set
			{
				this.s10 = value;
				this.OnPropertyChanged("S10");
			}	
		}
		
		[NodeValue(DisplayName = "S11", Description = "Info On Off Output 12")]
		public bool S11 
		{
			get
			{
				return this.s11;
			}
			set
			{
				this.s11 = value;
				this.OnPropertyChanged("S11");
			}	
		}
		
		[NodeValue(DisplayName = "S12", Description = "Info On Off Output 13")]
		public bool S12 
		{
			get
			{
				return this.s12;
			}
			set
			{
				this.s12 = value;
				this.OnPropertyChanged("S12");
			}	
		}
		
		[NodeValue(DisplayName = "S13", Description = "Info On Off Output 14")]
		public bool S13 
		{
			get
			{
				return this.s13;
			}
			set
			{
				this.s13 = value;
				this.OnPropertyChanged("S13");
			}	
		}
	
		[NodeValue(DisplayName = "S14", Description = "Info On Off Output 15")]
		public bool S14 
		{
			get
			{
				return this.s14;
			}
			set
			{
				this.s14 = value;
				this.OnPropertyChanged("S14");
			}	
		}
		
		[NodeValue(DisplayName = "S15", Description = "Info On Off Output 16")]
		public bool S15 
		{
			get
			{
				return this.s15;
			}
			set
			{
				this.s15 = value;
				this.OnPropertyChanged("S15");
			}	
		}

		[NodeValue(DisplayName = "M0", Description = "Mask Bit Info On Off Output 1")]
		public bool M0 
		{
			get
			{
				return this.m0;
			}
			set
			{
				this.m0 = value;
				this.OnPropertyChanged("M0");
			}	
		}

		[NodeValue(DisplayName = "M1", Description = "Mask Bit Info On Off Output 2")]
		public bool M1 
		{
			get
			{
				return this.m1;
			}
			set
			{
				this.m1 = value;
				this.OnPropertyChanged("M1");
			}	
		}

		[NodeValue(DisplayName = "M2", Description = "Mask Bit Info On Off Output 3")]
		public bool M2 
		{
			get
			{
				return this.m2;
			}
			set
			{
				this.m2 = value;
				this.OnPropertyChanged("M2");
			}	
		}
		
		[NodeValue(DisplayName = "M3", Description = "Mask Bit Info On Off Output 4")]
		public bool M3 
		{
			get
			{
				return this.m3;
			}
			set
			{
				this.m3 = value;
				this.OnPropertyChanged("M3");
			}	
		}
		
		[NodeValue(DisplayName = "M4", Description = "Mask Bit Info On Off Output 5")]
		public bool M4 
		{
			get
			{
				return this.m4;
			}
			set
			{
				this.m4 = value;
				this.OnPropertyChanged("M4");
			}	
		}
		
		[NodeValue(DisplayName = "M5", Description = "Mask Bit Info On Off Output 6")]
		public bool M5 
		{
			get
			{
				return this.m5;
			}
			set
			{
				this.m5 = value;
				this.OnPropertyChanged("M5");
			}	
		}
		
		[NodeValue(DisplayName = "M6", Description = "Mask Bit Info On Off Output 7")]
		public bool M6 
		{
			get
			{
				return this.m6;
			}
			set
			{
				this.m6 = value;
				this.OnPropertyChanged("M6");
			}	
		}
		
		[NodeValue(DisplayName = "M7", Description = "Mask Bit Info On Off Output 8")]
		public bool M7 
		{
			get
			{
				return this.m7;
			}
			set
			{
				this.m7 = value;
				this.OnPropertyChanged("M7");
			}	
		}

		[NodeValue(DisplayName = "M8", Description = "Mask Bit Info On Off Output 9")]
		public bool M8 
		{
			get
			{
				return this.m8;
			}
			set
			{
				this.m8 = value;
				this.OnPropertyChanged("M8");
			}	
		}
		
		[NodeValue(DisplayName = "M9", Description = "Mask Bit Info On Off Output 10")]
		public bool M9 
		{
			get
			{
				return this.m9;
			}
			set
			{
				this.m9 = value;
				this.OnPropertyChanged("M9");
			}	
		}
		
		[NodeValue(DisplayName = "M10", Description = "Mask Bit Info On Off Output 11")]
		public bool M10 
		{
			get
			{
				return this.m10;
			}
			set
			{
				this.m10 = value;
				this.OnPropertyChanged("M10");
			}	
		}
		
		[NodeValue(DisplayName = "M11", Description = "Mask Bit Info On Off Output 12")]
		public bool M11 
		{
			get
			{
				return this.m11;
			}
			set
			{
				this.m11 = value;
				this.OnPropertyChanged("M11");
			}	
		}
		
		[NodeValue(DisplayName = "M12", Description = "Mask Bit Info On Off Output 13")]
		public bool M12 
		{
			get
			{
				return this.m12;
			}
			set
			{
				this.m12 = value;
				this.OnPropertyChanged("M12");
			}	
		}
		
		[NodeValue(DisplayName = "M13", Description = "Mask Bit Info On Off Output 14")]
		public bool M13 
		{
			get
			{
				return this.m13;
			}
			set
			{
				this.m13 = value;
				this.OnPropertyChanged("M13");
			}	
		}
	
		[NodeValue(DisplayName = "M14", Description = "Mask Bit Info On Off Output 15")]
		public bool M14 
		{
			get
			{
				return this.m14;
			}
			set
			{
				this.m14 = value;
				this.OnPropertyChanged("M14");
			}	
		}
		
		[NodeValue(DisplayName = "M15", Description = "Mask Bit Info On Off Output 16")]
		public bool M15 
		{
			get
			{
				return this.m15;
			}
			set
			{
				this.m15 = value;
				this.OnPropertyChanged("M15");
			}	
		}
		#endregion

		#region Methods

		/// <summary>
		/// Анализируем поступающие данные и записываем их в переменную типа данных EIB объекта связи. Также отображаем в web клиенте
		/// </summary>
		/// <param name="data">Входящие данные в виде байтового массива длиной 4 byte</param>
		public override object GetReceivedValue(byte[] data)
		{
			// The raw array is passed through untouched because DataChanged does the bit decoding
			// itself from this exact byte order.
			return data;
		}

		public override void DataChanged(object newValue)
		{

			byte[] command = (byte[])newValue;
			// Incoming byte 3 holds output states 1-8, bit 0x01 mapping to S0 through 0x80 to S7.
			// The array must have at least four bytes, or indexing command[3] throws. The cast
			// also throws if newValue is not a byte array, which only holds because
			// GetReceivedValue returns the raw data unchanged.
			bool Data_0_1 = (command[3] & 0x01) > 0;
			bool Data_0_2 = (command[3] & 0x02) > 0;
			bool Data_0_3 = (command[3] & 0x04) > 0;
			bool Data_0_4 = (command[3] & 0x08) > 0;
			bool Data_0_5 = (command[3] & 0x10) > 0;
			bool Data_0_6 = (command[3] & 0x20) > 0;
			bool Data_0_7 = (command[3] & 0x40) > 0;
			bool Data_0_8 = (command[3] & 0x80) > 0;

			// Byte 2 carries the states of outputs 9-16, so S8 comes from bit 0x01 and S15 from
			// bit 0x80.
			bool Data_1_1 = (command[2] & 0x01) > 0;
			bool Data_1_2 = (command[2] & 0x02) > 0;
			bool Data_1_3 = (command[2] & 0x04) > 0;
			bool Data_1_4 = (command[2] & 0x08) > 0;
			bool Data_1_5 = (command[2] & 0x10) > 0;
			bool Data_1_6 = (command[2] & 0x20) > 0;
			bool Data_1_7 = (command[2] & 0x40) > 0;
			bool Data_1_8 = (command[2] & 0x80) > 0;
			
			// Byte 1 carries the mask bits for outputs 1-8, low bit first, mirroring the state
			// layout in byte 3.
			bool Data_2_1 = (command[1] & 0x01) > 0;
			bool Data_2_2 = (command[1] & 0x02) > 0;
			bool Data_2_3 = (command[1] & 0x04) > 0;
			bool Data_2_4 = (command[1] & 0x08) > 0;
			bool Data_2_5 = (command[1] & 0x10) > 0;
			bool Data_2_6 = (command[1] & 0x20) > 0;
			bool Data_2_7 = (command[1] & 0x40) > 0;
			bool Data_2_8 = (command[1] & 0x80) > 0;

			// Byte 0 carries the mask bits for outputs 9-16. The order is reversed relative to the
			// property numbering, so the highest-numbered mask group sits in the first byte of the
			// telegram.
			bool Data_3_1 = (command[0] & 0x01) > 0;
			bool Data_3_2 = (command[0] & 0x02) > 0;
			bool Data_3_3 = (command[0] & 0x04) > 0;
			bool Data_3_4 = (command[0] & 0x08) > 0;
			bool Data_3_5 = (command[0] & 0x10) > 0;
			bool Data_3_6 = (command[0] & 0x20) > 0;
			bool Data_3_7 = (command[0] & 0x40) > 0;
			bool Data_3_8 = (command[0] & 0x80) > 0;

			// Every state and mask property is overwritten on each telegram, so each setter raises
			// a change notification even when the bit is unchanged.
			S0 = Data_0_1;
			S1 = Data_0_2;
			S2 = Data_0_3;
			S3 = Data_0_4;
			S4 = Data_0_5;
			S5 = Data_0_6;
			S6 = Data_0_7;
			S7 = Data_0_8;

			S8 = Data_1_1;
			S9 = Data_1_2;
			S10 = Data_1_3;
			S11 = Data_1_4;
			S12 = Data_1_5;
			S13 = Data_1_6;
			S14 = Data_1_7;
			S15 = Data_1_8;

			M0 = Data_2_1;
			M1 = Data_2_2;
			M2 = Data_2_3;
			M3 = Data_2_4;
			M4 = Data_2_5;
			M5 = Data_2_6;
			M6 = Data_2_7;
			M7 = Data_2_8;

			M8 = Data_3_1;
			M9 = Data_3_2;
			M10 = Data_3_3;
			M11 = Data_3_4;
			M12 = Data_3_5;
			M13 = Data_3_6;
			M14 = Data_3_7;
			M15 = Data_3_8;
		}


		/// <summary>
		/// Преобразуем данные из переменной типа данных EIB объекта в байтовый массив для последующей отправки в канал связи
		/// </summary>
		/// <returns>Исходящие данные в виде байтового массива длиной 4 byte</returns>
		public override byte[] GetSendData(object value)
		{
			// Packing mirrors DataChanged exactly: byte 3 holds S0-S7, byte 2 S8-S15, byte 1 M0-M7
			// and byte 0 M8-M15. The value argument is ignored, so the frame is always built from
			// the current properties. Each bit is added at most once per byte, so += behaves like
			// a bitwise OR and cannot overflow. For example, S0, S2 and M8 set give {0x01, 0x00,
			// 0x00, 0x05}.
			byte[] Data = new byte[4];

			if (S0)
				Data[3] += 0x01;
			
			if (S1)
				Data[3] += 0x02;
			
			if (S2)
				Data[3] += 0x04;
			
			if (S3)
				Data[3] += 0x08;
			
			if (S4)
				Data[3] += 0x10;
			
			if (S5)
				Data[3] += 0x20;
			
			if (S6)
				Data[3] += 0x40;
			
			if (S7)
				Data[3] += 0x80;

			
			if (S8)
				Data[2] += 0x01;
			
			if (S9)
				Data[2] += 0x02;
			
			if (S10)
				Data[2] += 0x04;
			
			if (S11)
				Data[2] += 0x08;

			if (S12)
				Data[2] += 0x10;
			
			if (S13)
				Data[2] += 0x20;
			
			if (S14)
				Data[2] += 0x40;
			
			if (S15)
				Data[2] += 0x80;


			if (M0)
				Data[1] += 0x01;
			
			if (M1)
				Data[1] += 0x02;
			
			if (M2)
				Data[1] += 0x04;
			
			if (M3)
				Data[1] += 0x08;
			
			if (M4)
				Data[1] += 0x10;
			
			if (M5)
				Data[1] += 0x20;
			
			if (M6)
				Data[1] += 0x40;
			
			if (M7)
				Data[1] += 0x80;

			
			if (M8)
				Data[0] += 0x01;
			
			if (M9)
				Data[0] += 0x02;
			
			if (M10)
				Data[0] += 0x04;
			
			if (M11)
				Data[0] += 0x08;

			if (M12)
				Data[0] += 0x10;
			
			if (M13)
				Data[0] += 0x20;
			
			if (M14)
				Data[0] += 0x40;
			
			if (M15)
				Data[0] += 0x80;

			return Data;
		}

		public override void SetValueType(int typeNumber)
		{
			// Numbers with no matching DPT32BitType member are ignored, which keeps the current
			// sub type instead of throwing.
			if (Enum.IsDefined(typeof(DPT32BitType), typeNumber))
			{
				ValueType = (DPT32BitType)typeNumber;
			}
		}
		#endregion
	}
}
