// Stands for the BACnet library's enumerations (ASHRAE 135 numbering): only the members its callers name,
// and the small ones whole.
namespace System.IO.BACnet
{
    public enum BacnetApplicationTags
    {
        BACNET_APPLICATION_TAG_NULL = 0,
        BACNET_APPLICATION_TAG_BOOLEAN = 1,
        BACNET_APPLICATION_TAG_UNSIGNED_INT = 2,
        BACNET_APPLICATION_TAG_SIGNED_INT = 3,
        BACNET_APPLICATION_TAG_REAL = 4,
        BACNET_APPLICATION_TAG_DOUBLE = 5,
        BACNET_APPLICATION_TAG_OCTET_STRING = 6,
        BACNET_APPLICATION_TAG_CHARACTER_STRING = 7,
        BACNET_APPLICATION_TAG_BIT_STRING = 8,
        BACNET_APPLICATION_TAG_ENUMERATED = 9,
        BACNET_APPLICATION_TAG_DATE = 10,
        BACNET_APPLICATION_TAG_TIME = 11,
        BACNET_APPLICATION_TAG_OBJECT_ID = 12,

        /// <summary>Not on the wire: a context-tagged (constructed) value kept as its encoded bytes.</summary>
        BACNET_APPLICATION_TAG_CONTEXT_SPECIFIC_ENCODED = 101,

        /// <summary>Not on the wire: an error result of a property (ReadPropertyMultiple), its value a BacnetError.</summary>
        BACNET_APPLICATION_TAG_ERROR = 105,
    }

    public enum BacnetObjectTypes : uint
    {
        OBJECT_ANALOG_INPUT = 0,
        OBJECT_ANALOG_OUTPUT = 1,
        OBJECT_ANALOG_VALUE = 2,
        OBJECT_BINARY_INPUT = 3,
        OBJECT_BINARY_OUTPUT = 4,
        OBJECT_BINARY_VALUE = 5,
        OBJECT_CALENDAR = 6,
        OBJECT_DEVICE = 8,
        OBJECT_MULTI_STATE_INPUT = 13,
        OBJECT_MULTI_STATE_OUTPUT = 14,
        OBJECT_NOTIFICATION_CLASS = 15,
        OBJECT_SCHEDULE = 17,
        OBJECT_MULTI_STATE_VALUE = 19,
        OBJECT_STRUCTURED_VIEW = 29,
        OBJECT_BITSTRING_VALUE = 39,
        OBJECT_CHARACTERSTRING_VALUE = 40,
        OBJECT_BINARY_LIGHTING_OUTPUT = 55,
    }

    public enum BacnetPropertyIds : uint
    {
        PROP_ALL = 8,
        PROP_APDU_SEGMENT_TIMEOUT = 10,
        PROP_APDU_TIMEOUT = 11,
        PROP_APPLICATION_SOFTWARE_VERSION = 12,
        PROP_NOTIFICATION_CLASS = 17,
        PROP_DESCRIPTION = 28,
        PROP_DEVICE_ADDRESS_BINDING = 30,
        PROP_EFFECTIVE_PERIOD = 32,
        PROP_EVENT_STATE = 36,
        PROP_FIRMWARE_REVISION = 44,
        PROP_LIST_OF_OBJECT_PROPERTY_REFERENCES = 54,
        PROP_LOCAL_DATE = 56,
        PROP_LOCAL_TIME = 57,
        PROP_MAX_APDU_LENGTH_ACCEPTED = 62,
        PROP_MAX_INFO_FRAMES = 63,
        PROP_MAX_MASTER = 64,
        PROP_MODEL_NAME = 70,
        PROP_NUMBER_OF_APDU_RETRIES = 73,
        PROP_NUMBER_OF_STATES = 74,
        PROP_OBJECT_IDENTIFIER = 75,
        PROP_OBJECT_LIST = 76,
        PROP_OBJECT_NAME = 77,
        PROP_OBJECT_TYPE = 79,
        PROP_OPTIONAL = 80,
        PROP_OUT_OF_SERVICE = 81,
        PROP_PRESENT_VALUE = 85,
        PROP_PRIORITY_ARRAY = 87,
        PROP_PROTOCOL_OBJECT_TYPES_SUPPORTED = 96,
        PROP_PROTOCOL_SERVICES_SUPPORTED = 97,
        PROP_PROTOCOL_VERSION = 98,
        PROP_RECIPIENT_LIST = 102,
        PROP_RELINQUISH_DEFAULT = 104,
        PROP_REQUIRED = 105,
        PROP_SEGMENTATION_SUPPORTED = 107,
        PROP_STATUS_FLAGS = 111,
        PROP_SYSTEM_STATUS = 112,
        PROP_UNITS = 117,
        PROP_VENDOR_IDENTIFIER = 120,
        PROP_VENDOR_NAME = 121,
        PROP_PROTOCOL_REVISION = 139,
        PROP_DATABASE_REVISION = 155,
        PROP_MAX_SEGMENTS_ACCEPTED = 167,
        PROP_SCHEDULE_DEFAULT = 174,
        PROP_SUBORDINATE_LIST = 211,
        PROP_PROPERTY_LIST = 371,
    }

