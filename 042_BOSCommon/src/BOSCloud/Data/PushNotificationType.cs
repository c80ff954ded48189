namespace BOSCloud.Data
{
    /// <summary>Kind of a push notification; decides forwarding and how the phone presents it.</summary>
    public enum PushNotificationType
    {
        Normal,
        Event,
        Alert,
        Critical,
    }
}
