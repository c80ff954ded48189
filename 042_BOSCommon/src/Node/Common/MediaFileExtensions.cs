using System.Collections.Concurrent;

namespace BOSCommon.Node.Common
{
    /// <summary>
    /// The media path registry. It stands for IMediaFile's default interface method, which net48
    /// can not run: callers write ((IMediaFile)this).UpdateMediaPath(...) as before.
    /// </summary>
    public static class MediaFileExtensions
    {
        private static readonly ConcurrentDictionary<long, string> mMediaPaths = new ConcurrentDictionary<long, string>();

        /// <summary>Sets the file's path and records it under the node's id.</summary>
        public static void UpdateMediaPath(this IMediaFile file, long id, string path)
        {
            file.Path = path;
            mMediaPaths[id] = path;
        }

        /// <summary>Path on disk of the media node with this id, or null.</summary>
        public static string GetMediaPath(long id)
        {
            return mMediaPaths.TryGetValue(id, out string path) ? path : null;
        }
    }
}