    /// <summary>Bit numbers of Protocol_Services_Supported.</summary>
    public enum BacnetServicesSupported
    {
        SERVICE_SUPPORTED_SUBSCRIBE_COV = 5,
        SERVICE_SUPPORTED_READ_PROPERTY = 12,
        SERVICE_SUPPORTED_READ_PROP_MULTIPLE = 14,
        SERVICE_SUPPORTED_WRITE_PROPERTY = 15,
        SERVICE_SUPPORTED_I_AM = 26,
        SERVICE_SUPPORTED_UNCONFIRMED_COV_NOTIFICATION = 28,
        SERVICE_SUPPORTED_UNCONFIRMED_EVENT_NOTIFICATION = 29,
        SERVICE_SUPPORTED_WHO_IS = 34,
        SERVICE_SUPPORTED_WRITE_GROUP = 40,
    }

    public enum BacnetConfirmedServices : byte
    {
        SERVICE_CONFIRMED_COV_NOTIFICATION = 1,
        SERVICE_CONFIRMED_EVENT_NOTIFICATION = 2,
        SERVICE_CONFIRMED_SUBSCRIBE_COV = 5,
        SERVICE_CONFIRMED_READ_PROPERTY = 12,
        SERVICE_CONFIRMED_READ_PROP_MULTIPLE = 14,
        SERVICE_CONFIRMED_WRITE_PROPERTY = 15,
    }

    public enum BacnetUnconfirmedServices : byte
    {
        SERVICE_UNCONFIRMED_I_AM = 0,
        SERVICE_UNCONFIRMED_COV_NOTIFICATION = 2,
        SERVICE_UNCONFIRMED_EVENT_NOTIFICATION = 3,
        SERVICE_UNCONFIRMED_WHO_IS = 8,
    }

    /// <summary>The APDU kinds, as the high nibble of an APDU's first byte (with its flag bits).</summary>
    public enum BacnetPduTypes : byte
    {
        PDU_TYPE_CONFIRMED_SERVICE_REQUEST = 0x00,
        SEGMENTED_RESPONSE_ACCEPTED = 0x02,
        MORE_FOLLOWS = 0x04,
        SEGMENTED_MESSAGE = 0x08,
        PDU_TYPE_UNCONFIRMED_SERVICE_REQUEST = 0x10,
        PDU_TYPE_SIMPLE_ACK = 0x20,
        PDU_TYPE_COMPLEX_ACK = 0x30,
        PDU_TYPE_SEGMENT_ACK = 0x40,
        PDU_TYPE_ERROR = 0x50,
        PDU_TYPE_REJECT = 0x60,
        PDU_TYPE_ABORT = 0x70,
    }

    public enum BacnetSegmentations
    {
        SEGMENTATION_BOTH = 0,
        SEGMENTATION_TRANSMIT = 1,
        SEGMENTATION_RECEIVE = 2,
        SEGMENTATION_NONE = 3,
    }

