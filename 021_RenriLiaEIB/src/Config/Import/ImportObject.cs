/*
 * Plain holder of settable properties describing one import item: path, name, group and status
 * address, datapoint type and selection flags. ToString joins path, name and address, so Path
 * "Floor1", DeviceName "Lamp" and EIBAddress "1/2/3" give "Floor1\Lamp (1/2/3)".
 */
using RenriLia.EIB.Common;
using Knx.Falcon;
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text.Json;

namespace RenriLia.EIB.Config.Import
{
    public class ImportObject
    {
        public string Path { get; set; }
        public string DeviceName { get; set; }
        public string EIBAddress { get; set; }
        public string EIBStatusAddress { get; set; }
        public KnxDataPointTypes EIBDeviceType { get; set; }
        public Type EIBDeviceEnumType { get; set; }
        public bool Import { get; set; }
        public int DataType { get; set; }
        public string SuggestedTemplate { get; set; }
        public bool UndefinedDeviceType { get; set; }
        public string StatusText { get; set; }
        public bool IsStatusAddress { get; set; }
        public bool AiStatusAddress { get; set; }
        public bool AiTemplate { get; set; }

        public override string ToString()
        {
            return Path + "\\" + DeviceName + " (" + EIBAddress + ")";
        }
    }
}
