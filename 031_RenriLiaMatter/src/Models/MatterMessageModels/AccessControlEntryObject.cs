/*
 * Maps one access control entry to and from JSON keys through Newtonsoft.Json: privilege and auth
 * mode as plain integers, a list of subject node ids and an optional list of target structs.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    public class AccessControlEntryObject
    {
        #region PUBLIC PROPERTIES

        [JsonProperty(PropertyName = "privilege")]
        public int Privilege { get; set; }

        [JsonProperty(PropertyName = "auth_mode")]
        public int AuthMode { get; set; }

        [JsonProperty(PropertyName = "subjects")]
        public List<ulong> Subjects { get; set; } = new List<ulong>();

        /// <summary>
        /// Left null when the key is absent, whereas Subjects starts as an empty list.
        /// </summary>
        [JsonProperty(PropertyName = "targets")]
        public List<AccessControlTargetStructObject>? Targets { get; set; }

        #endregion
    }

    #endregion
}
