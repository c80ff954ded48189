/*
 * Declares an internal class whose only constructor takes no arguments and does nothing.
 */
namespace BOSConfig.Helpers;

using BOSCommon;
using BOSCommon.DataProcessing;
using Controllers;
using Services;

internal class NewConfiguration
{
    public NewConfiguration()
    {
    }
}
