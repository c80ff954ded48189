using System;

namespace BOSCommon.Log.Common
{
    /// <summary>
    /// A row of the older shared measurement table (DataT), read only to move old logs over.
    /// </summary>
    [Serializable]
    public class LogDataCommonOld : LogDataBase
    {
        public string ObjectName { get; set; }

        public string PropertyName { get; set; }

        public double Value { get; set; }
    }
}
