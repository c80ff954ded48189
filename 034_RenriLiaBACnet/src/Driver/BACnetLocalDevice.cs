/*
 * Answers BACnet requests for one local Device object. The constructor builds a table that maps
 * each supported property to a function yielding its values. ReadProperty looks values up in that
 * table, applies array indexing, and returns errors as a one-element list holding a BacnetError.
 * ReadPropertyMultiple expands ALL, REQUIRED and OPTIONAL references against the same table and
 * calls ReadProperty for each reference. The Answer methods wrap these reads and send responses,
 * errors or aborts through the shared BacnetClient, and AnswerWhoIs sends I-Am when this instance
 * lies in the requested range.
 */
using System;
using System.Collections.Generic;
using System.IO.BACnet;
using System.Linq;

namespace RenriLia.BACnet.Driver;

public class BACnetLocalDevice
{
    /// <summary>
    /// Public limit only; nothing in this class checks the constructor's instance against it.
    /// </summary>
    public const uint MaxInstance = 4194302u;
    private const uint ProtocolRevision = 16;

    /// <summary>
    /// Used both in the I-Am message and as the segmentation-supported property, so the two always
    /// agree.
    /// </summary>
    private const BacnetSegmentations Segmentation = BacnetSegmentations.SEGMENTATION_RECEIVE;

    /// <summary>
    /// Assumed smallest encoded size of one property result, used to estimate how many references
    /// fit in one unsegmented reply.
    /// </summary>
    private const int MinResultLength = 4;

    private readonly BacnetClient _client;
    private readonly TimeProvider _clock;
    private readonly BacnetObjectId _objectId;
    /// <summary>
    /// Maps each supported property to a function producing its value list; constant properties
    /// return one prebuilt list, while date and time read the clock on every call.
    /// </summary>
    private readonly Dictionary<BacnetPropertyIds, Func<IList<BacnetValue>>> _properties;

    /// <summary>
    /// Only these accept an array index other than the whole-property marker; any other property
    /// read with an index gets PROPERTY_IS_NOT_AN_ARRAY.
    /// </summary>
    private static readonly HashSet<BacnetPropertyIds> _arrayProperties = new()
    {
        BacnetPropertyIds.PROP_OBJECT_LIST,
        BacnetPropertyIds.PROP_PROPERTY_LIST,
    };

    public uint Instance { get; }

    public BACnetLocalDevice(uint instance, string softwareVersion, BacnetClient client, TimeProvider clock)
    {
        Instance = instance;
        _client = client;
        _clock = clock;
        _objectId = new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, instance);

        // Advertised services; the READ_PROPERTY, READ_PROP_MULTIPLE, I_AM and WHO_IS bits match
        // the Answer and Send methods below.
        var services = new BacnetBitString();
        services.SetBit((byte)BacnetServicesSupported.SERVICE_SUPPORTED_WRITE_GROUP, false);
        services.SetBit((byte)BacnetServicesSupported.SERVICE_SUPPORTED_READ_PROPERTY, true);
        services.SetBit((byte)BacnetServicesSupported.SERVICE_SUPPORTED_READ_PROP_MULTIPLE, true);
        services.SetBit((byte)BacnetServicesSupported.SERVICE_SUPPORTED_I_AM, true);
        services.SetBit((byte)BacnetServicesSupported.SERVICE_SUPPORTED_UNCONFIRMED_COV_NOTIFICATION, true);
        services.SetBit((byte)BacnetServicesSupported.SERVICE_SUPPORTED_UNCONFIRMED_EVENT_NOTIFICATION, true);
        services.SetBit((byte)BacnetServicesSupported.SERVICE_SUPPORTED_WHO_IS, true);

        var objectTypes = new BacnetBitString();
        objectTypes.SetBit((byte)BacnetObjectTypes.OBJECT_BINARY_LIGHTING_OUTPUT, false);
        objectTypes.SetBit((byte)BacnetObjectTypes.OBJECT_DEVICE, true);

