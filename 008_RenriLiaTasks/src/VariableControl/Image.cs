/*
 * Image control node whose Url follows the string pushed by its nearest IControlNode parent, such
 * as a String variable node. OnInit restores the saved Url and looks up that parent. OnStartAsync
 * attaches OnValueChanged to the parent's ControlValueChanged event and OnStopAsync detaches it.
 * If no parent was found at init, Start subscribes to nothing and Url changes only when set
 * directly.
 */
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.Tasks.Common;
using System.Runtime.Serialization;

namespace RenriLia.Tasks.VariableControl
{
    /// <summary>
    /// Control object used to show images on device's custom ui.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Image",
        Icon = "ImageFile.svg",
        Info = "Object used for storing image url or base 64 value.",
        Parents = "DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen",
        Controls = "RenriLia.Tasks.Controls.Image, RenriLia.Tasks",
        Catergory = "Controls")]
    public class Image : NodeBase
    {
        #region ProtectedMembers

        /// <summary>
        /// Set in OnInit; it stays null if the lookup found nothing or threw, and start and stop
        /// then skip the subscription.
        /// </summary>
        private IControlNode mControlParent;

        #endregion
        #region DataMembers

        private bool mRefreshOnInterval = false;
        private int mRefreshTime;
        private string mImageUrl = "";

        #endregion
        #region InternalMembers
        #endregion
        #region PublicMembers

        [NodeSetting(DisplayName = "Refresh on Interval",
            Description = "If true, the image control will refresh when the URL changes and at the specified refresh interval.")]
        public bool RefreshOnInterval
        {
            get => mRefreshOnInterval;
            set
            {
                mRefreshOnInterval = value;
                OnPropertyChanged(nameof(RefreshOnInterval));
            }
        }

        [NodeSetting(DisplayName = "Refresh Interval",
            Description = "Refresh Interval in seconds.",
            FilterPropertyName = "RefreshOnInterval",
            FilterPropertyValue = true)]
        public int RefreshTime
        {
            get => mRefreshTime;
            set
            {
                mRefreshTime = value;
                OnPropertyChanged(nameof(RefreshTime));
            }
        }

        [NodeValue(DisplayName = "Url",
            Description = "Image url.")]
        public string Url
        {
            get => mImageUrl;
            set
            {
                mImageUrl = value;
                OnPropertyChanged(nameof(Url));
            }
        }

        #endregion
        #region Constructors

        public Image() : base()
        {

        }

        public Image(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {

        }
        #endregion
        #region StatusPublishMembers
        #endregion

        #region BaseMethods

        /// <summary>
        /// New nodes start with a refresh interval of five seconds.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            RefreshTime = 5;
        }

        protected override void OnInit()
        {
            base.OnInit();

            // The saved Url takes precedence, and the configured Url serves only as the default.
            Url = (string?)Host.GetSavedValue(nameof(Url), Url);

            try
            {
                //Get Parent control node object
                mControlParent = (IControlNode?)Host.GetParentObject(typeof(IControlNode));
            }
            catch (Exception)
            {
                //Parent node does not exist yet. At next event loop, this node object will init. Then control parent object will be properly set.
            }
        }

        /// <summary>
        /// Subscribes before base start, and only when OnInit found the parent; OnStopAsync
        /// detaches in the same order.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            if (mControlParent != null)
            {
                mControlParent.ControlValueChanged += OnValueChanged;
            }

            await base.OnStartAsync();
        }

        protected override async Task OnStopAsync()
        {
            if (mControlParent != null)
            {
                mControlParent.ControlValueChanged -= OnValueChanged;
            }

            await base.OnStopAsync();
        }

        /// <summary>
        /// Each control value from the parent replaces Url unchanged, e.g. a URL or base 64 text
        /// pushed by a String node.
        /// </summary>
        private void OnValueChanged(string value)
        {
            Url = value;
        }

        #endregion
    }
}
