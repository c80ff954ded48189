/*
 * Maps one boolean point onto a Modbus table and keeps its current value, plus the table and
 * format settings that the base class reads through TableType, ReadTableType and Format. Setting
 * Value from outside raises change notifications and, when PropertiesSetterActionEnabled is set,
 * passes the value to WriteData. Incoming packets arrive through DataReceived and confirmed writes
 * through DataSent. Both write the backing field directly and force a Value change on the host, so
 * they bypass the setter and never call WriteData. OnCreate sets defaults, OnInit restores the
 * saved value, and settings conversion fills a missing StatusTable from ModbusTable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Obsolete;
using RenriLia.Modbus.Common;
using static BOSCommon.XNa.NetFrameworkCompatibility;

namespace RenriLia.Modbus.DPT
{
	/// <summary>
	/// DPT class for boolean Modbus data.
	/// </summary>
	[Serializable]
	[NodeInfo(DisplayName = "Boolean", Icon = "DeviceBoolean.svg", Info = "Object for converting data to boolean type.", Description = "This object converts data from 'Coils' or 'Inputs' Modbus table to boolean data type.", Parents = "RenriLia.Modbus.ModbusFolder, RenriLia.Modbus; RenriLia.Modbus.ModbusSlave, RenriLia.Modbus")]
	public class DPTBoolean : ModbusDataPoint, IConvertSettings
	{
		/// <summary>
		/// Backing field for Value; the callbacks assign it directly so values coming from the
		/// device do not trigger a write.
		/// </summary>
		private bool mValue;
		private BooleanTableEnum mModbusTable;
		private BooleanDataFormatEnum mDataFormat;
		private BooleanTableEnum mStatusTable;

        public DPTBoolean()
		{}

		public DPTBoolean(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{}


		protected override void OnCreate()
        {
            base.OnCreate();
			// The status table starts equal to the main table, so ReadTableType defaults to Coils
			// whether or not UseStatusAddress is on.
			ModbusTable = BooleanTableEnum.Coils;
			StatusTable = BooleanTableEnum.Coils;
			DataFormat = BooleanDataFormatEnum.Boolean1Bit;
		}

		#region settings
		[NodeSetting(DisplayName = "Modbus Table", Category = "Data", Description = "Modbus data table.")]
		public BooleanTableEnum ModbusTable
		{
			get { return mModbusTable; }
			set
			{
				mModbusTable = value;
				// TableType and ReadTableType are computed from this field, so their listeners are
				// notified along with the setting itself.
				base.OnPropertyChanged("TableType");
				base.OnPropertyChanged("ReadTableType");
				base.OnPropertyChanged("ModbusTable");
			}
		}

		[NodeSetting(DisplayName = "Data Format", Category = "Data", Description = "Modbus data format.")]
		public BooleanDataFormatEnum DataFormat
		{
			get { return mDataFormat; }
			set
			{
				mDataFormat = value;
				// Format is a cast of this field, so listeners of Format are notified too.
				base.OnPropertyChanged("Format");
				base.OnPropertyChanged("DataFormat");
			}
		}

		[NodeSetting(DisplayName = "Status Table", Category = "Status", Description = "Modbus status data table.", FilterPropertyName = "UseStatusAddress", FilterPropertyValue = true)]
		public BooleanTableEnum StatusTable
		{
			get { return mStatusTable; }
			set
			{
				mStatusTable = value;
				// Only ReadTableType depends on the status table; TableType stays tied to
				// ModbusTable.
				base.OnPropertyChanged("ReadTableType");
				base.OnPropertyChanged("StatusTable");
			}
		}
		#endregion

		#region values
		[NodeValue(DisplayName="Value", Description="Current object's value.")]
		public bool Value
		{
			get { return mValue; }
			set 
			{
				mValue = value;
				base.OnPropertyChanged("ValueObject");
				base.OnPropertyChanged("WriteValue");
                base.OnPropertyChanged("Value");

                // Notifications are raised before this check, so listeners see the new value even
                // when no write is issued.
                if (!PropertiesSetterActionEnabled)
                    return;

				WriteData(mValue);
			}
		}

        /// <summary>
        /// Value object property.
        /// </summary>
        public override object ValueObject
		{
			get { return mValue; }
		}

		/// <summary>
		/// Write value object property.
		/// </summary>
        public override object WriteValue
		{
			get { return mValue; }
		}
        #endregion

        #region formats
        public override ModbusTableEnum TableType
		{
			// The cast goes by underlying numeric value, so each BooleanTableEnum member maps to
			// the ModbusTableEnum member with the same number, with no range check.
			get { return (ModbusTableEnum) ModbusTable; }
		}

        public override ModbusTableEnum ReadTableType
        {
            // With UseStatusAddress false, StatusTable is ignored and reads use ModbusTable,
            // exactly as TableType does.
            get { return UseStatusAddress ? (ModbusTableEnum) StatusTable : (ModbusTableEnum) ModbusTable; }
        }

		public override ModbusDataFormatEnum Format
		{
			get { return (ModbusDataFormatEnum) DataFormat; }
		}
        #endregion

        #region callbacks
        /// <summary>
        /// Initialization.
        /// </summary>
        protected override void OnInit()
        {
            // Loads the saved Value from the host before base initialisation runs, with the
            // current field passed as the second argument.
            mValue = Host.GetSavedValue("Value", mValue);

            base.OnInit();
        } // Init
		
		/// <summary>
        /// On data sent from the server.
		/// </summary>
        /// <param name="valueObject"></param>
        internal override void DataSent(object valueObject)
        {
            // Assigned directly rather than through Value so the confirmed write is not sent
            // again; the cast throws if valueObject is not a boxed bool.
            mValue = (bool)valueObject;
            Host.ForcePropertyChange("Value");
        } // DataSent

        /// <summary>
        /// On data received from the server.
		/// </summary>
        /// <param name="packet"></param>
		internal override void DataReceived(object packet)
		{
			// Decodes against ReadTableType, so when a status address is used the packet is
			// interpreted as the status table.
			object obj = DataToObject(ReadTableType, Format, packet);

			// On null the current value stays as it is and no change is raised.
			if (obj == null)
				return;

			bool value = (bool) obj;

			// A change is forced only when the value differs, so repeated polls of the same state
			// raise no notifications.
			if (mValue != value)
			{
				mValue = value;
				Host.ForcePropertyChange("Value");
			}
		} // DataReceived
        #endregion

        #region import
        /// <summary>
        /// Apply import settings and value of new object.
        /// </summary>
        /// <param name="obj"></param>
        public override void ApplyImportSettings(ImportObject obj)
        {
            ModbusTable = (BooleanTableEnum) obj.ModbusTable;
			// An Undefined format and a format name with no match in BooleanDataFormatEnum both
			// fall back to Boolean1Bit; the conversion goes by name, not number.
			DataFormat = ((obj.DataFormat != ModbusDataFormatEnum.Undefined) ? 
				(Enum.TryParse(typeof(BooleanDataFormatEnum), obj.DataFormat.ToString(), out var dataFormat) ? 
					(BooleanDataFormatEnum)dataFormat : 
					BooleanDataFormatEnum.Boolean1Bit) : 
				BooleanDataFormatEnum.Boolean1Bit);
            // A missing import status address turns status reading off and keeps the current
            // StatusAddress and StatusTable.
            UseStatusAddress = obj.StatusAddress != null;
            StatusAddress = obj.StatusAddress != null ? (ushort)obj.StatusAddress : StatusAddress;
            StatusTable = obj.StatusTable != null ? (BooleanTableEnum) obj.StatusTable : StatusTable;
        }
		#endregion

		#region IConvertSettings Members

		public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
		{
			// A settings list without a StatusTable entry gets one copied from ModbusTable,
			// matching the OnCreate default; if ModbusTable is missing too, nothing is added.
			if (input.FirstOrDefault(x => x.Name == "StatusTable") == null)
			{
				var modTableData = input.FirstOrDefault(x => x.Name == "ModbusTable");

				if(modTableData != null)
					input.Add(new NodeSettingData("StatusTable", modTableData.Value));
			}

			return ConvertSettingsBase(input);
		}

		#endregion
	}
}
