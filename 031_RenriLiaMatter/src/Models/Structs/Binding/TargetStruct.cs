/*
 * Holds one binding target read from a JSON object: either a node endpoint or a group, together
 * with a cluster. The JObject constructor hands the data to the base class's ParseAttributes.
 * SetAttribute maps each numeric attribute id onto a property, and each property setter raises
 * change notices for both that property and the Summary text. ToTargetObject copies the four
 * current values into a new TargetObject.
 */
using System;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.Binding
{
    [Serializable]
    public class TargetStruct: StructBase
    {
        public TargetStruct(JObject jObject) =>
            this.ParseAttributes(jObject);

        public TargetStruct() { }

        public TargetStruct(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// Ids start at 1, so an id of 0 or any id above 4 matches no case in SetAttribute and is
        /// ignored without error.
        /// </summary>
        private enum AttributeId
        {
            Node = 1,
            Group = 2,
            Endpoint = 3,
            Cluster = 4
        }

        /// <summary>
        /// A Group of 0 selects the node form. For example, Node 5, Group 0 and Endpoint 1 give
        /// "Node 5 / Endpoint 1 / " followed by the cluster. Group 7 gives "Group 7 / " followed by
        /// the cluster, and Node and Endpoint are left out.
        /// </summary>
        protected override string Summary => this.Group == 0 ? $"Node {this.Node} / Endpoint {this.Endpoint} / {this.Cluster}" : $"Group {this.Group} / {this.Cluster}";
        
        /// <summary>
        /// Gets or sets node identifier of the target node.
        /// </summary>
        [NodeSetting(DisplayName = "Node Id", ReadOnly = true)]
        public ulong Node
        {
            get => this.node;
            set
            {
                this.node = value;
                // Summary is raised as well because its text is built from every field of this
                // type.
                this.OnPropertyChanged(nameof(this.Summary));
                this.OnPropertyChanged(nameof(this.Node));
            }
        }
        
        private ulong node;
        
        /// <summary>
        /// Gets or sets group identifier of the target group.
        /// </summary>
        [NodeSetting(DisplayName = "Group Id", ReadOnly = true)]
        public ushort Group
        {
            get => this.group;
            set
            {
                this.group = value;
                this.OnPropertyChanged(nameof(this.Summary));
                this.OnPropertyChanged(nameof(this.Group));
            }
        }

        private ushort group;
        
        /// <summary>
        /// Gets or sets endpoint identifier of the target node.
        /// </summary>
        [NodeSetting(DisplayName = "Endpoint Number", ReadOnly = true)]
        public ushort Endpoint
        {
            get => this.endpoint;
            set
            {
                this.endpoint = value;
                this.OnPropertyChanged(nameof(this.Summary));
                this.OnPropertyChanged(nameof(this.Endpoint));
            }
        }

        private ushort endpoint;
        
        /// <summary>
        /// Gets or sets cluster identifier.
        /// </summary>
        [NodeSetting(DisplayName = "Cluster Id", ReadOnly = true)]
        public ClusterId Cluster
        {
            get => this.cluster;
            set
            {
                this.cluster = value;
                this.OnPropertyChanged(nameof(this.Summary));
                this.OnPropertyChanged(nameof(this.Cluster));
            }
        }
        
        private ClusterId cluster;
        
        /// <inheritdoc />
        protected override void SetAttribute(uint attributeId, object value)
        {
            // The Convert calls turn a null value into 0. They throw OverflowException when a
            // number does not fit the target type, for example 70000 for Group or Endpoint.
            switch ((AttributeId)attributeId)
            {
                case AttributeId.Node:
                    this.Node = Convert.ToUInt64(value);
                    break;
                
                case AttributeId.Group:
                    this.Group = Convert.ToUInt16(value);
                    break;
                
                case AttributeId.Endpoint:
                    this.Endpoint = Convert.ToUInt16(value);
                    break;
                
                case AttributeId.Cluster:
                    // The cluster arrives as a number and is read as a 32-bit unsigned value
                    // before the cast.
                    this.Cluster = (ClusterId)Convert.ToUInt32(value);
                    break;
            }
        }

        /// <summary>
        /// Creates target object.
        /// </summary>
        /// <returns>Target object.</returns>
        public TargetObject ToTargetObject() =>
            new TargetObject
            {
                Node = this.Node,
                Group = this.Group,
                Endpoint = this.Endpoint,
                Cluster = this.Cluster
            };
    }
}
