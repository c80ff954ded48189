/*
 * Property and directive names for channel control, plus the field names for a channel's call sign
 * and number.
 */
namespace ObdaLio.Common.Constants
{
    public class AlexaChannelControllerConstants
    {
        public const string Channel = "channel";
        public const string ChangeChannel = "ChangeChannel";
        public const string SkipChannels = "SkipChannels";

        public const string CallSign = "callSign";
        public const string Number = "number";
    }
}
