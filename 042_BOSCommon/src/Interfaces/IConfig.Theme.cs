using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Node.Common;

namespace BOSCommon.Interfaces
{
    /// <summary>What the theme designer asks of the configurator session.</summary>
    public partial interface IConfig
    {
        /// <summary>Back to the node selected before.</summary>
        void GoBack();

        /// <summary>Forward again to the node left by GoBack.</summary>
        void GoFwd();

        /// <summary>Sets a setting of the node on the server (restarting the node when asked and the setting wants it); returns the setting as the node then holds it.</summary>
        Task<object> SetSettingAsync(NodeHost host, string name, object value, CancellationToken token, bool restart = true);
    }
}
