/*
 * Holds an ordered, serializable list of node references that is exposed as a setting, with the
 * first entry treated as the master.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BOSCommon.Common;
using BOSCommon.Node.Object;
using BOSCommon.Object.Attributes;
using BOSCommon.References;

namespace RenriLia.Denon.Common;

[Serializable]
public class SpeakersGroup : HostObject
{
    private List<NodeReference> speakers;

    public SpeakersGroup()
    {
        Speakers = new List<NodeReference>();
    }

    public SpeakersGroup(SerializationInfo info, StreamingContext contex) : base(info, contex)
    {
    }

    [SettingInfo]
    public List<NodeReference> Speakers
    {
        get { return speakers; }

        // Change notification fires only when the whole list is assigned; edits made by SetMaster
        // raise none.
        set
        {
            speakers = value;
            OnPropertyChanged(nameof(Speakers));
        }
    }

    /// <summary>
    /// Matches by ObjectName, removes the first match and puts master at the front: [A,B,C] with B
    /// gives [B,A,C], and an unknown D gives [D,A,B,C].
    /// </summary>
    public void SetMaster(NodeReference master)
    {
        var index = Speakers.Select(x => x.ObjectName).ToList().IndexOf(master.ObjectName);
        if (index >= 0)
        {
            Speakers.RemoveAt(index);
        }

        Speakers.Insert(0, master);
    }

    public override string ToString()
    {
        if (Speakers.Count > 0)
        {
            return "Speakers (" + Speakers.Count + ")";
        }

        return "None";
    }
}
