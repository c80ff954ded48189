/*
 * Builds AudioLibrary JSON-RPC requests and turns the replies into lists of album, artist, song
 * and genre detail objects. Each method assembles a param JObject with a fixed "properties" list,
 * often an ascending sort by label, and sometimes a filter. It then blocks on
 * CallAndReturnObjectAsync through .Result and maps each element of the reply's named array
 * through the matching FromJson. In the Get methods, a negative id means no filter on that field.
 * The Search methods send a field/operator/value filter using "contains". A reply that is not an
 * object, or that lacks the array key, yields an empty list instead of null.
 */
using System.Collections.Generic;
using RenriLia.XBMC.Driver;
using RenriLia.XBMC.Common.Media;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace RenriLia.XBMC.XBMC
{
    public class XbmcAudioLibrary : XbmcMediaLibrary
    {
        internal XbmcAudioLibrary(XbmcDriver client) : base("AudioLibrary", client) { }

        #region Methods

        /// <summary>
        /// A negative artistId or genreId leaves that field out of the filter. For example,
        /// artistId 3 and genreId -1 give the filter {"artistid":3}, and -1 for both lists every
        /// album.
        /// </summary>
        public List<AudioDetailsAlbum> GetAlbums(int artistId, int genreId)
        {
            var param = new JObject
            {
                new JProperty("properties", new string[4] {
                "thumbnail",
                "genre",
                "title",
                "artist"
            }),
                new JProperty("sort", new JObject
                {
                    new JProperty("order", "ascending"),
                    new JProperty("method", "label")
                })
            };
            var val = new JObject();
            if (artistId >= 0)
            {
                val.Add(new JProperty("artistid", artistId));
            }
            if (genreId >= 0)
            {
                val.Add(new JProperty("genreid", genreId));
            }
            // The filter is attached only when at least one id was given, so an empty filter
            // object is never sent.
            if (val.Count > 0)
            {
                param.Add(new JProperty("filter", val));
            }
            List<AudioDetailsAlbum> albumList = new List<AudioDetailsAlbum>();
            // .Result blocks the calling thread until the reply arrives. The "as JObject" cast
            // gives null for a non-object reply, which the ?[] check below then treats as no
            // albums.
            var result = client.CallAndReturnObjectAsync("AudioLibrary.GetAlbums", param, false).Result as JObject;
            if (result?["albums"] != null)
            {
                // Each array element is cast to JObject and converted by
                // AudioDetailsAlbum.FromJson, keeping the server's label order.
                albumList.AddRange((result["albums"] as JArray).Cast<JObject>().Select(item => AudioDetailsAlbum.FromJson(item)));
            }
            return albumList;
        }

        /// <summary>
        /// Returns albums whose "album" field contains searchString, typed as
        /// List&lt;AudioDetailsBase&gt; so they can sit alongside results of the other Search
        /// methods.
        /// </summary>
        public List<AudioDetailsBase> SearchAlbums(string searchString)
        {
            var param = new JObject
            {
                new JProperty("properties", new string[4] {
                "thumbnail",
                "genre",
                "title",
                "artist"
            }),
                new JProperty("sort", new JObject
                {
                    new JProperty("order", "ascending"),
                    new JProperty("method", "label")
                }),
                new JProperty("filter", new JObject
                {
                    new JProperty("field", "album"),
                    new JProperty("operator", "contains"),
                    new JProperty("value", searchString)
                })
            };
            var albumList = new List<AudioDetailsBase>();
            var result = client.CallAndReturnObjectAsync("AudioLibrary.GetAlbums", param, false).Result as JObject;
            if (result?["albums"] != null)
            {
                albumList.AddRange((result["albums"] as JArray).Cast<JObject>().Select(item => AudioDetailsAlbum.FromJson(item)));
            }
            return albumList;
        }

        /// <summary>
        /// Only a genre filter is supported here. A negative genreid requests every artist, and 5
        /// sends {"genreid":5}.
        /// </summary>
        public List<AudioDetailsArtist> GetArtists(int genreid)
        {
            var param = new JObject
            {
                new JProperty("properties", new string[3] {
                "thumbnail",
                "fanart",
                "genre"
            }),
                new JProperty("sort", new JObject
                {
                    new JProperty("order", "ascending"),
                    new JProperty("method", "label")
                })
            };

            var val = new JObject();
            if (genreid >= 0)
            {
                val.Add(new JProperty("genreid", genreid));
            }
            // Same rule as in GetAlbums: the filter key is added only when it holds something.
            if (val.Count > 0)
            {
                param.Add(new JProperty("filter", val));
            }
            var artistList = new List<AudioDetailsArtist>();
            var result = client.CallAndReturnObjectAsync("AudioLibrary.GetArtists", param, false).Result as JObject;
            if (result?["artists"] != null)
            {
                var artistResult = result["artists"] as JArray;
                artistList.AddRange(artistResult.Cast<JObject>().Select(item => AudioDetailsArtist.FromJson(item)));
            }
            return artistList;
        }

        /// <summary>
        /// Matches artists whose "artist" field contains searchString, with the same property set
        /// and label sort as GetArtists.
        /// </summary>
        public List<AudioDetailsBase> SearchArtists(string searchString)
        {
            var param = new JObject
            {
                new JProperty("properties", new string[3] {
                "thumbnail",
                "fanart",
                "genre"
            }),
                new JProperty("sort", new JObject
                {
                    new JProperty("order", "ascending"),
                    new JProperty("method", "label")
                }),
                new JProperty("filter", new JObject
                {
                    new JProperty("field", "artist"),
                    new JProperty("operator", "contains"),
                    new JProperty("value", searchString)
                })
            };
            var artistList = new List<AudioDetailsBase>();
            var result = client.CallAndReturnObjectAsync("AudioLibrary.GetArtists", param, false).Result as JObject;
            if (result?["artists"] != null)
            {
                artistList.AddRange((result["artists"] as JArray).Cast<JObject>().Select(item => AudioDetailsArtist.FromJson(item)));
            }
            return artistList;
        }

        /// <summary>
        /// Up to three ids can be combined into one filter, and each negative id is skipped.
        /// </summary>
        public List<AudioDetailsSong> GetSongs(int albumId, int artistId, int genreId)
        {
            var param = new JObject
            {
                new JProperty("properties", new string[7] {
                "artist",
                "thumbnail",
                "title",
                "album",
                "track",
                "file",
                "duration"
            })
            };
            // For albumId 7 with the other ids at -1, the filter becomes {"albumid":7}. If every
            // id is negative, no filter is sent and all songs are requested.
            var val = new JObject();
            if (albumId >= 0)
            {
                val.Add(new JProperty("albumid", albumId));
            }
            if (artistId >= 0)
            {
                val.Add(new JProperty("artistid", artistId));
            }
            if (genreId >= 0)
            {
                val.Add(new JProperty("genreid", genreId));
            }
            if (val.Count > 0)
            {
                param.Add(new JProperty("filter", val));
            }
            // A sort by track number is added only when an album or artist is chosen. A genre-only
            // or unfiltered request sends no sort and keeps the server's default order. For
            // example, genreId 2 alone gives a filter and no sort.
            if (albumId >= 0 || artistId >= 0)
            {
                var sort = new JObject
            {
                new JProperty("order", "ascending"),
                new JProperty("method", "track")
            };
                param.Add(new JProperty("sort", sort));
            }

            List<AudioDetailsSong> songList = new List<AudioDetailsSong>();
            // Blocks like the other calls, and non-object replies become null here.
            JObject result = client.CallAndReturnObjectAsync("AudioLibrary.GetSongs", param, false).Result as JObject;
            if (result?["songs"] != null)
            {
                songList.AddRange((result["songs"] as JArray).Cast<JObject>().Select(item => AudioDetailsSong.FromJson(item)));
            }
            return songList;
        }

        /// <summary>
        /// Matches songs whose "title" field contains searchString. Unlike GetSongs, the results
        /// are always sorted by label rather than by track.
        /// </summary>
        public List<AudioDetailsBase> SearchSongs(string searchString)
        {
            var param = new JObject
            {
                new JProperty("properties", new string[7] {
                "artist",
                "thumbnail",
                "title",
                "album",
                "track",
                "file",
                "duration"
            }),
                new JProperty("sort", new JObject
                {
                    new JProperty("order", "ascending"),
                    new JProperty("method", "label")
                }),
                new JProperty("filter", new JObject
                {
                    new JProperty("field", "title"),
                    new JProperty("operator", "contains"),
                    new JProperty("value", searchString)
                })
            };
            var songList = new List<AudioDetailsBase>();
            var result = client.CallAndReturnObjectAsync("AudioLibrary.GetSongs", param, false).Result as JObject;
            if (result?["songs"] != null)
            {
                songList.AddRange((result["songs"] as JArray).Cast<JObject>().Select(item => AudioDetailsSong.FromJson(item)));
            }
            return songList;
        }

        /// <summary>
        /// Sends only a properties list, with no sort or filter, so genres come back in the
        /// server's order.
        /// </summary>
        public List<AudioDetailsGenre> GetGenres()
        {
            var param = new JObject
            {
                new JProperty("properties", new string[2] {
                "thumbnail",
                "title"
            })
            };
            var genreList = new List<AudioDetailsGenre>();
            var result = client.CallAndReturnObjectAsync("AudioLibrary.GetGenres", param, false).Result as JObject;
            if (result?["genres"] != null)
            {
                genreList.AddRange((result["genres"] as JArray).Cast<JObject>().Select(item => AudioDetailsGenre.FromJson(item)));
            }
            return genreList;
        }

        /// <summary>
        /// Uses the same property set and label sort as GetAlbums, with no filter. The list is
        /// typed as AudioDetailsBase.
        /// </summary>
        public List<AudioDetailsBase> GetRecentlyAddedAlbums()
        {
            var param = new JObject
            {
                new JProperty("properties", new string[4] {
                "thumbnail",
                "genre",
                "title",
                "artist"
            }),
                new JProperty("sort", new JObject
                {
                    new JProperty("order", "ascending"),
                    new JProperty("method", "label")
                })
            };
            var albumList = new List<AudioDetailsBase>();
            // The albums are read from the "albums" key, as with GetAlbums.
            var result = client.CallAndReturnObjectAsync("AudioLibrary.GetRecentlyAddedAlbums", param, false).Result as JObject;
            if (result?["albums"] != null)
            {
                albumList.AddRange((result["albums"] as JArray).Cast<JObject>().Select(item => AudioDetailsAlbum.FromJson(item)));
            }
            return albumList;
        }

        /// <summary>
        /// Asks for the same seven song properties as GetSongs, but with no sort or filter.
        /// </summary>
        public List<AudioDetailsSong> GetRecentlyAddedSongs()
        {
            var param = new JObject
            {
                new JProperty("properties", new string[7] {
                "artist",
                "thumbnail",
                "title",
                "album",
                "track",
                "file",
                "duration"
            })
            };
            var songList = new List<AudioDetailsSong>();
            var result = client.CallAndReturnObjectAsync("AudioLibrary.GetRecentlyAddedSongs", param, false).Result as JObject;
            if (result?["songs"] != null)
            {
                songList.AddRange((result["songs"] as JArray).Cast<JObject>().Select(item => AudioDetailsSong.FromJson(item)));
            }
            return songList;
        }

        /// <summary>
        /// Uses the same request shape as GetRecentlyAddedAlbums. Only the method name differs.
        /// </summary>
        public List<AudioDetailsBase> GetRecentlyPlayedAlbums()
        {
            var param = new JObject
            {
                new JProperty("properties", new string[4] {
                "thumbnail",
                "genre",
                "title",
                "artist"
            }),
                new JProperty("sort", new JObject
                {
                    new JProperty("order", "ascending"),
                    new JProperty("method", "label")
                })
            };
            var albumList = new List<AudioDetailsBase>();
            var result = client.CallAndReturnObjectAsync("AudioLibrary.GetRecentlyPlayedAlbums", param, false).Result as JObject;
            if (result?["albums"] != null)
            {
                albumList.AddRange((result["albums"] as JArray).Cast<JObject>().Select(item => AudioDetailsAlbum.FromJson(item)));
            }
            return albumList;
        }

        /// <summary>
        /// Uses the same property list as GetRecentlyAddedSongs, with no sort, so the order of the
        /// reply is kept.
        /// </summary>
        public List<AudioDetailsSong> GetRecentlyPlayedSongs()
        {
            var param = new JObject
            {
                new JProperty("properties",
                    new string[7] {
                        "artist",
                        "thumbnail",
                        "title",
                        "album",
                        "track",
                        "file",
                        "duration"
                    }
                )
            };
            var songList = new List<AudioDetailsSong>();
            // An empty list is returned if the reply is not an object or has no "songs" array.
            var result = client.CallAndReturnObjectAsync("AudioLibrary.GetRecentlyPlayedSongs", param, false).Result as JObject;
            if (result?["songs"] != null)
            {
                songList.AddRange((result["songs"] as JArray).Cast<JObject>().Select(item => AudioDetailsSong.FromJson(item)));
            }
            return songList;
        }

        #endregion Methods
    }
}
