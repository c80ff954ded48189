namespace BOSCloud.Data
{
    /// <summary>Converts push notification kinds to and from the text the cloud relay takes.</summary>
    public static class PushNotificationTypes
    {
        /// <summary>The relay's name of the kind: "normal", "event", "alert" or "critical".</summary>
        public static string ToWireValue(PushNotificationType type)
        {
            return type.ToString().ToLowerInvariant();
        }

        /// <summary>The kind named by a relay value; Normal for null or unknown text.</summary>
        public static PushNotificationType FromWireValue(string value)
        {
            return System.Enum.TryParse(value, true, out PushNotificationType type) ? type : PushNotificationType.Normal;
        }
    }
}
