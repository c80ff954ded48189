using System;
using BOSCommon.Database;

namespace BOSCommon.Log.Common
{
    /// <summary>
    /// One row of a data log: its key and the time it was logged. Loggers derive their rows from it
    /// (AnalogLogItem, CounterLogItem) and keep each log in its own database table.
    /// </summary>
    [Serializable]
    public class LogDataBase : IDbItem
    {
        /// <summary>
        /// Key of the row, given by the database when the row is added.
        /// </summary>
        public long ID { get; set; }

        public DateTime Time { get; set; }
    }
}
