namespace RenriLia.Http.Common
{
    /// <summary> Defines text encodings. </summary>
    public enum TextEncodingEnum
    {
        /// <summary>
        /// Unicode (UTF-8) encoding.
        /// </summary>
        UTF8,

        /// <summary>
        ///	Unicode (UTF-7) encoding.
        /// </summary>
        UTF7,

        /// <summary>
        /// Unicode (UTF-32) encoding.
        /// </summary>
        UTF32,

        /// <summary>
        ///	US-ASCII (ASCII) encoding.
        /// </summary>
        ASCII,

        /// <summary>
        ///	UTF-16.LE encoding.
        /// </summary>
        Unicode,

        /// <summary>
        ///	UTF-16.BE encoding.
        /// </summary>
        BigEndianUnicode,

        /// <summary>
        /// ISO-8859-1 encoding (also known as Latin1).
        /// </summary>
        Iso88591,
    }
}
