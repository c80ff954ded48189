/*
 * Holds one association group's id, limits and member nodes, and handles its own serialization.
 * The deserialization constructor accepts each scalar under either its plain name or an
 * auto-property backing-field name. It takes the members from either a NodeItemList entry or an
 * entry of plain node ids.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BOSCommon.Helpers.Serialization;

namespace RenriLia.Zwave.Commands.Management.Settings
{
    [Serializable]
    public class AssociationGroupInfo : ISerializable
    {
        public int ID { get; set; }
        public bool Complete;
        public int MaxAssociations;
        public int NumberOfAssocs;
        public List<NodeItem> NodeItemList;

        public AssociationGroupInfo()
        {
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one sets NodeItemList to an empty list
        /// instead of leaving it null.
        /// </summary>
        public AssociationGroupInfo(int id)
        {
            this.ID = id;
            this.MaxAssociations = 0;
            this.NumberOfAssocs = 0;
            this.NodeItemList = new List<NodeItem>();
        }

        public AssociationGroupInfo(SerializationInfo info, StreamingContext context)
        {
            try
            {
                // Each scalar is looked up through GetName. If no entry matches, GetValue receives
                // an empty name and throws, and the catch leaves this field and every later one at
                // its default.
                Complete = (bool)info.GetValue(GetName(info, "Complete"), typeof(bool));
                ID = (int)info.GetValue(GetName(info, "ID"), typeof(int));
                MaxAssociations = (int)info.GetValue(GetName(info, "MaxAssociations"), typeof(int));
                NumberOfAssocs = (int)info.GetValue(GetName(info, "NumberOfAssocs"), typeof(int));

                if (SerCheck.HasValue(info, "NodeItemList", typeof(List<NodeItem>)))
                {
                    NodeItemList = (List<NodeItem>)info.GetValue("NodeItemList", typeof(List<NodeItem>));
                    if (NodeItemList == null)
                        NodeItemList = new List<NodeItem>();
                }

                // This entry is read after NodeItemList, so when both exist the plain id list
                // wins; each id becomes a NodeItem on channel 0.
                if (SerCheck.HasValue(info, "NodeList", typeof(List<int>)))
                {
                    List<int> nodelist = (List<int>)info.GetValue("NodeList", typeof(List<int>));
                    NodeItemList = new List<NodeItem>();
                    foreach (int item in nodelist)
                        NodeItemList.Add(new NodeItem(item));
                }
            }
            catch (Exception)
            {
                // do nothing.
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Complete", Complete);
            info.AddValue("ID", ID);
            info.AddValue("MaxAssociations", MaxAssociations);
            info.AddValue("NumberOfAssocs", NumberOfAssocs);
            // Writes plain names only, including ID, which GetName also resolves when reading
            // back.
            info.AddValue("NodeItemList", NodeItemList);
        }

        /// <summary>
        /// Returns name when an entry has that exact name, and the backing-field form such as
        /// &lt;ID&gt;k__BackingField when that form is present instead. Otherwise it returns an
        /// empty string; the first match in entry order wins.
        /// </summary>
        private string GetName(SerializationInfo info, string name)
        {
            var enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var serializationEntry = enumerator.Current;
                if (serializationEntry.Name == name)
                    return name;
                if (serializationEntry.Name == string.Format("<{0}>k__BackingField", name))
                    return string.Format("<{0}>k__BackingField", name);
            }
            return "";
        }
    }
}
