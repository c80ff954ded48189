using System;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using BOSCommon.Helpers.Instance;

namespace BOSServer.Helpers
{
    /// <summary>
    /// The server's http and https ports, kept in PortSettings.json in the data folder. The
    /// server and the service monitor both read the same file; the first reader creates it with
    /// the default ports. The monitor (net10.0) compiles this file too, so it uses only the base
    /// library, System.Text.Json and GlobalVariables.
    /// </summary>
    public class PortSettings
    {
        /// <summary>
        /// File name inside the data folder.
        /// </summary>
        public const string FileName = "PortSettings.json";

        public const int DefaultHttpPort = 80;
        public const int DefaultHttpsPort = 443;

        public int HttpPort { get; set; } = DefaultHttpPort;

        public int HttpsPort { get; set; } = DefaultHttpsPort;

        /// <summary>
        /// Full path of the settings file.
        /// </summary>
        public static string FilePath => Path.Combine(GlobalVariables.ApplicationDataPath, FileName);

        /// <summary>
        /// Reads the ports from the settings file, writing the defaults first when the file does
        /// not exist yet. A port missing or out of range in the file falls back to its default.
        /// </summary>
        public static async Task<(int httpPort, int httpsPort)> ReadOrCreateAsync()
        {
            string path = FilePath;
            PortSettings settings;

            if (File.Exists(path))
            {
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    settings = await JsonSerializer.DeserializeAsync<PortSettings>(stream).ConfigureAwait(false) ?? new PortSettings();
                }
            }
            else
            {
                settings = new PortSettings();
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                try
                {
                    using (FileStream stream = new FileStream(path, FileMode.CreateNew, FileAccess.Write, FileShare.Read))
                    {
                        await JsonSerializer.SerializeAsync(stream, settings, new JsonSerializerOptions { WriteIndented = true }).ConfigureAwait(false);
                    }
                }
                catch (IOException) when (File.Exists(path))
                {
                    // Another reader (server or monitor) created it first; its defaults are the same.
                }
            }

            return (ValidPort(settings.HttpPort, DefaultHttpPort), ValidPort(settings.HttpsPort, DefaultHttpsPort));
        }

        private static int ValidPort(int port, int fallback)
        {
            return port > 0 && port <= 65535 ? port : fallback;
        }
    }
}
