/*
 * Hidden panel node whose Title falls back to the host name when left blank. A new node is created
 * with an empty Title, OnInit fills it from the host name, and Rename keeps it in step with the
 * host name while it still holds the default.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;

namespace TelvaZo.Nodes
{
    [Serializable]
    // Define node settings
    [NodeInfo(DisplayName = "Sub Panel", Icon = "PanelNode.svg",
        Info = "Hidden visualization panel.",
        Controls = "TelvaZo.Controls.PanelLink, TelvaZo",
        Parents = "TelvaZo.Nodes.PanelNode, TelvaZo",
        ConfigPanel = "Theme.Config.ThemeEditorWeb",
        Catergory = "Themes",
        NodeIcon = true)]
    public class SubPanel : PanelBase
    {
        private string mTitle;

        public SubPanel()
        {
        }

        public SubPanel(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        [NodeSetting(Translate = true)]
        public string Title
        {
            get { return mTitle; }
            set
            {
                mTitle = value;
                // ShownTitle is derived from Title, so its change is raised too.
                OnPropertyChanged("ShownTitle");
                OnPropertyChanged("Title");
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            Title = "";
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (string.IsNullOrWhiteSpace(Title))
                Title = Host.Name;
        }

        protected override string ShownTitle
        {
            get
            {
                // A blank or whitespace Title falls back to Text.
                return !string.IsNullOrWhiteSpace(Title) ? Title : Text;
            }
        }

        /// <summary>
        /// A Title that is blank or still equal to Text is taken as never customised and reset to
        /// the host name before the base rename. A custom title is kept.
        /// </summary>
        public override void Rename()
        {
            if (string.IsNullOrWhiteSpace(Title) || Title == Text)
            {
                Title = Host.Name;
            }

            base.Rename();
        }

       

    }
}
