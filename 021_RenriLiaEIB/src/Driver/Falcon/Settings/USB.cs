/*
 * Holds a USB device number and path, defaulting to 0 and an empty path.
 */
namespace RenriLia.EIB.Driver.Falcon.Settings
{
    public class USB
    {
        public int Device { get; set; }

        public string Path { get; set; }

        public USB()
        {
            Device = 0;
            Path = "";
        }
    }
}
