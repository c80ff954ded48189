// Stands in for the Knx.Falcon enums 021 names.
namespace Knx.Falcon
{
    /// <summary>The medium of a bus interface.</summary>
    public enum KnxMediumType
    {
        None,
        TwistedPair,
        PowerLine,
        Rf,
        KnxRf = Rf,
        Ip,
    }

    /// <summary>State of a <see cref="Sdk.KnxBus"/> connection.</summary>
    public enum BusConnectionState
    {
        Closed,
        Opened,
        Broken,
    }

    /// <summary>Telegram priority (control field 1, bits 2-3).</summary>
    public enum MessagePriority
    {
        System = 0,
        Alarm = 2,
        High = 1,
        Low = 3,
    }

    /// <summary>The group service of a received telegram.</summary>
    public enum GroupEventType
    {
        ValueRead,
        ValueResponse,
        ValueWrite,
    }
}
