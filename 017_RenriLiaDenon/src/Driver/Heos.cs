/*
 * Plain data classes shaped like a Heos response. RootObject pairs a Heos header of command,
 * result and message with a payload typed as object, so it can hold any payload shape. Payload and
 * GroupPlayerInfo list the lowercase fields that player, media and group entries can carry.
 */
using System;

namespace RenriLia.Denon.Driver
{
    public class Heos
    {
        public string command { get; set; }
        public string result { get; set; }
        public string message { get; set; }
    }

    public class Payload
    {
        public string name { get; set; }
        /// <summary>
        /// Numeric ids are int, except sid, which is long.
        /// </summary>
        public int pid { get; set; }
        public int gid { get; set; }
        public string model { get; set; }
        public string version { get; set; }
        public string ip { get; set; }
        public string network { get; set; }
        public int lineout { get; set; }
        public string serial { get; set; }
        public string type { get; set; }
        public string song { get; set; }
        public string station { get; set; }
        public Uri image_url { get; set; }
        public long sid { get; set; }
        public string cid { get; set; }
        public string mid { get; set; }
        public string available { get; set; }
        public string service_username { get; set; }
        public string container { get; set; }
        public string playable { get; set; }
        public string artist { get; set; }
        public string album { get; set; }
        public string album_id { get; set; }
        public string qid { get; set; }
        public string scid { get; set; }
        public string wildcard { get; set; }

        /// <summary>
        /// Typed object, like RootObject.payload, so it takes whatever shape is assigned.
        /// </summary>
        public object players { get; set; }
    }

    public class GroupPlayerInfo
    {
        public string name { get; set; }
        public int pid { get; set; }
        public string role { get; set; }
        /// <summary>
        /// Explicit parameterless constructor, so instances can be created without arguments.
        /// </summary>
        public GroupPlayerInfo() { }
    }

    public class RootObject
    {
        public Heos heos { get; set; }
        public object payload { get; set; }
        public RootObject() { }
    }
}
