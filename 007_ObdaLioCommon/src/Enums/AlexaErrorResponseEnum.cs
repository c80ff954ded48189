namespace ObdaLio.Common.Enums
{
    /// <summary>Error types of an Alexa ErrorResponse the interfaces answer with.</summary>
    public enum AlexaErrorResponseEnum
    {
        INTERNAL_ERROR,
        INVALID_DIRECTIVE,
        INVALID_VALUE,
        NO_SUCH_ENDPOINT
    }
}
