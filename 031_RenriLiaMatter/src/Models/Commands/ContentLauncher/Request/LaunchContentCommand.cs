using RenriLia.Matter.Models.Structs.ContentLauncher;

namespace RenriLia.Matter.Models.Commands.ContentLauncher.Request
{
    public class LaunchContentCommand
    {
        /// <summary>
        /// Stores everything as given. Data may be null; the search and playback preference structs
        /// are stored without null checks.
        /// </summary>
        public LaunchContentCommand(ContentSearchStruct search, bool autoPlay, string? data, PlaybackPreferencesStruct playbackPreferences, bool useCurrentContext)
        {
            // The search struct is stored as given.
            Search = search;
            AutoPlay = autoPlay;
            // Null is allowed here, so the implementation specific data may be left out.
            Data = data;
            PlaybackPreferences = playbackPreferences;
            // When false, the navigation context falls back to the default app, as the property
            // documentation describes.
            UseCurrentContext = useCurrentContext;
        }

        /// <summary>
        /// Content to be launched.
        /// </summary>
        public ContentSearchStruct Search { get; set; }

        /// <summary>
        /// Describes if the streaming should be automatically started after the navigation
        /// finishes (if present in the navigation request).
        /// This will set the state to playing or buffering state.
        /// For Apps already playing this will remove paused state.
        /// This acts as a toggle control with action to START request being idempotent.
        /// </summary>
        public bool AutoPlay { get; set; }

        /// <summary>
        /// Implementation specific data.
        /// </summary>
        public string? Data { get; set; }

        /// <summary>
        /// This parameter provides a mechanism by which the launching entity (CHIP device or client) can
        /// express time relevant playback hints to apps, which can be used to influence the state
        /// the target app of the actual launch should resume in.
        /// E.g. this can be used to express: “Start playing on this position, but ignore all other state”.
        /// Another example would be: “Start on main tv app, but continue playing the video that was played on the
        /// CHIP device before, even if it has already finished, and metrics are no longer available over
        /// MediaPlayback”.
        /// If a cluster command sender relies on MediaPlayback to provide such playback state in an event,
        /// it needs to be capable of keeping track of this metrics - even after playback has finished, yet
        /// the app (e.g. a VideoPlayback) is still in the foreground, and playback position metrics might
        /// still be available.
        /// WebOS and Android TV are known to implement MediaPlayback in a way that it also provides
        /// metrics after playback is finished.
        /// </summary>
        public PlaybackPreferencesStruct PlaybackPreferences { get; set; }

        /// <summary>
        /// This parameter sets the navigation context to be based on the current context for this launch request.
        /// If set to true and an app is in the foreground, deep-links can be constructed in the context of the
        /// foreground-app. If false, or if there is no active app,
        /// the navigation context defaults to “tv app” or equivalent.
        /// </summary>
        public bool UseCurrentContext { get; set; }
    }
}
