/*
 * Contract for forms that accept debug messages tagged with a log source type.
 */
using BOSCommon.Log.Data;
using BOSCommon.Node.Common;

namespace RenriLia.EIB.Config
{
    public interface IKNXForm
    {
        void WriteDebug(DebugLogSourceType type, string msg);
    }
}