    /// <summary>The max-segments-accepted field of a confirmed request (bits 6-4 of its second byte).</summary>
    public enum BacnetMaxSegments : byte
    {
        MAX_SEG0 = 0,
        MAX_SEG2 = 0x10,
        MAX_SEG4 = 0x20,
        MAX_SEG8 = 0x30,
        MAX_SEG16 = 0x40,
        MAX_SEG32 = 0x50,
        MAX_SEG64 = 0x60,
        MAX_SEG65 = 0x70,
    }

    /// <summary>The max-APDU-length-accepted field of a confirmed request (bits 3-0 of its second byte).</summary>
    public enum BacnetMaxAdpu : byte
    {
        MAX_APDU50 = 0,
        MAX_APDU128 = 1,
        MAX_APDU206 = 2,
        MAX_APDU480 = 3,
        MAX_APDU1024 = 4,
        MAX_APDU1476 = 5,
    }

    public enum BacnetErrorClasses
    {
        ERROR_CLASS_DEVICE = 0,
        ERROR_CLASS_OBJECT = 1,
        ERROR_CLASS_PROPERTY = 2,
        ERROR_CLASS_RESOURCES = 3,
        ERROR_CLASS_SECURITY = 4,
        ERROR_CLASS_SERVICES = 5,
    }

    public enum BacnetErrorCodes
    {
        ERROR_CODE_OTHER = 0,
        ERROR_CODE_INVALID_DATA_TYPE = 9,
        ERROR_CODE_UNKNOWN_OBJECT = 31,
        ERROR_CODE_UNKNOWN_PROPERTY = 32,
        ERROR_CODE_VALUE_OUT_OF_RANGE = 37,
        ERROR_CODE_WRITE_ACCESS_DENIED = 40,
        ERROR_CODE_INVALID_ARRAY_INDEX = 42,
        ERROR_CODE_PROPERTY_IS_NOT_AN_ARRAY = 50,
        ERROR_CODE_ABORT_OTHER = 56,
        ERROR_CODE_REJECT_UNRECOGNIZED_SERVICE = 67,
    }

    public enum BacnetAbortReason : byte
    {
        OTHER = 0,
        BUFFER_OVERFLOW = 1,
        INVALID_APDU_IN_THIS_STATE = 2,
        PREEMPTED_BY_HIGHER_PRIORITY_TASK = 3,
        SEGMENTATION_NOT_SUPPORTED = 4,
    }

    public enum BacnetRejectReason : byte
    {
        OTHER = 0,
        BUFFER_OVERFLOW = 1,
        INCONSISTENT_PARAMETERS = 2,
        INVALID_PARAMETER_DATA_TYPE = 3,
        INVALID_TAG = 4,
        MISSING_REQUIRED_PARAMETER = 5,
        PARAMETER_OUT_OF_RANGE = 6,
        TOO_MANY_ARGUMENTS = 7,
        UNDEFINED_ENUMERATION = 8,
        UNRECOGNIZED_SERVICE = 9,
    }

    public enum BacnetDeviceStatus
    {
        OPERATIONAL = 0,
        OPERATIONAL_READONLY = 1,
        DOWNLOAD_REQUIRED = 2,
        DOWNLOAD_IN_PROGRESS = 3,
        NON_OPERATIONAL = 4,
        BACKUP_IN_PROGRESS = 5,
    }

    public enum BacnetEventStates
    {
        EVENT_STATE_NORMAL = 0,
        EVENT_STATE_FAULT = 1,
        EVENT_STATE_OFFNORMAL = 2,
        EVENT_STATE_HIGH_LIMIT = 3,
        EVENT_STATE_LOW_LIMIT = 4,
        EVENT_STATE_LIFE_SAFETY_ALARM = 5,
    }

    public enum BacnetNotifyTypes
    {
        NOTIFY_ALARM = 0,
        NOTIFY_EVENT = 1,
        NOTIFY_ACK_NOTIFICATION = 2,
    }

    public enum BacnetUnitsId
    {
        UNITS_NO_UNITS = 95,
    }
}
