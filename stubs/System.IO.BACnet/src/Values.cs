// Stands for the BACnet library's data of the services: object identifiers, tagged values, property
// references and values, ReadPropertyMultiple's specifications and results, errors, event notifications.
using System.Collections.Generic;
using System.Linq;

namespace System.IO.BACnet
{
    [Serializable]
    public struct BacnetObjectId
    {
        public BacnetObjectTypes type;
        public uint instance;

        public BacnetObjectId(BacnetObjectTypes objectType, uint objectInstance)
        {
            type = objectType;
            instance = objectInstance;
        }

        public BacnetObjectTypes Type => type;

        public uint Instance => instance;

        public override string ToString()
        {
            return $"{type}:{instance}";
        }
    }

    /// <summary>
    /// A value with its application tag; the CLR type follows the tag: null, bool, uint, int, float, double, byte[],
    /// string, BacnetBitString, uint (enumerated), DateTime (date, time), BacnetObjectId.
    /// </summary>
    [Serializable]
    public struct BacnetValue
    {
        public BacnetApplicationTags Tag;
        public object Value;

        public BacnetValue(BacnetApplicationTags tag, object value)
        {
            Tag = tag;
            Value = value;
        }

        /// <summary>A value tagged by its CLR type.</summary>
        public BacnetValue(object value)
        {
            Value = value;
            Tag = value switch
            {
                null => BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL,
                bool => BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN,
                uint => BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT,
                int => BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT,
                float => BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL,
                double => BacnetApplicationTags.BACNET_APPLICATION_TAG_DOUBLE,
                byte[] => BacnetApplicationTags.BACNET_APPLICATION_TAG_OCTET_STRING,
                string => BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING,
                BacnetBitString => BacnetApplicationTags.BACNET_APPLICATION_TAG_BIT_STRING,
                DateTime => BacnetApplicationTags.BACNET_APPLICATION_TAG_DATE,
                BacnetObjectId => BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID,
                BacnetError => BacnetApplicationTags.BACNET_APPLICATION_TAG_ERROR,
                _ => throw new ArgumentException("No BACnet application tag for " + value.GetType()),
            };
        }

        public override string ToString()
        {
            return Value?.ToString() ?? "";
        }
    }

    [Serializable]
    public struct BacnetPropertyReference
    {
        public uint propertyIdentifier;

        /// <summary>uint.MaxValue: no array index (the whole property).</summary>
        public uint propertyArrayIndex;

        public BacnetPropertyReference(uint id, uint arrayIndex)
        {
            propertyIdentifier = id;
            propertyArrayIndex = arrayIndex;
        }

        public override string ToString()
        {
            string name = ((BacnetPropertyIds)propertyIdentifier).ToString();
            return propertyArrayIndex == uint.MaxValue ? name : $"{name}[{propertyArrayIndex}]";
        }
    }

    [Serializable]
    public struct BacnetPropertyValue
    {
        public BacnetPropertyReference property;
        public IList<BacnetValue> value;

        /// <summary>The write priority (1-16); 0: none.</summary>
        public byte priority;

        public override string ToString()
        {
            return $"{property}: {string.Join(", ", value ?? new BacnetValue[0])}";
        }
    }

    [Serializable]
    public struct BacnetReadAccessSpecification
    {
        public BacnetObjectId objectIdentifier;
        public IList<BacnetPropertyReference> propertyReferences;

        public BacnetReadAccessSpecification(BacnetObjectId id, IList<BacnetPropertyReference> references)
        {
            objectIdentifier = id;
            propertyReferences = references;
        }

        public override string ToString()
        {
            return $"{objectIdentifier} ({string.Join(", ", propertyReferences)})";
        }
    }

    [Serializable]
    public struct BacnetReadAccessResult
    {
        public BacnetObjectId objectIdentifier;
        public IList<BacnetPropertyValue> values;

        public BacnetReadAccessResult(BacnetObjectId id, IList<BacnetPropertyValue> propertyValues)
        {
            objectIdentifier = id;
            values = propertyValues;
        }
    }

    [Serializable]
    public struct BacnetError
    {
        public BacnetErrorClasses error_class;
        public BacnetErrorCodes error_code;

        public BacnetError(BacnetErrorClasses errorClass, BacnetErrorCodes errorCode)
        {
            error_class = errorClass;
            error_code = errorCode;
        }

        public override string ToString()
        {
            return $"{error_class}: {error_code}";
        }
    }

    /// <summary>The leading parameters of an EventNotification (its event values are not read).</summary>
    [Serializable]
    public class BacnetEventNotificationData
    {
        public uint processIdentifier;
        public BacnetObjectId initiatingObjectIdentifier;
        public BacnetObjectId eventObjectIdentifier;
        public DateTime timeStamp;
        public uint notificationClass;
        public byte priority;
        public uint eventType;
        public string messageText;
        public BacnetNotifyTypes notifyType;
        public bool ackRequired;
        public BacnetEventStates fromState;
        public BacnetEventStates toState;
    }
}
