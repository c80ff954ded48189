/*
 * Declares a folder node type for grouping Modbus data points, which may sit under a slave or
 * another folder; it has no state of its own beyond what NodeBase serializes.
 */
using System;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace RenriLia.Modbus
{
    [Serializable]
    [NodeInfo(DisplayName = "Folder", Icon = "DeviceFolder.svg", Info = "Folder for Modbus data points.",
        Parents = "RenriLia.Modbus.ModbusFolder, RenriLia.Modbus; RenriLia.Modbus.ModbusSlave, RenriLia.Modbus", FolderNode = true)]
    public class ModbusFolder : NodeBase
    {
        #region Public methods
        public ModbusFolder() { }

        /// <summary>
        /// The serialization constructor passes everything to NodeBase, since this type adds no
        /// fields.
        /// </summary>
        public ModbusFolder(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }
        #endregion
    }
}
