namespace BOSCloud
{
    /// <summary>Voice-assistant API a user is given access to.</summary>
    public enum ApiType
    {
        Alexa,
        GoogleHome,
    }
}
