/*
 * Folder node whose base topic prefixes the topics of the Subscription nodes under it, with nested
 * groups chaining their FullTopic values from the outermost down. Changing the base topic at
 * runtime first unsubscribes those subscriptions under their old full topics. It then stores the
 * new value and subscribes again those that have Subscribe set. When UseNodeName is on or the base
 * topic is empty, the node name serves as the base topic, also after a rename.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using RenriLia.Tasks.Common;

namespace RenriLia.MQTT
{
    [Serializable]
    [NodeInfo(DisplayName = "Subscription Group", Icon = "DeviceFolder.svg", Info = "Folder", Parents = "RenriLia.MQTT.Subscriptions, RenriLia.MQTT; RenriLia.MQTT.SubscriptionGroup, RenriLia.MQTT", FolderNode = true)]
    public class SubscriptionGroup : NodeBase
    {
        #region Variables

        private string mBaseTopic;
        private bool _useNodeName;

        #endregion

        #region Constructors

        public SubscriptionGroup() { }

        public SubscriptionGroup(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        #endregion

        #region Public methods

        protected override void OnInit()
        {
            if (string.IsNullOrEmpty(BaseTopic))
            {
                // An empty base topic switches to the node name, which the next block assigns.
                UseNodeName = true;
            }

            if (UseNodeName)
            {
                BaseTopic = Host.Name;
            }
        }

        public override void Rename()
        {
            base.Rename();

            if (UseNodeName)
            {
                // Goes through the BaseTopic setter, so with setter actions enabled the
                // subscriptions below move to the new name.
                BaseTopic = Host.Name;
            }
        }

        #endregion

        #region Private methods

        private void ResubscribeSubnodes()
        {
            foreach (var subscription in Host.GetDescendantsNodeObjectsOfType<Subscription>())
            {
                // Subscribes only those with Subscribe set; the others stay unsubscribed.
                subscription.SubscribeOnChange();
            }
        }

        private void UnsubscribeSubnodes()
        {
            foreach (var subscription in Host.GetDescendantsNodeObjectsOfType<Subscription>())
            {
                subscription.UnsubscribeFromTopic();
            }
        }

        #endregion

        #region Properties

        #region Node Settings

        [NodeSetting(DisplayName = "Base Topic", Description = "Base topic for all children subscriptions.", FilterPropertyName = "UseNodeName", FilterPropertyValue = false)]
        public string BaseTopic
        {
            get => mBaseTopic;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mBaseTopic = value;
                    OnPropertyChanged(nameof(NodeTopic));
                    OnPropertyChanged(nameof(FullTopic));
                    OnPropertyChanged(nameof(BaseTopic));
                }
                else
                {
                    // Must run before the field changes: each subscription's FullTopic reads this
                    // group's FullTopic, so unsubscribing afterwards would target the new topic.
                    UnsubscribeSubnodes();
                    mBaseTopic = value;
                    OnPropertyChanged(nameof(NodeTopic));
                    OnPropertyChanged(nameof(FullTopic));
                    OnPropertyChanged(nameof(BaseTopic));
                    ResubscribeSubnodes();
                }
            }
        }

        [NodeSetting(DisplayName = "Node Topic", Description = "Topic of this node.", ReadOnly = true, FilterPropertyName = "UseNodeName", FilterPropertyValue = true)]
        public string NodeTopic => BaseTopic;

        [NodeSetting(DisplayName = "Full Topic", ReadOnly = true)]
        public string FullTopic
        {
            get
            {
                string nodeTopic = BaseTopic?.Trim('/');

                if (Host?.Parent?.NodeObject is SubscriptionGroup group && !string.IsNullOrEmpty(nodeTopic))
                {
                    // With "site" above and "/floor1/" here, the result is "site/floor1". An empty
                    // trimmed base topic is returned alone, without the parent prefix.
                    return string.Join('/', group.FullTopic, nodeTopic);
                }
                else
                {
                    return nodeTopic;
                }
            }
        }

        [NodeSetting(DisplayName = "Use Node Name")]
        public bool UseNodeName
        {
            get => _useNodeName;
            set
            {
                _useNodeName = value;
                OnPropertyChanged(nameof(UseNodeName));

                // With setter actions enabled, toggling either way resets the base topic to the
                // node name and so resubscribes the children.
                if (PropertiesSetterActionEnabled)
                {
                    BaseTopic = Host.Name;
                }
            }
        }

        #endregion

        #endregion
    }
}
