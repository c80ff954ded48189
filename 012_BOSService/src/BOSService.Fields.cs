/*
 * Gives the partial BOSService class its private BOSServerMain field, mCMServer.
 */
using BOSServer;

namespace BOSService
{
    public partial class BOSService
    {
        private BOSServerMain mCMServer;
    }
}
