/*
 * Lists the ways an object's value can be kept current, with display names.
 */
using System.ComponentModel;

namespace RenriLia.BACnet.Common
{
    public enum BACnetReadType
    {
        [Description("None")] None,
        [Description("Subscribe COV")] SubscribeCOV,
        [Description("Minute Read")] MinuteRead,
        [Description("Cyclical Read")] CyclicalRead
    }
}
