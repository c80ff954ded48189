/*
 * Holds a device's KNX name and physical address, and derives an address range from that address.
 */
namespace RenriLia.Jigsaw.Common
{
    public class JigsawKNXSettings
    {
        public string PhysicalName { get; set; }

        public string PhysicalAddress { get; set; }

        /// <summary>
        /// The range starts one device after PhysicalAddress and has length 8: "1.1.10" gives
        /// "1.1.11:8". A missing or non-three-part address, a non-numeric last part, or a device id
        /// of 248 or more falls back to "0.0.2:8".
        /// </summary>
        public string GetAddressRange()
        {
            if (!string.IsNullOrEmpty(PhysicalAddress))
            {
                string[] physicalAddress = PhysicalAddress.Split('.');
                if (physicalAddress.Length == 3 && int.TryParse(physicalAddress[2], out int deviceId))
                {
                    int length = 8;
                    if (deviceId < 248)
                    {
                        return physicalAddress[0] + "." + physicalAddress[1] + "." + (deviceId + 1) + ":" + length;
                    }
                }
            }

            return "0.0.2:8";
        }
    }
}
