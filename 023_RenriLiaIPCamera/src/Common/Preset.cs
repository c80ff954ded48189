/*
 * Holds one camera preset, shown in lists by its name.
 */
namespace RenriLia.IPCamera.Common
{
    public class Preset
    {
        public string Token { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
