using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using BOSCommon.Client;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Object;
using BOSCommon.References;
using BOSCommon.References.Common;

namespace BOSCommon.Node.Common
{
    /// <summary>
    /// The configurator's side of the tree: in its copy of the server's tree every node knows the
    /// configurator session (Config), and the changes made on it (AddSubnode, AddSubnodeCopy, Remove, Rename,
    /// Move, SetSetting) are first sent to the server through Config.WebClient; a change the
    /// server refuses throws and is not made. On the server Config is null.
    /// </summary>
    public partial class NodeHost
    {
        /// <summary>Gives this node and its subtree the configurator session (Config) of the node given (a detached copy: the node it was copied under).</summary>
        public void InitConfig(NodeHost parent)
        {
            foreach (NodeHost host in this)
            {
                host.Config = parent?.Config;
            }
        }

        /// <summary>
        /// True for a node the server has too (loaded from it, or sent to it). A node added while
        /// its parent is not yet sent (in the parent's OnCreate) goes with the parent.
        /// </summary>
        private bool mOnServer;

        /// <summary>The client that mirrors changes of this node; null on the server and for nodes not yet sent.</summary>
        private WebClient ServerClient => mOnServer ? Config?.WebClient : null;

        /// <summary>
        /// Resolves the references among the settings of this node and its subtree in the tree it is in (a copy the configurator
        /// downloaded runs no node's OnInit): each finds its node, or shows its error when that node is missing.
        /// </summary>
        public void InitReferences()
        {
            foreach (NodeHost host in this.Where(h => h.mNodeObject != null))
            {
                // Also the references held deeper (a message's recipients: an Addresses' Persons).
                foreach (PropertyInfo property in host.mNodeObject.GetSettingProperties().Where(p => p.CanRead && p.CanWrite && (typeof(HostObject).IsAssignableFrom(p.PropertyType) || typeof(IEnumerable).IsAssignableFrom(p.PropertyType))))
                {
                    foreach (ReferenceBase reference in ReferencesIn(property.GetValue(host.mNodeObject, null)))
                    {
                        reference.Init(host);
                    }
                }
            }
        }

        /// <summary>Marks this node and its subtree as the server's (the configurator calls it on the tree it downloaded, after InitConfig).</summary>
        public void MarkOnServer()
        {
            foreach (NodeHost host in this)
            {
                host.mOnServer = true;
            }
        }

        /// <summary>Sends a node just added under this one to the server (with the media files of its subtree); when the server refuses it, it is taken out again.</summary>
        private void SendAdded(NodeHost host)
        {
            host.InitConfig(this);
            WebClient client = ServerClient;
            if (client == null)
            {
                return;
            }

            try
            {
                client.AddNode(Path, host);
            }
            catch
            {
                Detach(host);
                throw;
            }

            host.MarkOnServer();
            host.InitReferences();
            foreach (NodeHost media in host.Where(h => h.MediaFile != null))
            {
                client.SetMedia(media.Path, media.MediaFile);
            }
        }

        private static long sLastChange;
        private Dictionary<string, long> mChanges;

        /// <summary>The number of the last property change of any node (see ChangedSince).</summary>
        public static long LastChange => Interlocked.Read(ref sLastChange);

        private void RecordChange(string propertyName)
        {
            lock (mNodes)
            {
                (mChanges ??= new Dictionary<string, long>())[propertyName ?? ""] = Interlocked.Increment(ref sLastChange);
            }
        }

        /// <summary>The names of the node's properties changed (also set again to the same value) after the change numbered since (a LastChange read before).</summary>
        public List<string> ChangedSince(long since)
        {
            lock (mNodes)
            {
                return mChanges?.Where(c => c.Value > since).Select(c => c.Key).ToList() ?? new List<string>();
            }
        }

        /// <summary>A stamp of the paths of the nodes below this one: it changes when one is added, removed, renamed or moved (the same on the server and in the configurator's copy).</summary>
        public int SubtreeStamp => this.Skip(1).Aggregate(17, (stamp, host) => host.Path.Aggregate(stamp * 31 + 1, (s, c) => s * 31 + c));

        /// <summary>The bytes of a media node's file (image, sound) as the configurator has them; null until loaded.</summary>
        public byte[] MediaFile { get; set; }

        /// <summary>Takes the file of a media node from the stream (a file chosen when the node is added); a node the server has gets it at once.</summary>
        public void SetMediaFile(Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                MediaFile = memory.ToArray();
            }

            ServerClient?.SetMedia(Path, MediaFile);
        }

