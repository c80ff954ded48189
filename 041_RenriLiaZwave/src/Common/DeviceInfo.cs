/*
 * Serializable description of a device; ToString joins the id and name with a dash, such as
 * "12-Dimmer".
 */
using System;

namespace RenriLia.Zwave.Common
{
    [Serializable]
    public class DeviceInfo
    {
        public int Id;
        public string Name;
        public string Description;
        public string Brand;
        public string Identifier;
        public string FrequencyName;

        public override string ToString()
        {
            return Id + "-" + Name;
        }
    }
}
