/*
 * Keeps an ordered list of speaker node references on a serializable host object, and SetMaster
 * puts the chosen speaker at index 0. Assigning a new list calls OnPropertyChanged, but SetMaster
 * edits the existing list in place and raises no notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using RenriLia.Sonos.Driver;
using BOSCommon.Object.Attributes;
using BOSCommon.Node.Object;
using BOSCommon.References;
using BOSCommon;

namespace RenriLia.Sonos.Common
{
    [Serializable]
    public class SpeakersGroup : HostObject
    {

        public SpeakersGroup()
        {
            Speakers = new List<NodeReference>();
        }

        public SpeakersGroup(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {

        }

        private List<NodeReference> _speakers;

        [SettingInfoAttribute()]
        public List<NodeReference> Speakers
        {
            get
            {
                return _speakers;
            }

            set
            {
                _speakers = value;
                OnPropertyChanged("Speakers");
            }
        }


        public void SetMaster(NodeReference master) {
            // Matching uses ObjectName rather than reference identity, so a different reference to
            // the same object is replaced. Only the first match is removed.
            var index = Speakers.Select(x => x.ObjectName).ToList().IndexOf(master.ObjectName);

            if (index >= 0)
                Speakers.RemoveAt(index);

            // Inserting at 0 moves the master to the front or adds it there, so [A,B,C] with
            // SetMaster(C) becomes [C,A,B].
            Speakers.Insert(0, master);
        }

        public override string ToString()
        {
            // An empty list shows as "None", and three speakers show as "Speakers (3)".
            if (Speakers.Count > 0)
                return "Speakers (" + Speakers.Count + ")";
            else
                return "None";
        }

    }
}
