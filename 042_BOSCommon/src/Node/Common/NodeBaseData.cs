using System.IO;

namespace BOSCommon.Node.Common
{
    /// <summary>
    /// The data file of a file node (image, sound) on disk.
    /// </summary>
    public static class NodeBaseData
    {
        /// <summary>Writes the stream to path, creating its folder; an existing file is replaced.</summary>
        public static void SetDataFile(string path, Stream data)
        {
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);

            using FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write);
            data.CopyTo(file);
        }

        /// <summary>The file's content in memory, or null when there is no file.</summary>
        public static Stream GetDataFile(string path)
        {
            if (!File.Exists(path))
                return null;

            return new MemoryStream(File.ReadAllBytes(path));
        }

        public static void DeleteDataFile(string path)
        {
            if (File.Exists(path))
                File.Delete(path);
        }
    }
}
