using System.Collections.Concurrent;

namespace BOSCommon.References
{
    public partial class ImageReference
    {
        /// <summary>Image bytes the configurator downloaded, by WebPath and size (-1: the original).</summary>
        private static readonly ConcurrentDictionary<(string Path, int Size), byte[]> mMediaBuffers = new ConcurrentDictionary<(string, int), byte[]>();

        /// <summary>The downloaded bytes of the image for the size; null until IConfig.GetMedia fetched them.</summary>
        public byte[] GetMediaBuffer(int size)
        {
            return WebPath != null && mMediaBuffers.TryGetValue((WebPath, size), out byte[] buffer) ? buffer : null;
        }

        /// <summary>Forgets every image loaded (the server's images changed).</summary>
        public static void ClearMediaBuffers()
        {
            mMediaBuffers.Clear();
        }

        /// <summary>Keeps the downloaded bytes of the image for the size.</summary>
        public void SetMediaBuffer(int size, byte[] buffer)
        {
            if (WebPath != null && buffer != null)
            {
                mMediaBuffers[(WebPath, size)] = buffer;
            }
        }
    }
}
