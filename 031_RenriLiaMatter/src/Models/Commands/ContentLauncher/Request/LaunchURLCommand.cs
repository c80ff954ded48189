using RenriLia.Matter.Models.Structs.ContentLauncher;

namespace RenriLia.Matter.Models.Commands.ContentLauncher.Request
{
    public class LaunchURLCommand
    {
        /// <summary>
        /// The content URL is stored without validating its format. The display string may be null.
        /// </summary>
        public LaunchURLCommand(string contentURL, string? displayString, BrandingInformationStruct brandingInformation, PlaybackPreferencesStruct playbackPreferences)
        {
            // This string is not parsed or checked here.
            ContentURL = contentURL;
            // Nullable, so leave it null when nothing should be shown.
            DisplayString = displayString;
            // The branding struct is stored without a null check.
            BrandingInformation = brandingInformation;
            // The playback preferences are stored as given.
            PlaybackPreferences = playbackPreferences;
        }

        /// <summary>
        /// Gets or sets the content URL for the content to be launched.
        /// </summary>
        public string ContentURL { get; set; }

        /// <summary>
        /// Gets or sets a human readable string to display to the user.
        /// </summary>
        public string? DisplayString { get; set; }

        /// <summary>
        /// Gets or sets the branding information.
        /// </summary>
        public BrandingInformationStruct BrandingInformation { get; set; }

        /// <summary>
        /// Gets or sets the playback preferences.
        /// </summary>
        public PlaybackPreferencesStruct PlaybackPreferences { get; set; }
    }
}