        // The object list holds only the device's own identifier, so index 0 returns 1 and index 1
        // returns that identifier.
        _properties = new Dictionary<BacnetPropertyIds, Func<IList<BacnetValue>>>
        {
            [BacnetPropertyIds.PROP_OBJECT_IDENTIFIER] = Value(_objectId),
            [BacnetPropertyIds.PROP_OBJECT_NAME] = Value($"RenriLia bOS {instance}"),
            [BacnetPropertyIds.PROP_OBJECT_TYPE] = Enumerated((uint)_objectId.type),
            [BacnetPropertyIds.PROP_OBJECT_LIST] = Value(_objectId),
            [BacnetPropertyIds.PROP_SYSTEM_STATUS] = Enumerated((uint)BacnetDeviceStatus.OPERATIONAL),
            [BacnetPropertyIds.PROP_VENDOR_NAME] = Value("RenriLia"),
            [BacnetPropertyIds.PROP_VENDOR_IDENTIFIER] = Value(1704u),
            [BacnetPropertyIds.PROP_MODEL_NAME] = Value("bOS"),
            [BacnetPropertyIds.PROP_FIRMWARE_REVISION] = Value(softwareVersion),
            [BacnetPropertyIds.PROP_APPLICATION_SOFTWARE_VERSION] = Value(softwareVersion),
            [BacnetPropertyIds.PROP_PROTOCOL_VERSION] = Value(1u),
            [BacnetPropertyIds.PROP_PROTOCOL_REVISION] = Value(ProtocolRevision),
            [BacnetPropertyIds.PROP_PROTOCOL_SERVICES_SUPPORTED] = Value(services),
            [BacnetPropertyIds.PROP_PROTOCOL_OBJECT_TYPES_SUPPORTED] = Value(objectTypes),
            [BacnetPropertyIds.PROP_MAX_APDU_LENGTH_ACCEPTED] = Value((uint)client.GetMaxApdu()),
            [BacnetPropertyIds.PROP_SEGMENTATION_SUPPORTED] = Enumerated((uint)Segmentation),
            [BacnetPropertyIds.PROP_MAX_SEGMENTS_ACCEPTED] = Value((uint)System.Math.Min((uint)BacnetClient.GetSegmentsCount(client.MaxSegments), 65)),
            [BacnetPropertyIds.PROP_APDU_SEGMENT_TIMEOUT] = Value((uint)client.Timeout),
            [BacnetPropertyIds.PROP_APDU_TIMEOUT] = Value((uint)client.Timeout),
            [BacnetPropertyIds.PROP_NUMBER_OF_APDU_RETRIES] = Value((uint)client.Retries),
            [BacnetPropertyIds.PROP_DEVICE_ADDRESS_BINDING] = () => [],
            [BacnetPropertyIds.PROP_DATABASE_REVISION] = Value(0u),
            [BacnetPropertyIds.PROP_LOCAL_DATE] = () => Now(BacnetApplicationTags.BACNET_APPLICATION_TAG_DATE),
            [BacnetPropertyIds.PROP_LOCAL_TIME] = () => Now(BacnetApplicationTags.BACNET_APPLICATION_TAG_TIME),
        };

        // MS/TP-only properties are added before the property list is built, so they appear in it
        // only on that transport.
        if (client.Transport is BacnetMstpProtocolTransport mstp)
        {
            _properties[BacnetPropertyIds.PROP_MAX_MASTER] = Value((uint)mstp.MaxMaster);
            _properties[BacnetPropertyIds.PROP_MAX_INFO_FRAMES] = Value((uint)mstp.MaxInfoFrames);
        }

