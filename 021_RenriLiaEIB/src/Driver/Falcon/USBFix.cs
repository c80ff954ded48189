using RenriLia.EIB.Common;
using RenriLia.EIB.Driver.Common;
using BOSCloud;
using BOSCommon.Log.Data;
using BOSCommon.Node;
using BOSCommon.Node.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using RenriLia.EIB.Driver.Tunneling;
using RenriLia.EIB.Driver.Tunneling.Enums;
using BOSCommon.Drivers.Common;
using Microsoft.Win32;

namespace RenriLia.EIB.Driver.Falcon
{
    /// <summary>
    /// Known Weinzierl USB interface type ID's
    /// 
    ///Weinzierl 560 USB KNX:
    ///       USB Copuler Descriptor (127): VID_147B&PID_5120
    ///       US Composite Device Descriptor (129): VID_147B&PID_5123
    ///       
    ///Weinzierl 1130 USB BIVAL:
    ///       USB Composite Device Descriptor (129): VID_145C&PID_1490
    ///// 
    /// Weinzierl 1130 USB bival/KNX:
    ///       USB Composite Device Descriptor (129): VID_145C&PID_1130
    /////       
    /// Weinzierl 1350 USB KNX:
    ///       USB Copuler Descriptor (127): VID_145C&PID_1330
    /////       
    /// Weinzierl 1175 KNX IP BAOS 777:
    ///       USB Copuler Descriptor (127): VID_0E77&PID_0121
    ///       
    /// Weinzierl 1142 KNX IP BAOS 777:
    ///       USB Copuler Descriptor (127): VID_135E&PID_0020
    ///       USB Composite Device Descriptor (129): VID_135E&PID_0021
    ///       
    /// Weinzierl 1141 KNX IP BAOS 777:
    ///   - with display:
    ///       USB Copuler Descriptor (127): VID_135E&PID_0022
    ///   - without display:
    ///       USB Copuler Descriptor (127): VID_135E&PID_0023
    ///       
    /// Weinzierl 753 KNX Secure IP:
    ///       USB Copuler Descriptor (127): VID_135E&PID_0024
    ///       
    /// Weinzierl 752 KNX Secure IP:
    ///       USB Copuler Descriptor (127): VID_135E&PID_0025
    ///       USB Composite Device Descriptor (129): VID_135E&PID_0026
    ///       
    /// Weinzierl 650 KNX Secure IP BAOS 777:
    ///       USB Copuler Descriptor (127): VID_0E77&PID_0141
    ///       USB Composite Device Descriptor (129): VID_0E77&PID_0141
    ///       
    /// Weinzierl 630 KNX Secure IP BAOS 777:
    ///       USB Copuler Descriptor (127): VID_0E77&PID_0112
    ///       USB Composite Device Descriptor (129): VID_0E77&PID_0112
    ///       
    /// Weinzierl 631 KNX Secure IP BAOS 777:
    ///       USB Copuler Descriptor (127): VID_0E77&PID_0111
    ///       USB Composite Device Descriptor (129): VID_0E77&PID_0111
    ///       
    /// Weinzierl 732 KNX Secure IP:
    ///       USB Copuler Descriptor (127): VID_135E&PID_0027
    ///       USB Composite Device Descriptor (129): VID_135E&PID_0027
    ///       
    /// Weinzierl 730 KNX IP BAOS 777:
    ///       USB Copuler Descriptor (127): VID_0E77&PID_0102
    ///       USB Composite Device Descriptor (129): VID_0E77&PID_0102
    ///       
    /// Weinzierl 730 KNX IP BAOS 777:
    ///       USB Composite Device Descriptor (129): VID_0E77&PID_0104
    ///       
    /// Weinzierl 731 KNX IP BAOS 777:
    ///       USB Copuler Descriptor (127): VID_0E77&PID_0103
    ///       USB Composite Device Descriptor (129): VID_0E77&PID_0103
    ///       
    ///       
    /// Affected Product List ("Selective Suspend" and "Passthrough" modes):
    /// 
    ///Device Type  Bus Address
    ///770(COM)     VID_135E, PID_0024
    ///0AA(COM)     VID_147B, PID_5120
    ///140          VID_145C, PID_1330
    ///1B0(USB)     VID_145C, PID_1490
    ///760(COM)     VID_135E, PID_0027
    ///0B2(COM)     VID_0E77, PID_0102
    ///0B3(COM)     VID_0E77, PID_0103
    ///750          VID_135E, PID_0026
    ///752          VID_135E, PID_0025
    ///130          VID_135E, PID_0023
    ///120          VID_135E, PID_0022
    ///110          VID_135E, PID_0021
    ///100          VID_135E, PID_0020
    ///1E1          VID_0E77, PID_0121
    ///0D8(COM)     VID_0E77, PID_0141
    ///0D3          VID_0E77, PID_0141
    ///0D1          VID_0E77, PID_0112
    ///0D2(COM)     VID_0E77, PID_0112
    ///0D4(COM)     VID_0E77, PID_0111
    ///0D5          VID_0E77, PID_0111
    ///759          VID_135E, PID_0025
    ///        
    /// </summary>
    public static class USBFix
    {
        // add here more id's if needed some improvents are needed in the future
        static string[] USBDevIDs = new[]
        {
            // full list as found on th internet
            "VID_147B&PID_5120", //560 USB KNX
            "VID_145C&PID_1490", // Weinzierl 1130 USB BIVAL
            "VID_145C&PID_1330", // Weinzierl 1350 USB KNX
            "VID_0E77&PID_0121", // Weinzierl 1175 KNX IP BAOS 777
            "VID_135E&PID_0020", // Weinzierl 1142 KNX IP BAOS 777
            "VID_135E&PID_0021", // Weinzierl 1142 KNX IP BAOS 777
            "VID_135E&PID_0022", // Weinzierl 1141 KNX IP BAOS 777 with display
            "VID_135E&PID_0023", // Weinzierl 1141 KNX IP BAOS 777 without display
            "VID_135E&PID_0024", // Weinzierl 753 KNX Secure IP
            "VID_135E&PID_0025", // Weinzierl 752 KNX Secure IP
            "VID_135E&PID_0026", // Weinzierl 752 KNX Secure IP
            "VID_0E77&PID_0141", // Weinzierl 650 KNX Secure IP BAOS 777
            "VID_0E77&PID_0112", // Weinzierl 630 KNX Secure IP BAOS 777
            "VID_0E77&PID_0111", // Weinzierl 631 KNX Secure IP BAOS 777
            "VID_135E&PID_0027", // Weinzierl 732 KNX Secure IP
            "VID_0E77&PID_0102", // Weinzierl 730 KNX IP BAOS 777
            "VID_0E77&PID_0104", // Weinzierl 730 KNX IP BAOS 777
            "VID_0E77&PID_0103", // Weinzierl 731 KNX IP BAOS 777
        };

