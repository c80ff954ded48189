using System;

namespace BOSCloud.Data
{
    /// <summary>Answer of the vendor cloud's relay (e-mail, push, API access sync).</summary>
    [Serializable]
    public class SendMessageResult
    {
        public SendMessageResult()
        {
        }

        public SendMessageResult(bool success, string status)
        {
            Success = success;
            Status = status;
        }

        public bool Success { get; set; }

        /// <summary>The cloud's status text, or the error when the cloud could not be reached.</summary>
        public string Status { get; set; }

        public override string ToString()
        {
            return Success ? "OK" : Status;
        }
    }
}
