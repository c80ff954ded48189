/*
 * Holds one BACnet object found on a device for display in a property grid: Import is the editable
 * choice, Id and Type are shown read-only, and the other members are hidden from the grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.BACnet;

namespace RenriLia.BACnet.Common
{
    [Serializable]
    public class BACnetObjectDetails
    {
        public bool Import { get; set; }

        [DisplayName("Object Id")]
        [ReadOnly(true)]
        public int Id { get; set; }

        [DisplayName("Object Type")]
        [ReadOnly(true)]
        public string Type { get; set; }

        [Browsable(false)]
        public bool AlreadyExists { get; set; }

        [Browsable(false)]
        public BacnetObjectId ObjectId { get; set; }

        [Browsable(false)]
        public List<BacnetPropertyValue> ObjectProperties { get; set; }

        public BACnetObjectDetails()
        {
        }

        /// <summary>
        /// Keeps the id and splits it into the instance number and type name that are shown.
        /// </summary>
        public BACnetObjectDetails(BacnetObjectId bacnetObjectId)
        {
            ObjectId = bacnetObjectId;
            Id = (int)bacnetObjectId.Instance;
            Type = bacnetObjectId.Type.ToString();
        }
    }
}
