// Stand-in for: a Kodi media center's JSON-RPC methods (the ones 014 RenriLia.XBMC calls).
// What it does: keeps volume/mute, three playlists (0 audio, 1 video, 2 pictures), the active player
// (playlist, position, speed, repeat, shuffle), a music and movie library and media sources, changes them
// from the requests it is sent and raises the notifications Kodi sends for each change. Errors are
// JSON-RPC errors: -32700 parse error, -32601 method not found, -32602 invalid params.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Kodi.StandIn
{
    /// <summary>
    /// The state of the media center and its JSON-RPC methods.
    /// </summary>
    public sealed class KodiMediaCenter
    {
        private static readonly string[] PlaylistTypes = { "audio", "video", "picture" };
        private readonly Action<string, JObject> mNotify;
        private readonly List<JObject>[] mPlaylists = { new List<JObject>(), new List<JObject>(), new List<JObject>() };
        private readonly List<JObject> mSongs = new List<JObject>();
        private readonly List<JObject> mMovies = new List<JObject>();
        private readonly List<JObject> mSources = new List<JObject>();
        private readonly List<string> mCalls = new List<string>();
        private readonly Dictionary<string, int> mIds = new Dictionary<string, int>();
        private readonly object mLock = new object();

        public KodiMediaCenter(Action<string, JObject> notify)
        {
            mNotify = notify;
        }

        public int Volume { get; private set; } = 50;

        public bool Muted { get; private set; }

        /// <summary>The playlist the player plays, -1 when no player is active.</summary>
        public int ActivePlaylist { get; private set; } = -1;

        /// <summary>Index of the playing item in the active playlist.</summary>
        public int Position { get; private set; }

        /// <summary>Playback speed: 1 playing, 0 paused.</summary>
        public int Speed { get; private set; }

        public string Repeat { get; private set; } = "off";

        public bool Shuffled { get; private set; }

        /// <summary>The item being played, or null.</summary>
        public JObject NowPlaying => ActivePlaylist < 0 ? null : mPlaylists[ActivePlaylist][Position];

        /// <summary>Methods called so far, in order ("Input.Up", "Player.Open", ...).</summary>
        public string[] Calls
        {
            get
            {
                lock (mLock)
                {
                    return mCalls.ToArray();
                }
            }
        }

        public List<JObject> Playlist(int id) => mPlaylists[id];

        /// <summary>Adds a song to the music library; its album and artist ids follow their names.</summary>
        public void AddSong(string title, string artist, string album, string file, int duration = 200)
        {
            lock (mLock)
            {
                mSongs.Add(new JObject
                {
                    ["songid"] = mSongs.Count + 1, ["label"] = title, ["title"] = title, ["artist"] = new JArray(artist),
                    ["artistid"] = new JArray(IdOf("artist", artist)), ["album"] = album, ["albumid"] = IdOf("album", album),
                    ["genre"] = new JArray(), ["track"] = mSongs.Count(s => (string)s["album"] == album) + 1,
                    ["file"] = file, ["duration"] = duration, ["thumbnail"] = "", ["fanart"] = "", ["type"] = "song"
                });
            }
        }

        public void AddMovie(string title, string file, int runtime = 5400)
        {
            lock (mLock)
            {
                mMovies.Add(new JObject
                {
                    ["movieid"] = mMovies.Count + 1, ["label"] = title, ["title"] = title, ["file"] = file, ["runtime"] = runtime,
                    ["thumbnail"] = "", ["fanart"] = "", ["playcount"] = 0, ["type"] = "movie"
                });
            }
        }

        /// <summary>Adds a media source ("music", "video" or "pictures").</summary>
        public void AddSource(string media, string label, string path)
        {
            lock (mLock)
            {
                mSources.Add(new JObject { ["media"] = media, ["label"] = label, ["file"] = path });
            }
        }

        /// <summary>Answers one JSON-RPC request text with its reply text.</summary>
        public string Handle(string body)
        {
            JObject request;
            try
            {
                request = JObject.Parse(body);
            }
            catch (JsonException)
            {
                return Error(null, -32700, "Parse error.");
            }

            var id = request["id"];
            var method = (string)request["method"];
            var args = request["params"];
            JToken result;
            var notes = new List<Tuple<string, JObject>>();
            lock (mLock)
            {
                mCalls.Add(method);
                try
                {
                    result = Call(method, args, notes);
                }
                catch (ArgumentException)
                {
                    return Error(id, -32602, "Invalid params.");
                }
            }

            if (result == null)
            {
                return Error(id, -32601, "Method not found.");
            }

            foreach (var note in notes)
            {
                mNotify(note.Item1, note.Item2);
            }

            // A reply is built even for a request that has no id. Under JSON-RPC 2.0, which Kodi
            // follows, such notifications get no answer.
            return new JObject { ["id"] = id, ["jsonrpc"] = "2.0", ["result"] = result }.ToString(Formatting.None);
        }

        private static string Error(JToken id, int code, string message)
        {
            return new JObject
            {
                ["id"] = id, ["jsonrpc"] = "2.0", ["error"] = new JObject { ["code"] = code, ["message"] = message }
            }.ToString(Formatting.None);
        }

        /// <summary>A parameter by name (object params) or by position (array params); null when absent.</summary>
        private static JToken Arg(JToken args, string name, int index)
        {
            if (args is JArray array)
            {
                return index < array.Count ? array[index] : null;
            }

            return args?[name];
        }

        private static JToken Need(JToken args, string name, int index)
        {
            return Arg(args, name, index) ?? throw new ArgumentException(name);
        }

        private JToken Call(string method, JToken args, List<Tuple<string, JObject>> notes)
        {
            switch (method)
            {
                case "JSONRPC.Ping": return "pong";
                case "Application.GetProperties": return new JObject { ["volume"] = Volume, ["muted"] = Muted };
                case "Application.SetVolume":
                    // Only a number is taken here, clamped so that 150 becomes 100 and -5 becomes
                    // 0. Kodi also accepts "increment" and "decrement", which this cast does not
                    // turn into a number.
                    Volume = Math.Max(0, Math.Min(100, (int)Need(args, "volume", 0)));
                    notes.Add(VolumeChanged());
                    return Volume;
                case "Application.SetMute":
                    // Only a boolean is taken here, while Kodi also accepts "toggle".
                    Muted = (bool)Need(args, "mute", 0);
                    notes.Add(VolumeChanged());
                    return Muted;
                // These all answer OK without quitting, sleeping, shutting down, scanning or
                // cleaning anything, unlike Kodi, which carries them out.
                case "Application.Quit":
                case "System.Suspend":
                case "System.Shutdown":
                case "System.Hibernate":
                case "System.Reboot":
                case "AudioLibrary.Scan":
                case "AudioLibrary.Clean":
                case "VideoLibrary.Scan":
                case "VideoLibrary.Clean":
                    return "OK";
                case "System.GetProperties":
                    // These capabilities are fixed here, whereas Kodi reports those of its host.
                    return new JObject { ["canshutdown"] = true, ["cansuspend"] = true, ["canhibernate"] = false, ["canreboot"] = true };
                case "Files.GetSources":
                    return new JObject { ["sources"] = new JArray(mSources.Where(s => (string)s["media"] == (string)Need(args, "media", 0))) };
                case "Files.GetDirectory":
                    // Only library songs and movies are listed, and only those whose folder, up to
                    // and including the last slash, equals the directory exactly; Kodi lists the
                    // files actually in the directory.
                    return new JObject { ["files"] = new JArray(LibraryFiles().Where(f => Folder((string)f["file"]) == (string)Need(args, "directory", 0))) };
                // The recently added and recently played variants return the same filtered list as
                // GetSongs. Sort, limits and properties parameters are ignored throughout, whereas
                // Kodi honours them.
                case "AudioLibrary.GetSongs":
                case "AudioLibrary.GetRecentlyAddedSongs":
                case "AudioLibrary.GetRecentlyPlayedSongs":
                    return new JObject { ["songs"] = new JArray(Filter(mSongs, args?["filter"])) };
                case "AudioLibrary.GetAlbums":
                case "AudioLibrary.GetRecentlyAddedAlbums":
                case "AudioLibrary.GetRecentlyPlayedAlbums":
                    return new JObject { ["albums"] = new JArray(Filter(mSongs, args?["filter"]).GroupBy(s => (int)s["albumid"]).Select(g => Album(g.First()))) };
                case "AudioLibrary.GetArtists":
                    return new JObject { ["artists"] = new JArray(Filter(mSongs, args?["filter"]).GroupBy(s => (int)s["artistid"][0]).Select(g => Artist(g.First()))) };
                case "AudioLibrary.GetGenres":
                    // The genre list is always empty here; Kodi lists the genres of its library.
                    return new JObject { ["genres"] = new JArray() };
                case "VideoLibrary.GetMovies":
                case "VideoLibrary.GetRecentlyAddedMovies":
                    return new JObject { ["movies"] = new JArray(mMovies) };
                case "Playlist.GetPlaylists":
                    return new JArray(Enumerable.Range(0, 3).Select(i => new JObject { ["playlistid"] = i, ["type"] = PlaylistTypes[i] }));
                case "Playlist.GetProperties":
                    return new JObject { ["type"] = PlaylistTypes[PlaylistId(args)], ["size"] = mPlaylists[PlaylistId(args)].Count };
                case "Playlist.GetItems":
                    return new JObject { ["items"] = new JArray(mPlaylists[PlaylistId(args)]) };
                case "Playlist.Add":
                    return PlaylistAdd(PlaylistId(args), (JObject)Need(args, "item", 1), notes);
                case "Playlist.Clear":
                    mPlaylists[PlaylistId(args)].Clear();
                    notes.Add(Note("Playlist.OnClear", new JObject { ["playlistid"] = PlaylistId(args) }));
                    return "OK";
                case "Playlist.Remove":
                    var list = mPlaylists[PlaylistId(args)];
                    var position = (int)Need(args, "position", 1);
                    if (position >= list.Count || (PlaylistId(args) == ActivePlaylist && position == Position))
                        throw new ArgumentException("position");
                    list.RemoveAt(position);
                    notes.Add(Note("Playlist.OnRemove", new JObject { ["playlistid"] = PlaylistId(args), ["position"] = position }));
                    return "OK";
                case "Playlist.Swap":
                    var items = mPlaylists[PlaylistId(args)];
                    int a = (int)Need(args, "position1", 1), b = (int)Need(args, "position2", 2);
                    if (a >= items.Count || b >= items.Count)
                        throw new ArgumentException("position");
                    (items[a], items[b]) = (items[b], items[a]);
                    return "OK";
            }

            // Input methods are acknowledged with no effect on any state here, whereas Kodi
            // navigates its interface.
            if (method != null && method.StartsWith("Input.", StringComparison.Ordinal))
            {
                return "OK";
            }

            return method != null && method.StartsWith("Player.", StringComparison.Ordinal) ? Player(method.Substring(7), args, notes) : null;
        }

        private JToken Player(string method, JToken args, List<Tuple<string, JObject>> notes)
        {
            if (method == "GetActivePlayers")
            {
                return ActivePlaylist < 0 ? new JArray() : new JArray(new JObject { ["playerid"] = ActivePlaylist, ["type"] = PlaylistTypes[ActivePlaylist] });
            }

            if (method == "Open")
            {
                var item = (JObject)Need(args, "item", 0);
                var playlist = item["playlistid"];
                if (playlist == null)
                {
                    // A single file replaces the playlist of its kind.
                    var entry = Entry(item) ?? throw new ArgumentException("item");
                    playlist = (string)entry["type"] == "movie" ? 1 : 0;
                    mPlaylists[(int)playlist].Clear();
                    mPlaylists[(int)playlist].Add(entry);
                }

                var position = (int?)item["position"] ?? 0;
                if ((int)playlist > 2 || position < 0 || position >= mPlaylists[(int)playlist].Count)
                    throw new ArgumentException("position");
                ActivePlaylist = (int)playlist;
                return Play(position, notes);
            }

            // Every other method acts on the active player.
            if (ActivePlaylist < 0 || (int)Need(args, "playerid", 0) != ActivePlaylist)
                throw new ArgumentException("playerid");

            switch (method)
            {
                case "GetItem":
                    return new JObject { ["item"] = NowPlaying };
                case "GetProperties":
                    return Properties();
                case "PlayPause":
                    // PlayPause always toggles here and ignores any play argument. Kodi takes that
                    // argument as true, false or toggle.
                    Speed = Speed == 0 ? 1 : 0;
                    notes.Add(Note(Speed == 1 ? "Player.OnPlay" : "Player.OnPause", PlayerData()));
                    return new JObject { ["speed"] = Speed };
                case "Stop":
                    var stopped = NowPlaying;
                    ActivePlaylist = -1;
                    Speed = 0;
                    notes.Add(Note("Player.OnStop", new JObject { ["item"] = stopped, ["end"] = false }));
                    return "OK";
                case "GoTo":
                    var to = Need(args, "to", 1);
                    var next = to.Type == JTokenType.String ? Position + ((string)to == "next" ? 1 : -1) : (int)to;
                    if (next < 0 || next >= mPlaylists[ActivePlaylist].Count)
                        throw new ArgumentException("to");
                    return Play(next, notes);
                case "SetSpeed":
                    Speed = (int)Need(args, "speed", 1);
                    notes.Add(Note("Player.OnSpeedChanged", PlayerData()));
                    return new JObject { ["speed"] = Speed };
                case "SetShuffle":
                    Shuffled = (bool)Need(args, "shuffle", 1);
                    notes.Add(Note("Player.OnPropertyChanged", new JObject { ["player"] = PlayerData()["player"], ["property"] = new JObject { ["shuffled"] = Shuffled } }));
                    return "OK";
                case "SetRepeat":
                    Repeat = (string)Need(args, "repeat", 1);
                    notes.Add(Note("Player.OnPropertyChanged", new JObject { ["player"] = PlayerData()["player"], ["property"] = new JObject { ["repeat"] = Repeat } }));
                    return "OK";
            }

            return null;
        }

        private JToken Play(int position, List<Tuple<string, JObject>> notes)
        {
            Position = position;
            Speed = 1;
            notes.Add(Note("Player.OnPlay", PlayerData()));
            return "OK";
        }

        private JObject Properties()
        {
            var seconds = (int?)NowPlaying["duration"] ?? (int?)NowPlaying["runtime"] ?? 0;
            // The percentage stays 0 and no elapsed time is given, whereas Kodi reports playback
            // progress.
            return new JObject
            {
                ["percentage"] = 0.0, ["shuffled"] = Shuffled, ["repeat"] = Repeat, ["position"] = Position, ["speed"] = Speed,
                ["totaltime"] = new JObject { ["hours"] = seconds / 3600, ["minutes"] = seconds / 60 % 60, ["seconds"] = seconds % 60, ["milliseconds"] = 0 }
            };
        }

        private JObject PlayerData()
        {
            return new JObject
            {
                ["item"] = new JObject { ["type"] = NowPlaying?["type"], ["id"] = NowPlaying?["id"] },
                ["player"] = new JObject { ["playerid"] = ActivePlaylist, ["speed"] = Speed }
            };
        }

        private Tuple<string, JObject> VolumeChanged()
        {
            return Note("Application.OnVolumeChanged", new JObject { ["volume"] = Volume, ["muted"] = Muted });
        }

        private static Tuple<string, JObject> Note(string method, JObject data) => Tuple.Create(method, data);

        private static int PlaylistId(JToken args)
        {
            var id = (int)Need(args, "playlistid", 0);
            return id >= 0 && id <= 2 ? id : throw new ArgumentException("playlistid");
        }

        private JToken PlaylistAdd(int playlist, JObject item, List<Tuple<string, JObject>> notes)
        {
            IEnumerable<JObject> entries;
            if (item["directory"] != null)
                entries = LibraryFiles().Where(f => Folder((string)f["file"]) == (string)item["directory"]).Select(Entry);
            else if (item["albumid"] != null || item["artistid"] != null || item["songid"] != null)
                entries = Filter(mSongs, item).Select(Entry);
            else
                entries = new[] { Entry(item) ?? throw new ArgumentException("item") };

            foreach (var entry in entries.ToList())
            {
                mPlaylists[playlist].Add(entry);
                notes.Add(Note("Playlist.OnAdd", new JObject
                {
                    ["playlistid"] = playlist, ["position"] = mPlaylists[playlist].Count - 1,
                    ["item"] = new JObject { ["type"] = entry["type"], ["id"] = entry["id"] }
                }));
            }

            return "OK";
        }

        /// <summary>A playlist entry for a file or library item: the library's details, or a plain file.</summary>
        private JObject Entry(JObject item)
        {
            var file = (string)item["file"];
            if (item["songid"] != null)
                file = (string)mSongs.FirstOrDefault(s => (int)s["songid"] == (int)item["songid"])?["file"];
            if (file == null)
                return null;
            var known = LibraryFiles().FirstOrDefault(f => (string)f["file"] == file);
            var entry = known == null
                ? new JObject { ["label"] = file.Substring(file.LastIndexOfAny(new[] { '/', '\\' }) + 1), ["title"] = "", ["type"] = "unknown", ["file"] = file }
                : (JObject)known.DeepClone();
            entry["id"] = entry["songid"] ?? entry["movieid"];
            return entry;
        }

        private IEnumerable<JObject> LibraryFiles() => mSongs.Concat(mMovies);

        private static string Folder(string file) => file.Substring(0, file.LastIndexOfAny(new[] { '/', '\\' }) + 1);

        /// <summary>The id of an album or artist by its name, given in order of first appearance.</summary>
        private int IdOf(string field, string name)
        {
            if (!mIds.TryGetValue(field + "/" + name, out var id))
                mIds[field + "/" + name] = id = mIds.Count(x => x.Key.StartsWith(field + "/", StringComparison.Ordinal)) + 1;
            return id;
        }

        /// <summary>Songs matching a filter: {albumid|artistid|songid} or {field, operator "contains", value}.</summary>
        private static IEnumerable<JObject> Filter(IEnumerable<JObject> songs, JToken filter)
        {
            if (filter == null)
                return songs;
            if (filter["field"] != null)
            {
                var field = (string)filter["field"] == "album" ? "album" : (string)filter["field"] == "artist" ? "artist" : "title";
                return songs.Where(s => (s[field] is JArray a ? (string)a[0] : (string)s[field]).IndexOf((string)filter["value"], StringComparison.OrdinalIgnoreCase) >= 0);
            }

            return songs.Where(s => (filter["albumid"] == null || (int)s["albumid"] == (int)filter["albumid"])
                && (filter["artistid"] == null || (int)s["artistid"][0] == (int)filter["artistid"])
                && (filter["songid"] == null || (int)s["songid"] == (int)filter["songid"]));
        }

        private static JObject Album(JObject song)
        {
            return new JObject
            {
                ["albumid"] = song["albumid"], ["label"] = song["album"], ["title"] = song["album"], ["artist"] = song["artist"],
                ["genre"] = new JArray(), ["thumbnail"] = ""
            };
        }

        private static JObject Artist(JObject song)
        {
            return new JObject { ["artistid"] = song["artistid"][0], ["label"] = song["artist"][0], ["artist"] = song["artist"][0], ["genre"] = new JArray(), ["thumbnail"] = "", ["fanart"] = "" };
        }
    }
}
