/*
 * Folder node whose topic path is built from the chain of nested publish groups. BaseTopic is
 * either typed in or follows the node's name while UseNodeName is on; OnInit, Rename and the
 * UseNodeName setter copy Host.Name into it. FullTopic walks up through parent PublishGroup nodes,
 * joining each trimmed BaseTopic with '/'.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.MQTT.Driver;
using System;
using System.Runtime.Serialization;

namespace RenriLia.MQTT
{
    [Serializable]
    [NodeInfo(DisplayName = "Publish Group",
              Icon = "DeviceFolder.svg",
              Info = "Folder",
              Parents = "RenriLia.MQTT.PublishMessages, RenriLia.MQTT; RenriLia.MQTT.PublishGroup, RenriLia.MQTT",
              FolderNode = true)]
    public class PublishGroup : NodeBase
    {
        string _baseTopic;

        public PublishGroup()
        {
        }

        public PublishGroup(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>
        /// A group with no BaseTopic switches to following its node name, so a new group always
        /// gets a topic.
        /// </summary>
        protected override void OnInit()
        {
            if (string.IsNullOrEmpty(BaseTopic))
            {
                UseNodeName = true;
            }

            if (UseNodeName)
            {
                BaseTopic = Host.Name;
            }
        }

        /// <summary>
        /// Keeps BaseTopic equal to the new node name, but only while UseNodeName is on; a custom
        /// topic survives a rename.
        /// </summary>
        public override void Rename()
        {
            base.Rename();

            if (UseNodeName)
            {
                BaseTopic = Host.Name;
            }
        }

        [NodeSetting(DisplayName = "Base Topic",
            Description = "Base topic for all children subscriptions.",
            FilterPropertyName = "UseNodeName", FilterPropertyValue = false)]
        public string BaseTopic
        {
            get => _baseTopic;
            set
            {
                _baseTopic = value;
                // NodeTopic is computed from BaseTopic, so it has to be refreshed here too.
                OnPropertyChanged("NodeTopic");
                OnPropertyChanged(nameof(FullTopic));
                OnPropertyChanged(nameof(BaseTopic));
            }
        }

        [NodeSetting(DisplayName = "Node Topic",
            Description = "Topic of this node.",
            ReadOnly = true,
            FilterPropertyName = "UseNodeName",
            FilterPropertyValue = true)]
        public string NodeTopic
        {
            get => BaseTopic;
        }

        [NodeSetting(DisplayName = "Full Topic", ReadOnly = true)]
        public string FullTopic
        {
            // Slashes at the ends of BaseTopic are trimmed. For example, parent FullTopic "plant"
            // with BaseTopic "/line1/" gives "plant/line1". When BaseTopic is null or empty, the
            // method returns that value instead of the parent's path. The top group, which has no
            // PublishGroup parent, returns its own trimmed topic.
            get
            {
                var baseTopic = BaseTopic?.Trim('/');
                if (Host?.Parent?.NodeObject is PublishGroup parentPublishGroup &&
                    !string.IsNullOrEmpty(baseTopic))
                {
                    return string.Join('/', parentPublishGroup.FullTopic, baseTopic);
                }

                return baseTopic;
            }
        }

        bool _useNodeName;
        [NodeSetting(DisplayName = "Use Node Name")]
        public bool UseNodeName
        {
            get { return _useNodeName; }
            set
            {
                _useNodeName = value;
                OnPropertyChanged("UseNodeName");

                // The copy of Host.Name runs only while PropertiesSetterActionEnabled, from the
                // base class, is true.
                if (PropertiesSetterActionEnabled)
                {
                    BaseTopic = Host.Name;
                }
            }
        }
    }
}
