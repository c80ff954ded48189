using System.Linq;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace BOSCommon.Helpers
{
    /// <summary>
    /// Helpers over binary-serialized objects.
    /// </summary>
    public static class ByteArrayUtil
    {
        /// <summary>True when both arrays hold the same bytes (or both are null).</summary>
        public static bool Compare(byte[] a, byte[] b)
        {
            return a == b || (a != null && b != null && a.SequenceEqual(b));
        }

        /// <summary>
        /// Deep copy through binary serialization; the object graph must be [Serializable].
        /// </summary>
        public static object GetObjectClone(this object obj)
        {
            if (obj == null)
                return null;

            using MemoryStream stream = new MemoryStream();
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(stream, obj);
            stream.Position = 0;
            return formatter.Deserialize(stream);
        }

        /// <summary>
        /// Deep copy in which every object keeps its runtime type (an int in a List&lt;object&gt;
        /// stays an int); the object graph must be [Serializable].
        /// </summary>
        public static object GetTypePreservingClone(object obj)
        {
            return GetObjectClone(obj);
        }
    }
}