        /// <summary>Loads the media file of the node at path from the server into MediaFile (once).</summary>
        public void DownloadMediaFile(string path)
        {
            if (MediaFile == null && NodeObject is IMediaFile && Config?.WebClient != null)
            {
                MediaFile = Config.WebClient.GetMedia(path);
            }
        }

        /// <summary>The node's own image when its type shows one as icon ([NodeInfo] NodeIcon, e.g. a user's Image); else null.</summary>
        public ImageReference GetIconReference()
        {
            if (NodeTypeInfo?.Attribute.NodeIcon != true)
            {
                return null;
            }

            return mNodeObject.GetSettingProperties().Where(p => p.PropertyType == typeof(ImageReference)).Select(p => p.GetValue(mNodeObject, null) as ImageReference).FirstOrDefault(r => r != null && !r.Empty);
        }

        /// <summary>The node's icon for the size: its own image once downloaded, else its type's icon.</summary>
        public System.Drawing.Image GetIcon(int size)
        {
            byte[] buffer = GetIconReference()?.GetMediaBuffer(size);
            if (buffer != null)
            {
                return System.Drawing.Image.FromStream(new MemoryStream(buffer));
            }

            return Config?.GetIcon(NodeTypeInfo?.Icon, size);
        }

        /// <summary>The colour a colour node holds (its first Color setting); null for other nodes.</summary>
        public BOSCommon.Drawing.Color GetColor()
        {
            return mNodeObject?.GetSettingProperties().Where(p => p.PropertyType == typeof(BOSCommon.Drawing.Color)).Select(p => p.GetValue(mNodeObject, null) as BOSCommon.Drawing.Color).FirstOrDefault(c => c != null);
        }

        /// <summary>True when a reference among the node's settings points at a node that is not there.</summary>
        public bool HasRefenrencesInError
        {
            get
            {
                return mNodeObject != null && mNodeObject.GetSettingProperties().Where(p => typeof(ReferenceBase).IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0)
                    .Any(p => (p.GetValue(mNodeObject, null) as ReferenceBase)?.Error == true);
            }
        }

        /// <summary>True when the node or a node below it has references in error.</summary>
        public bool HasErrorNotification()
        {
            return this.Any(h => h.HasRefenrencesInError);
        }

        /// <summary>The children the tree shows: those with a node object.</summary>
        public NodeHost[] GetVisibleChildren()
        {
            return GetChildren().Where(h => h.NodeObject != null).ToArray();
        }

        /// <summary>The root of the tree the node is in.</summary>
        public NodeHost TopMostNode => MainNode;

        /// <summary>Position of the node among its siblings.</summary>
        public int Index => mParent == null ? 0 : System.Array.IndexOf(mParent.GetChildren(), this);

        /// <summary>Adds a copy of the host under this node at the index (-1: last) and returns it.</summary>
        public NodeHost AddSubnodeCopy(NodeHost host, int index)
        {
            NodeHost copy = AddSubnodeCopy(host);
            if (index >= 0)
            {
                copy.Move(Path, index);
            }

            return copy;
        }

        /// <summary>Adds a copy of the host under this node at the index, named name (null: the host's name).</summary>
        public NodeHost AddSubnodeCopy(NodeHost host, int index, string name)
        {
            if (name != null)
            {
                host.Name = name;
            }

            return AddSubnodeCopy(host, index);
        }

        /// <summary>The node's own values, as one list.</summary>
        public List<NodeValueList> GetNodeValues()
        {
            return new List<NodeValueList> { new NodeValueList(Path, mNodeObject?.NodeValues ?? new List<NodeValueData>()) };
        }

        /// <summary>The values of the node and of every node below it that has values, node by node.</summary>
        public List<NodeValueList> GetDescendantsWithValuesList()
        {
            return this.Where(h => h.mNodeObject != null).Select(h => new NodeValueList(h.Path, h.mNodeObject.NodeValues)).Where(l => l.Values.Count > 0).ToList();
        }

        /// <summary>Sets how a value of the node is shown (unit, decimals, limits, texts), here and on the server.</summary>
        public void SetValueUnits(string valueName, BOSCommon.Services.Params.SetValueUnitsParams units)
        {
            var settings = new Dictionary<string, object>
            {
                { "Unit", units.Unit },
                { "DecimalPlaces", units.DecimalPlaces },
                { "MinValue", units.MinValue },
                { "MaxValue", units.MaxValue },
                { "TextTrue", units.TextTrue },
                { "TextFalse", units.TextFalse },
                { "Descriptions", units.Descriptions }
            };
            ServerClient?.SetValueSettings(Path, valueName, settings);
            foreach (KeyValuePair<string, object> setting in settings)
            {
                SetValueSetting(valueName, setting.Key, setting.Value);
            }
        }
    }
}