        // Computed once. Identifier, name and type are left out, and PROPERTY_LIST itself is
        // absent because it is added afterwards; each entry is an enumerated property id.
        IList<BacnetValue> propertyList =
        [
            .. _properties.Keys.Except([
                BacnetPropertyIds.PROP_OBJECT_IDENTIFIER,
                BacnetPropertyIds.PROP_OBJECT_NAME,
                BacnetPropertyIds.PROP_OBJECT_TYPE,
            ]).Select((BacnetPropertyIds id) => new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, (uint)id)),
        ];

        _properties[BacnetPropertyIds.PROP_PROPERTY_LIST] = () => propertyList;
    }

    /// <summary>
    /// Returns the property's values, or a one-element list holding a BacnetError; callers tell the
    /// two apart by checking the first value's type.
    /// </summary>
    public IList<BacnetValue> ReadProperty(BacnetObjectId objectId, BacnetPropertyReference property)
    {
        if (!IsThisDevice(objectId))
        {
            return Error(BacnetErrorClasses.ERROR_CLASS_OBJECT, BacnetErrorCodes.ERROR_CODE_UNKNOWN_OBJECT);
        }

        var propertyId = (BacnetPropertyIds)property.propertyIdentifier;
        if (!_properties.TryGetValue(propertyId, out var valueFunction))
        {
            return Error(BacnetErrorClasses.ERROR_CLASS_PROPERTY, BacnetErrorCodes.ERROR_CODE_UNKNOWN_PROPERTY);
        }

        // The value function runs before the index checks, so date and time are sampled even when
        // an index error follows.
        var allValues = valueFunction();
        var index = property.propertyArrayIndex;
        // uint.MaxValue means no index was given, so the whole list is returned for any property.
        if (index == uint.MaxValue)
        {
            return allValues;
        }

        if (!_arrayProperties.Contains(propertyId))
        {
            return Error(BacnetErrorClasses.ERROR_CLASS_PROPERTY, BacnetErrorCodes.ERROR_CODE_PROPERTY_IS_NOT_AN_ARRAY);
        }

        // Indexes are 1-based and 0 means the length. For a three-entry list, index 0 gives 3,
        // index 3 gives the last entry and index 4 gives INVALID_ARRAY_INDEX.
        if (index == 0)
        {
            return [new BacnetValue((uint)allValues.Count)];
        }
        else if (index <= allValues.Count)
        {
            return [allValues[(int)index - 1]];
        }
        else
        {
            return Error(BacnetErrorClasses.ERROR_CLASS_PROPERTY, BacnetErrorCodes.ERROR_CODE_INVALID_ARRAY_INDEX);
        }
    }

    /// <summary>
    /// Errors stay inside each property's value rather than failing the whole call, so an unknown
    /// object still gets a result with one error per reference.
    /// </summary>
    public IList<BacnetReadAccessResult> ReadPropertyMultiple(IList<BacnetReadAccessSpecification> specifications)
    {
        List<BacnetReadAccessResult> results = [.. specifications.Select((BacnetReadAccessSpecification specification) =>
        {
            // A wildcard device id is reported back as this device's real id, while the unchanged
            // id still goes to ReadProperty, which accepts the wildcard.
            var objectId = ResultId(specification.objectIdentifier);
            List<BacnetPropertyValue> values = [.. ExpandReferences(specification).Select((BacnetPropertyReference property) => new BacnetPropertyValue
            {
                property = property,
                value = ReadProperty(specification.objectIdentifier, property),
            })];
            return new BacnetReadAccessResult(objectId, values);
        })];
        return results;
    }

    public void AnswerWhoIs(BacnetAddress requester, int lowLimit, int highLimit)
    {
        if (IsAddressedBy(lowLimit, highLimit))
        {
            SendIAm(requester);
        }
    }

    /// <summary>
    /// A null receiver is passed to the client unchanged.
    /// </summary>
    public void SendIAm(BacnetAddress? receiver = null)
    {
        _client.Iam(Instance, Segmentation, receiver);
    }

    public void AnswerReadProperty(BacnetAddress requester, byte invokeId, BacnetObjectId objectId, BacnetPropertyReference property, BacnetMaxAdpu maxApdu)
    {
        var values = ReadProperty(objectId, property);

        // Relies on ReadProperty's error convention, so an error goes out as an error response
        // instead of as a value.
        if (values.FirstOrDefault().Value is BacnetError error)
        {
            _client.ErrorResponse(requester, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY, invokeId, error.error_class, error.error_code);
            return;
        }

        _client.ReadPropertyResponse(requester, invokeId, null, maxApdu, ResultId(objectId), property, values);
    }

    public void AnswerReadPropertyMultiple(BacnetAddress requester, byte invokeId, IList<BacnetReadAccessSpecification> specifications, BacnetMaxAdpu maxApdu)
    {
        // Rough capacity check. If the client reports 480 bytes for this maxApdu, at most 120
        // expanded references fit, and a 121st causes an abort, since this device advertises only
        // receive segmentation.
        var estimatedMaxResultLength = _client.GetMaxApdu(maxApdu) / MinResultLength;
        // Skip(n).Any() is true only when there are more than n references, and it stops
        // enumerating early instead of counting them all.
        if (specifications.SelectMany(ExpandReferences).Skip(estimatedMaxResultLength).Any())
        {
            _client.AbortResponse(requester, invokeId, BacnetAbortReason.SEGMENTATION_NOT_SUPPORTED);
            return;
        }

        _client.ReadPropertyMultipleResponse(requester, invokeId, null, maxApdu, ReadPropertyMultiple(specifications));
    }

    private bool IsAddressedBy(int lowLimit, int highLimit)
    {
        // -1 for both limits means no range was given; otherwise the range is inclusive, so 100 to
        // 200 matches 150 and 200 but not 201. int and uint compare as long, so a negative low
        // limit does not wrap.
        return (lowLimit == -1 && highLimit == -1)
            || (lowLimit <= Instance && Instance <= highLimit);
    }

    private bool IsThisDevice(BacnetObjectId objectId)
    {
        // Besides this device's own instance, the BACnet wildcard device instance is also taken to
        // name this device.
        return objectId.type == BacnetObjectTypes.OBJECT_DEVICE
            && (objectId.instance == Instance || objectId.instance == 4194303u);
    }

    /// <summary>
    /// Other objects are echoed unchanged, so their error results still name what was asked for.
    /// </summary>
    private BacnetObjectId ResultId(BacnetObjectId objectId)
    {
        if (!IsThisDevice(objectId))
        {
            return objectId;
        }
        return _objectId;
    }

    private IEnumerable<BacnetPropertyReference> ExpandReferences(BacnetReadAccessSpecification specification)
    {
        foreach (var property in specification.propertyReferences)
        {
            var propertyId = (BacnetPropertyIds)property.propertyIdentifier;
            // References to other objects and ordinary property ids pass through unchanged, so
            // ReadProperty can report their errors.
            if (!IsThisDevice(specification.objectIdentifier)
                || propertyId is not (BacnetPropertyIds.PROP_ALL or BacnetPropertyIds.PROP_OPTIONAL or BacnetPropertyIds.PROP_REQUIRED))
            {
                yield return property;
                continue;
            }

            // Expansion never yields PROPERTY_LIST, though it can still be read by name; each
            // expanded reference asks for the whole value through uint.MaxValue.
            foreach (var expanded in _properties.Keys.Where((BacnetPropertyIds id) => id != BacnetPropertyIds.PROP_PROPERTY_LIST && IsSelectedBy(propertyId, id)))
            {
                yield return new BacnetPropertyReference((uint)expanded, uint.MaxValue);
            }
        }
    }

    /// <summary>
    /// Properties counted as optional; every other key in the table is treated as required.
    /// </summary>
    private static readonly HashSet<BacnetPropertyIds> _optionalProperties =
    [
        BacnetPropertyIds.PROP_MAX_SEGMENTS_ACCEPTED,
        BacnetPropertyIds.PROP_APDU_SEGMENT_TIMEOUT,
        BacnetPropertyIds.PROP_LOCAL_DATE,
        BacnetPropertyIds.PROP_LOCAL_TIME,
        BacnetPropertyIds.PROP_MAX_MASTER,
        BacnetPropertyIds.PROP_MAX_INFO_FRAMES,
    ];

    /// <summary>
    /// ALL selects every property; otherwise membership in the optional set must match whether
    /// OPTIONAL was asked. REQUIRED with LOCAL_DATE gives true == false, so LOCAL_DATE is skipped.
    /// </summary>
    private static bool IsSelectedBy(BacnetPropertyIds selection, BacnetPropertyIds propertyId)
    {
        return selection == BacnetPropertyIds.PROP_ALL
            || _optionalProperties.Contains(propertyId) == (selection == BacnetPropertyIds.PROP_OPTIONAL);
    }

    /// <summary>
    /// Builds the list once and returns the same instance on every call.
    /// </summary>
    private static Func<IList<BacnetValue>> Value(object value)
    {
        List<BacnetValue> values = [new BacnetValue(value)];
        return () => values;
    }

    private static Func<IList<BacnetValue>> Enumerated(uint value)
    {
        List<BacnetValue> values = [new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, value)];
        return () => values;
    }

    /// <summary>
    /// Reads the injected clock's local time on each call; the tag decides whether a date or a time
    /// is encoded from that same DateTime.
    /// </summary>
    private IList<BacnetValue> Now(BacnetApplicationTags tag)
    {
        return [new BacnetValue(tag, _clock.GetLocalNow().DateTime)];
    }

    private static IList<BacnetValue> Error(BacnetErrorClasses errorClass, BacnetErrorCodes errorCode)
    {
        return [new BacnetValue(new BacnetError(errorClass, errorCode))];
    }
}
