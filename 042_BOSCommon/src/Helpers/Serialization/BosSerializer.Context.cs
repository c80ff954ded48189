namespace BOSCommon.Helpers.Serialization
{
    public static partial class BosSerializer
    {
        /// <summary>Reads JSON written for the context; every context uses the same settings.</summary>
        public static T Deserialize<T>(string json, BOSSerializerContextEnum context)
        {
            return Deserialize<T>(json);
        }

        /// <summary>The object as JSON for the context; every context uses the same settings.</summary>
        public static string Serialize(object obj, BOSSerializerContextEnum context)
        {
            return Serialize(obj);
        }
    }
}
