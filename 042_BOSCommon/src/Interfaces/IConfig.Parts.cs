using System.Globalization;
using System.Threading.Tasks;

namespace BOSCommon.Interfaces
{
    public partial interface IConfig
    {
        /// <summary>The server's address the configurator is connected to, ending with "/".</summary>
        string ServerURL { get; }

        /// <summary>The culture texts are shown in to the user.</summary>
        CultureInfo UserCulture { get; }

        /// <summary>Tells the manager the values read from the server from now on, until it is disposed.</summary>
        void RegisterSubnodeManager(ISubnodeManager manager);

        /// <summary>Calls the [NodeFunction] of the node at the path ("": the Building) on the server and returns its result.</summary>
        object CallFunction(string path, string name, params object[] args);

        /// <summary>CallFunction in the background.</summary>
        Task<object> CallFunctionAsync(string path, string name, params object[] args);

        /// <summary>The current value of the property (value or setting) of the node at the path, read from the server.</summary>
        object GetProperty(string path, string name);
    }
}
