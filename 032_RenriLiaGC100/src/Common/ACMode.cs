/*
 * Two air-conditioning modes, with heating as 0 and cooling as 1.
 */
using System.ComponentModel.Design;

namespace RenriLia.GC100.Common
{
    public enum ACMode
    {
        HEATING = 0, COOLING = 1
    }
}
