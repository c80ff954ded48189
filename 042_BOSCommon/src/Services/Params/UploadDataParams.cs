using System;

namespace BOSCommon.Services.Params
{
    /// <summary>One chunk of a legacy (.bin) backup sent to the server: the file's length, the chunk's number and its bytes.</summary>
    [Serializable]
    public class UploadDataParams
    {
        public long length { get; set; }

        public long offset { get; set; }

        public byte[] bytes { get; set; }
    }
}
