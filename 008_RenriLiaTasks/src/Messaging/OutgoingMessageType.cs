/*
 * Lists the kinds of outgoing message and converts them through OutgoingMessageTypeConverter. The
 * two critical kinds carry Description attributes with spaced text.
 */
using System.ComponentModel;

namespace RenriLia.Tasks.Messaging;

[TypeConverter(typeof(OutgoingMessageTypeConverter))]
public enum OutgoingMessageType
{
    Alert,
    Event,
    Email,
    SMS,
    Push,
    [Description("Critical Push")]
    CriticalPush,
    [Description("Critical Alert")]
    CriticalAlert,
}
