using System;

namespace BOSCommon.Log.Data
{
    /// <summary>One line of the users log: a log-in, log-out or refused log-in of a client.</summary>
    [Serializable]
    public class UsersLog
    {
        public long ID { get; set; }

        public DateTime Time { get; set; }

        public string User { get; set; }

        public string Device { get; set; }

        public string Address { get; set; }

        public string Message { get; set; }
    }
}
