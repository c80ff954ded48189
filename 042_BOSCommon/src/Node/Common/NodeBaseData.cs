using System.IO;

namespace BOSCommon.Node.Common
{
    /// <summary>
    /// The data file kept on disk for a file node (an image or sound of the media folder).
    /// </summary>
    public static class NodeBaseData
    {
        /// <summary>Writes the stream (from its start) to the file, creating its folder; an existing file is replaced.</summary>
        public static void SetDataFile(string path, Stream data)
        {
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }

            if (data.CanSeek)
            {
                data.Position = 0;
            }

            using (FileStream file = File.Create(path))
            {
                data.CopyTo(file);
            }
        }

        /// <summary>The file's content as a stream the caller disposes; null when the file does not exist.</summary>
        public static Stream GetDataFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }

            return new MemoryStream(File.ReadAllBytes(path));
        }

        /// <summary>Deletes the file when it exists.</summary>
        public static void DeleteDataFile(string path)
        {
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }
}
