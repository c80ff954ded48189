using System.IO;

namespace BOSCommon.Services.Http
{
    public partial class BosHttpRequest
    {
        /// <summary>
        /// Reads the request as <see cref="FromStream(Stream)"/>, where <paramref name="received"/>
        /// holds the bytes already taken from the stream before it (null when none).
        /// </summary>
        public void FromStream(Stream stream, byte[] received)
        {
            if (received == null || received.Length == 0)
            {
                FromStream(stream);
                return;
            }

            var joined = new MemoryStream();
            joined.Write(received, 0, received.Length);
            stream.CopyTo(joined);
            joined.Position = 0;
            FromStream(joined);
        }
    }
}
