using System.IO;
using System.Threading.Tasks;
using BOSCommon.Client;

namespace BOSCommon.Node.Common
{
    public partial class NodeHost
    {
        /// <summary>
        /// The node's data file by name (in DataPath, e.g. a data logger's database), as a stream the caller
        /// disposes; null when there is none. In the configurator it is the server's file.
        /// </summary>
        public Stream GetDataFile(string name)
        {
            WebClient client = ServerClient;
            if (client == null)
            {
                return NodeBaseData.GetDataFile(System.IO.Path.Combine(DataPath, name));
            }

            byte[] content = client.GetDataFile(Path, name);
            return content == null ? null : new MemoryStream(content);
        }

        /// <summary>Replaces the node's data file by the local file and starts the node again with it; in the configurator on the server.</summary>
        public async Task SetDataFileAsync(string fileName, string name)
        {
            WebClient client = ServerClient;
            if (client != null)
            {
                await Task.Run(() => client.SetDataFile(Path, name, File.ReadAllBytes(fileName))).ConfigureAwait(false);
                return;
            }

            using (Stream file = File.OpenRead(fileName))
            {
                NodeBaseData.SetDataFile(System.IO.Path.Combine(DataPath, name), file);
            }

            await RestartAsync().ConfigureAwait(false);
        }
    }
}