        // method to fix the modes in the registry
        public static string ApplyFix()
        {
            //AllowIdleIrpInD3 = 0
            //DeviceSelectiveSuspended = 0
            //EnhancedPowerManagementEnabled = 0
            //SelectiveSuspendEnabled = 0
            StringBuilder resultLog = new StringBuilder();
            // Set as soon as any adapter's Device Parameters key opens for writing, so the closing
            // note reflects the keys found, not whether any value actually differed.
            bool modeChanged = false;

            // Enumeratre all connected USB devices
            RegistryKey UsbDevices = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum\\USB");
            // The key is missing or unreadable, for example on a machine with no USB enumeration
            // tree, so the method only reports that no adaption is required.
            if (UsbDevices != null)
            {
                resultLog.AppendLine("Enumerating USB devices below " + UsbDevices.Name + " ...");
                string[] subkeys = UsbDevices.GetSubKeyNames();
                foreach (var item in subkeys)
                {
                    // Every subkey is logged, including non-matching ones, so the returned text
                    // lists all enumerated devices.
                    resultLog.AppendLine("- Processing reg value " + item + " ...");
                    // check Weinzierl vendor and product
                    if (USBDevIDs.Contains(item.ToUpperInvariant()))
                    {
                        // The ID list is uppercase, so the subkey name is uppercased before
                        // comparing; an adapter whose ID is not in the list is left untouched.
                        RegistryKey device = UsbDevices.OpenSubKey(item);
                        if (device != null)
                        {
                            resultLog.AppendLine("- Adapting " + item + ".");
                            // Each subkey here is one device instance, for example one per port
                            // the adapter was plugged into, so all instances are patched.
                            foreach (var regkeyname in device.GetSubKeyNames())
                            {
                                // now change the suspend modes
                                RegistryKey regkey = device.OpenSubKey(regkeyname + "\\Device Parameters", true);
                                // An instance without a Device Parameters key is skipped silently.
                                if (regkey != null)
                                {
                                    modeChanged = true;
                                    // write power saving off
                                    regkey.SetValue("AllowIdleIrpInD3", 0, RegistryValueKind.DWord);
                                    regkey.SetValue("DeviceSelectiveSuspended", 0, RegistryValueKind.DWord);
                                    regkey.SetValue("EnhancedPowerManagementEnabled", 0, RegistryValueKind.DWord);
                                    regkey.SetValue("SelectiveSuspendEnabled", 0, RegistryValueKind.DWord);
                                }
                            }
                        }
                    }
                }
            }

            // Windows reads these values when the device starts, so the changes take effect only
            // after a restart, as the note says.
            if (modeChanged)
            {
                resultLog.AppendLine("Adaption DONE.");
                resultLog.AppendLine("");
                resultLog.AppendLine("");
                resultLog.AppendLine("Note: You must RESTART the server computer for the fix to work.");
            }
            else
            {
                resultLog.AppendLine("No adaption required.");
            }
            return resultLog.ToString();
        }
    }


}
