using System.Threading;
using System.Threading.Tasks;

namespace BOSCommon.Node.Common
{
    public partial class NodeHost
    {
        /// <summary>
        /// CallFunctionAsync run off the caller's thread (a configurator form stays responsive while the server
        /// works); a token cancelled before it starts stops it.
        /// </summary>
        public Task<object> CallFunctionAsync(string name, CancellationToken cancellationToken, params object[] args)
        {
            return Task.Run(() => CallFunctionAsync(name, args), cancellationToken);
        }
    }
}
