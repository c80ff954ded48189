/*
 * Three connection types for the IR driver: two serial variants and ITachFlex.
 */
using BOSCommon.Common;

namespace RenriLia.GC100.Common
{
    public enum IRDriverConnectionType
    {
        SerialOnServer, SerialOnDevice, ITachFlex
    }
}
