using System;

namespace BOSCommon.Node.Common
{
    /// <summary>
    /// The current value of one node value, as a panel sends it to a client: which node
    /// (ObjectName, its path), which value, the value and its type name.
    /// </summary>
    [Serializable]
    public class PropertyUpdateClass
    {
        public PropertyUpdateClass()
        {
        }

        public PropertyUpdateClass(string objectName, string propertyName, object value, string type)
        {
            ObjectName = objectName;
            PropertyName = propertyName;
            Value = value;
            Type = type;
        }

        public string ObjectName { get; set; }

        public string PropertyName { get; set; }

        public object Value { get; set; }

        public string Type { get; set; }
    }
}
