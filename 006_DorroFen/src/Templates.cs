using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using BOSCommon;
using BOSCommon.Dtos;
using BOSCommon.Helpers;
using BOSCommon.Helpers.Instance;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace DorroFen
{
    /// <summary>
    /// Serializable node representing theme node that contains visualization control templates.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Templates", Icon = "Template.svg", Info = "User interface control templates.", ConfigPanel = "General.Config.TemplatesPanel", UnsortedNode = true,
         SystemNode = true)]
    public class Templates : NodeBase
    {

        /// <summary>
        /// Default resource for default template file.
        /// </summary>
        public const string DefaultTemplatesResource = "BOSDefault.Templates.ccexport";

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public Templates()
        {
        }

        /// <summary>
        /// Constructor for serializer.
        /// </summary>
        public Templates(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        #endregion Constructors

        #region Settings

        private string _lastMergeVersion;

        /// <summary>
        /// Last version used to merge default templates.
        /// </summary>
        [BOSCommon.Node.Attributes.NodeSetting(Hidden = true)]
        public string LastMergeVersion
        {
            get
            {
                return _lastMergeVersion;
            }
            set
            {
                _lastMergeVersion = value;
                OnPropertyChanged(nameof(LastMergeVersion));
            }
        }

        #endregion Settings

        /// <summary>The defaults from BOSDefault are unpacked (or merged after an update) when the node starts.</summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            InitTemplates();
        }

        /// <summary>
        ///     Initializes TelvaZoTemplates node with default templates.
        /// </summary>
        public void InitTemplates()
        {
            // Load default templates if the expected template structure is not present (in new solution)... 
            if (Host.GetChildrenCount() != 2 || Host.GetChild(1).GetChildrenCount() > 3)
            {
                // All existing children are removed before a full reload, so any user changes
                // under this node are lost when the structure check fails.
                foreach (NodeHost node in Host.Nodes)
                    node.Remove();

                LoadDefaultTemplates(true);
            }
            // ...or upgade to new version (more recent old version)
            else if (LastMergeVersion != GlobalVariables.GetVersionOld().ToString())
            {
                // The version is recorded only after the merge call returns; because
                // LoadDefaultTemplates swallows its own errors, a failed merge still marks the
                // version as merged.
                LoadDefaultTemplates(false);
                LastMergeVersion = GlobalVariables.GetVersionOld().ToString();
            }
        }

        /// <summary>
        ///     Loads default templates from resource archive. These templates are added to all existing and their values are
        ///     reset to default
        /// </summary>
        [NodeFunction]
        public void LoadDefaultTemplates(bool replace)
        {
            try
            {
                // The assembly is loaded by name, so a missing BOSDefault assembly surfaces here
                // and ends in the catch below rather than in the caller.
                var asm = Assembly.Load("BOSDefault");
                var nodes = ReadDefaultTemplatesJson(asm);

                if (nodes is not null)
                {
                    var templates = nodes;

                    // Replacing is only possible when there is something to replace; an empty host
                    // falls through to a plain import even when replace is requested.
                    if (replace && Host.GetChildrenCount() > 0)
                        Host.ReplaceNode(templates);
                    else
                        Host.ImportNode(templates);
                }
                else
                    throw new Exception("Templates not found");
            }
            catch (Exception e)
            {
                // Every failure, including a missing archive or a bad nodes.json, is only written
                // to the console; the caller gets no signal that nothing was loaded.
                Console.WriteLine(
                    "Error occurred while loading templates: " + e);
            }
        }

        private NodeHost ReadDefaultTemplatesJson(Assembly asm)
        {
            using (Stream s = asm.GetManifestResourceStream(DefaultTemplatesResource))
            {
                using (var archive = new ZipArchive(s, ZipArchiveMode.Read))
                {
                    try
                    {
                        // Single requires exactly one entry named nodes.json; zero or several
                        // matches throw and the method returns null.
                        using (var nodesArchiveStream = archive.Entries.Single(x => x.Name == "nodes.json").Open())
                        {
                            var nodes = ConfigurationHelper.BuildNodeTreeFromDtoList(BosSerializer.DeserializeStream<List<NodeItemDto>>(nodesArchiveStream));
                            // Ids are prepared with empty lists so the imported tree gets fresh
                            // ids and does not collide with nodes already in the solution.
                            ConfigurationHelper.PrepareForNewIds(nodes, new List<string>(), new Dictionary<long, List<string>>());
                            return nodes;
                        }
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }
        }
    }
}
