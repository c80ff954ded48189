/*
 * Byte values 0 to 17 that describe a media track's characteristics, such as subtitles, captions,
 * commentary or karaoke. The numbers follow the specification, so moving or renumbering a member
 * changes what a stored byte means.
 */
namespace RenriLia.Matter.Models.Enums.MediaPlayback
{
    /// <summary>
    /// Matter CharacteristicEnum (values as the Matter specification numbers them).
    /// </summary>
    public enum CharacteristicEnum : byte
    {
        ForcedSubtitles = 0,
        DescribesVideo = 1,
        EasyToRead = 2,
        FrameBased = 3,
        MainProgram = 4,
        OriginalContent = 5,
        VoiceOverTranslation = 6,
        Caption = 7,
        Subtitle = 8,
        Alternate = 9,
        Supplementary = 10,
        Commentary = 11,
        DubbedTranslation = 12,
        Description = 13,
        Metadata = 14,
        EnhancedAudioIntelligibility = 15,
        Emergency = 16,
        Karaoke = 17,
    }
}
