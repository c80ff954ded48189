using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Helpers;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Interfaces;
using BOSCommon.Log.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Object.Namespace;

namespace BOSCommon.Node.Common
{
    /// <summary>
    /// One place of the configuration tree: a named node holding its node object (NodeBase) and
    /// its child nodes. The root is the Building node; paths name nodes below the root by their
    /// names joined with '\' ("General\Time"), the root's own path is its name.
    /// Enumerating a host yields the host and all its descendants, parents before children.
    /// </summary>
    [Serializable]
    public partial class NodeHost : ISerializable, IEnumerable<NodeHost>
    {
        /// <summary>Separator of the names in a path.</summary>
        public const char PathSeparator = '\\';

        private readonly List<NodeHost> mNodes = new List<NodeHost>();
        private string mName;
        private long mId;
        private NodeHost mParent;
        private NodeBase mNodeObject;
        private bool mInitialized;
        private bool mStarted;
        private readonly SemaphoreSlim mLifecycleLock = new SemaphoreSlim(1, 1);

        // Held by the root only.
        private IBOSServer mServer;
        private string mBuildingFilePath;
        private long mLastId;

        #region Construction

        /// <summary>A host not yet in a tree.</summary>
        public NodeHost(string name, NodeBase nodeObject) : this(name, null, nodeObject)
        {
        }

        /// <summary>
        /// A host that names its parent but is not yet one of the parent's children
        /// (AddSubnodeCopy adds a copy of it).
        /// </summary>
        public NodeHost(string name, NodeHost parent, NodeBase nodeObject)
        {
            mName = name;
            mParent = parent;
            mNodeObject = nodeObject;
            mNodeObject?.SetHost(this);
        }

        /// <summary>
        /// Creates the root of a new configuration: the host gets the node object and its
        /// OnCreate runs. Call InitTree and StartTreeAsync next.
        /// </summary>
        public static NodeHost CreateRoot(string name, NodeBase nodeObject, IBOSServer server, string buildingFilePath)
        {
            var root = new NodeHost(name, nodeObject);
            root.mServer = server;
            root.mBuildingFilePath = buildingFilePath;
            root.mId = root.NextId();
            nodeObject.Initialize();
            return root;
        }

        /// <summary>
        /// Makes a loaded host (BosSerializer.Deserialize&lt;NodeHost&gt;) the root of the running
        /// configuration. Call InitTree and StartTreeAsync next.
        /// </summary>
        public void SetAsRoot(IBOSServer server, string buildingFilePath)
        {
            mParent = null;
            mServer = server;
            mBuildingFilePath = buildingFilePath;
            mLastId = 0;
            AssignMissingIds();
        }

        #endregion

        #region Tree

        /// <summary>Name of the node, unique among its siblings. Setting another name renames the node (see Rename).</summary>
        public string Name
        {
            get { return mName; }
            set { Rename(value); }
        }

        /// <summary>Number of the node, unique in the tree and kept in the configuration.</summary>
        public long Id
        {
            get { return mId; }
            set { mId = value; }
        }

        /// <summary>The parent host; null for the root.</summary>
        public NodeHost Parent
        {
            get { return mParent; }
        }

        /// <summary>The node object.</summary>
        public NodeBase NodeObject
        {
            get { return mNodeObject; }
        }

        /// <summary>Information about the node object's type.</summary>
        public NodeTypeInfo NodeTypeInfo
        {
            get { return NodeTypeInfo.GetNodeTypeInfo(mNodeObject?.GetType()); }
        }

        /// <summary>Path of the node: the names below the root joined with '\'; the root's path is its name.</summary>
        public string Path
        {
            get
            {
                if (mParent == null)
                {
                    return mName;
                }

                return mParent.mParent == null ? mName : mParent.Path + PathSeparator + mName;
            }
        }

        /// <summary>The root of the tree (the Building node).</summary>
        public NodeHost MainNode
        {
            get
            {
                NodeHost host = this;
                while (host.mParent != null)
                {
                    host = host.mParent;
                }

                return host;
            }
        }

        /// <summary>The root of the tree (the Building node).</summary>
        public NodeHost BuildingNode
        {
            get { return MainNode; }
        }

        /// <summary>The General node (path "General").</summary>
        public NodeHost GeneralHost
        {
            get { return MainNode.GetNode("General", true); }
        }

        /// <summary>The Users node (path "General\Users").</summary>
        public NodeHost UsersHost
        {
            get { return MainNode.GetNode(@"General\Users", true); }
        }

        /// <summary>The Messaging node (path "General\Messaging").</summary>
        public NodeHost MessagesHost
        {
            get { return MainNode.GetNode(@"General\Messaging", true); }
        }

        /// <summary>The images folder node (path "General\Files\Images").</summary>
        public NodeHost ImagesHost
        {
            get { return MainNode.GetNode(@"General\Files\Images", true); }
        }

        /// <summary>The server running the configuration (set on the root).</summary>
        public IBOSServer Server
        {
            get { return MainNode.mServer; }
            set { MainNode.mServer = value; }
        }

        /// <summary>Folder of the running configuration; the Media folder lies in it (set on the root).</summary>
        public string BuildingFilePath
        {
            get { return MainNode.mBuildingFilePath; }
            set { MainNode.mBuildingFilePath = value; }
        }

        /// <summary>The children, as a copy (safe to change the tree while iterating it).</summary>
        public NodeHost[] Nodes
        {
            get { return GetChildren(); }
        }

        /// <summary>The children, as a copy.</summary>
        public NodeHost[] GetChildren()
        {
            lock (mNodes)
            {
                return mNodes.ToArray();
            }
        }

        /// <summary>The child at the index.</summary>
        public NodeHost GetChild(int index)
        {
            lock (mNodes)
            {
                return mNodes[index];
            }
        }

        /// <summary>Number of children.</summary>
        public int GetChildrenCount()
        {
            lock (mNodes)
            {
                return mNodes.Count;
            }
        }

        /// <summary>The node objects of the children that are of type T.</summary>
        public T[] GetChildrensNodeObjectsOfType<T>()
        {
            return GetChildren().Select(x => x.mNodeObject).OfType<T>().ToArray();
        }

        /// <summary>The children whose node object is of type T.</summary>
        public NodeHost[] GetChildrenOfType<T>()
        {
            return GetChildren().Where(x => x.mNodeObject is T).ToArray();
        }

        /// <summary>This host and all its descendants, parents first (the same as enumerating the host).</summary>
        public List<NodeHost> GetNodeWithDescendants()
        {
            return this.ToList();
        }

        /// <summary>The node objects of all descendants (not this node) that are of type T.</summary>
        public T[] GetDescendantsNodeObjectsOfType<T>()
        {
            return this.Skip(1).Select(x => x.mNodeObject).OfType<T>().ToArray();
        }

        /// <summary>
        /// Finds a node by path. relative: the path starts below this node (a full path of a
        /// descendant is also found; on the root, the root's own path finds the root). Otherwise the path
        /// starts below the root (a path naming only the root returns the root) and, when no
        /// such node exists, below this node. Null when not found.
        /// </summary>
        public NodeHost GetNode(string path, bool relative = false)
        {
            if (path == null)
            {
                return null;
            }

            if (relative)
            {
                // A full path of a descendant is accepted as well (e.g. a path a client got from this node); the root's own path names the root.
                string prefix = mParent == null ? null : Path + PathSeparator;
                return Find(path) ?? (prefix != null && path.StartsWith(prefix, StringComparison.Ordinal) ? Find(path.Substring(prefix.Length)) : null)
                    ?? (mParent == null && path == mName ? this : null);
            }

            NodeHost root = MainNode;
            if (path == root.mName)
            {
                return root;
            }

            return root.Find(path) ?? (root == this ? null : Find(path));
        }

        /// <summary>A node's name may hold '/' (a Matter "On/Off" cluster): the path is split at '\' first, then at '/' as well.</summary>
        private NodeHost Find(string path)
        {
            return Find(path, new[] { PathSeparator }) ?? Find(path, new[] { PathSeparator, '/' });
        }

        private NodeHost Find(string path, char[] separators)
        {
            NodeHost host = this;
            foreach (string name in path.Split(separators, StringSplitOptions.RemoveEmptyEntries))
            {
                host = host.GetChildren().FirstOrDefault(x => x.mName == name);
                if (host == null)
                {
                    return null;
                }
            }

            return host;
        }

        /// <summary>The node object at the path (see GetNode); null when not found.</summary>
        public NodeBase GetObject(string path)
        {
            return GetNode(path)?.mNodeObject;
        }

        /// <summary>The node object of the nearest ancestor of the given type; null when none.</summary>
        public NodeBase GetParentObject(Type type)
        {
            for (NodeHost host = mParent; host != null; host = host.mParent)
            {
                if (type.IsInstanceOfType(host.mNodeObject))
                {
                    return host.mNodeObject;
                }
            }

            return null;
        }

        /// <summary>
        /// Adds a new node under this one and returns its host; null when nodeObject is null. The
        /// name is made unique among the siblings by a number ("Lamps1"). The node's OnCreate
        /// runs; when this node is already initialised or started, so is the new one.
        /// </summary>
        public NodeHost AddSubnode(string name, NodeBase nodeObject)
        {
            if (nodeObject == null)
            {
                return null;
            }

            var host = new NodeHost(name, this, nodeObject);
            Attach(host, -1);
            try
            {
                nodeObject.Initialize();
            }
            catch (Exception ex)
            {
                host.Exception("Error creating node.", ex);
            }

            SendAdded(host);
            Activate(host);
            return host;
        }

        /// <summary>Adds a copy of the host (its node object and subtree) under this node and returns the copy.</summary>
        public NodeHost AddSubnodeCopy(NodeHost host)
        {
            NodeHost copy = BosSerializer.Clone(host);
            copy.mName = host.mName;
            copy.ClearIds();
            Attach(copy, -1);
            SendAdded(copy);
            Activate(copy);
            return copy;
        }

        /// <summary>
        /// Merges a tree into this node: each child of import is added, or, when a child of the
        /// same name exists, merged into it the same way; an existing node of the imported
        /// node's type takes the imported settings. Returns this host.
        /// </summary>
        public NodeHost ImportNode(NodeHost import)
        {
            foreach (NodeHost child in import.GetChildren())
            {
                NodeHost existing = GetNode(child.mName, true);
                if (existing == null)
                {
                    import.Detach(child);
                    child.ClearIds();
                    Attach(child, -1);
                    SendAdded(child);
                    Activate(child);
                }
                else
                {
                    if (existing.mNodeObject != null && child.mNodeObject != null && existing.mNodeObject.GetType() == child.mNodeObject.GetType())
                    {
                        foreach (PropertyInfo property in child.mNodeObject.GetSettingProperties().Where(p => p.CanRead && p.CanWrite))
                        {
                            property.SetValue(existing.mNodeObject, property.GetValue(child.mNodeObject, null), null);
                        }
                    }

                    existing.ImportNode(child);
                }
            }

            return this;
        }

        /// <summary>Replaces the children of this node by the children of import. Returns this host.</summary>
        public NodeHost ReplaceNode(NodeHost import)
        {
            foreach (NodeHost child in GetChildren())
            {
                child.Remove();
            }

            return ImportNode(import);
        }

        /// <summary>
        /// Removes the node and its subtree from the tree; running nodes are stopped, and the references to them left in
        /// the tree get TargetRemoved (their settings' change is raised). False for the root.
        /// </summary>
        public bool Remove()
        {
            NodeHost parent = mParent;
            if (parent == null)
            {
                return false;
            }

            ServerClient?.RemoveNode(Path);

            NodeHost root = MainNode;
            var removed = new HashSet<NodeHost>(this);
            parent.Detach(this);
            foreach (NodeHost host in this.Reverse())
            {
                host.StopNodeAsync();
            }

            foreach (var usage in root.FindUsages(removed).ToList())
            {
                usage.Reference.TargetRemoved();
                usage.Reference.Host?.ForcePropertyChange(usage.SettingName);
            }

            root.NodeRemoved?.Invoke(this);
            return true;
        }

        /// <summary>
        /// Moves the node under the node at parentPath (a path from the root, see GetNode) at the
        /// index (-1 or beyond the end: last). Returns true.
        /// </summary>
        public bool Move(string parentPath, int index)
        {
            NodeHost newParent = MainNode.GetNode(parentPath);
            if (newParent == null)
            {
                throw new ArgumentException($"Node '{parentPath}' not found.", nameof(parentPath));
            }

            ServerClient?.MoveNode(Path, parentPath, index);
            mParent?.Detach(this);
            lock (newParent.mNodes)
            {
                newParent.mNodes.Insert(index < 0 || index > newParent.mNodes.Count ? newParent.mNodes.Count : index, this);
            }

            mParent = newParent;
            return true;
        }

        /// <summary>Renames the node; when the name changes, OnRenamed tells the node object and the references to it.</summary>
        public bool Rename(string name)
        {
            if (mName == name)
            {
                return true;
            }

            ServerClient?.RenameNode(Path, name);
            mName = name;
            OnRenamed();
            return true;
        }

        private void Attach(NodeHost host, int index)
        {
            lock (mNodes)
            {
                host.mName = ConfigurationValidators.GetUniqueName(this, host.mName);
                mNodes.Insert(index < 0 || index > mNodes.Count ? mNodes.Count : index, host);
            }

            host.mParent = this;
            host.mNodeObject?.SetHost(host);
            NodeHost root = MainNode;
            foreach (NodeHost node in host)
            {
                if (node.mId == 0)
                {
                    node.mId = root.NextId();
                }
            }

            root.NodeAdded?.Invoke(host);
        }

        private void Detach(NodeHost host)
        {
            lock (mNodes)
            {
                mNodes.Remove(host);
            }
        }

        /// <summary>Initialises and starts a node added under this one as far as this node already is.</summary>
        private void Activate(NodeHost host)
        {
            if (mInitialized)
            {
                host.InitTree();
            }

            if (mStarted)
            {
                host.StartTreeAsync().ContinueWith(t => host.Exception("Error starting node.", t.Exception), TaskContinuationOptions.OnlyOnFaulted);
            }
        }

        private long NextId()
        {
            if (mLastId == 0)
            {
                mLastId = this.Max(x => x.mId);
            }

            return ++mLastId;
        }

        private void AssignMissingIds()
        {
            var seen = new HashSet<long>();
            foreach (NodeHost host in this)
            {
                if (host.mId == 0 || !seen.Add(host.mId))
                {
                    host.mId = 0;
                }
            }

            foreach (NodeHost host in this.Where(x => x.mId == 0).ToList())
            {
                host.mId = NextId();
            }
        }

        private void ClearIds()
        {
            foreach (NodeHost host in this)
            {
                host.mId = 0;
            }
        }

        /// <summary>This host and all its descendants, parents before children (a snapshot).</summary>
        public IEnumerator<NodeHost> GetEnumerator()
        {
            var list = new List<NodeHost>();
            var stack = new Stack<NodeHost>();
            stack.Push(this);
            while (stack.Count > 0)
            {
                NodeHost host = stack.Pop();
                list.Add(host);
                NodeHost[] children = host.GetChildren();
                for (int i = children.Length - 1; i >= 0; i--)
                {
                    stack.Push(children[i]);
                }
            }

            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            return Path;
        }

        #endregion

        #region Lifecycle

        /// <summary>Raised on the root when a property of any node in the tree changed.</summary>
        public event EventHandler<NodePropertyChangedEventArgs> NodePropertyChanged;

        /// <summary>Raised on the root when a node (with its subtree) was added to the tree.</summary>
        public event Action<NodeHost> NodeAdded;

        /// <summary>Raised on the root when a node (with its subtree) was removed from the tree.</summary>
        public event Action<NodeHost> NodeRemoved;

        /// <summary>True after the node's OnInit ran.</summary>
        public bool Initialized
        {
            get { return mInitialized; }
        }

        /// <summary>True while the node is started.</summary>
        public bool Started
        {
            get { return mStarted; }
        }

        /// <summary>
        /// Initialises this node and its subtree in tree order (parents first): a loaded node gets OnConvert,
        /// then every node Init (its HostObject settings are attached, then OnInit). Nodes added
        /// during the pass are initialised too. An error is reported and stops only its node.
        /// </summary>
        public void InitTree()
        {
            InitSubtree(this);
        }

        private void InitSubtree(NodeHost top)
        {
            if (!mInitialized && IsInTreeOf(top))
            {
                InitNode();
            }

            // The children are read after OnInit, so the nodes it added are included.
            foreach (NodeHost child in GetChildren())
            {
                child.InitSubtree(top);
            }
        }

        private bool IsInTreeOf(NodeHost ancestor)
        {
            for (NodeHost host = this; host != null; host = host.mParent)
            {
                if (host == ancestor)
                {
                    return true;
                }
            }

            return false;
        }

        private void InitNode()
        {
            mInitialized = true;
            if (mNodeObject == null)
            {
                return;
            }

            try
            {
                foreach (string error in mNodeObject.LoadErrors)
                {
                    Message(MessageType.Warning, "Setting not loaded: " + error);
                }

                mNodeObject.LoadErrors.Clear();
                if (mNodeObject.Loaded)
                {
                    mNodeObject.OnConvert();
                }

                mNodeObject.Init(this, null);
            }
            catch (Exception ex)
            {
                Exception("Error initialising node.", ex);
            }
        }

        /// <summary>
        /// Starts this node and its subtree, parents first, one after the other (OnStartAsync).
        /// Nodes that are not yet initialised are initialised first. An error is reported and
        /// stops only its node.
        /// </summary>
        public async Task StartTreeAsync()
        {
            InitTree();
            foreach (NodeHost host in this)
            {
                if (host.IsInTreeOf(this))
                {
                    await host.ChangeStateAsync(true, false);
                }
            }
        }

        /// <summary>Stops this node and its subtree, children first (OnStopAsync). Errors are reported.</summary>
        public async Task StopTreeAsync()
        {
            foreach (NodeHost host in this.Reverse())
            {
                await host.StopNodeAsync();
            }
        }

        private Task StopNodeAsync()
        {
            return ChangeStateAsync(false, false);
        }

        /// <summary>
        /// Starts (start) or stops the node when it is not yet in that state; with restart, a
        /// started node is stopped and started again. One change runs at a time per node, so a
        /// restart and a stop of the tree can't overlap. With init, a restarted node is initialised
        /// again between stop and start, its OnInit taking its current values (not the loaded ones).
        /// set runs after the stop (at once when there is none), so the node stops as it ran.
        /// Errors are reported.
        /// </summary>
        private async Task ChangeStateAsync(bool start, bool restart, bool init = false, Action set = null)
        {
            await mLifecycleLock.WaitAsync().ConfigureAwait(false);
            try
            {
                if (restart ? !mStarted : mStarted == start)
                {
                    set?.Invoke();
                    return;
                }

                if (mStarted)
                {
                    mStarted = false;
                    await RunAsync(() => mNodeObject?.StopAsync(), "Error stopping node.");
                    set?.Invoke();
                    if (init && mNodeObject != null)
                    {
                        mNodeObject.SavedValues.Clear();
                        await RunAsync(() => { mNodeObject.Init(this, null); return null; }, "Error initialising node.");
                    }
                }

                if (start || restart)
                {
                    mStarted = true;
                    await RunAsync(() => mNodeObject?.StartAsync(), "Error starting node.");
                }
            }
            finally
            {
                mLifecycleLock.Release();
            }
        }

        private async Task RunAsync(Func<Task> action, string error)
        {
            try
            {
                Task task = action();
                if (task != null)
                {
                    await task;
                }
            }
            catch (Exception ex)
            {
                Exception(error, ex);
            }
        }

        /// <summary>Calls MinuteTick on every started node of the subtree. Errors are reported.</summary>
        public void MinuteTickTree(DateTime time)
        {
            ForEachStarted(node => node.MinuteTick(time), "Error in minute tick.");
        }

        /// <summary>Calls ClockSentBackInTime on every started node of the subtree. Errors are reported.</summary>
        public void ClockSentBackInTimeTree(DateTime currentTime)
        {
            ForEachStarted(node => node.ClockSentBackInTime(currentTime), "Error handling clock change.");
        }

        private void ForEachStarted(Action<NodeBase> action, string error)
        {
            foreach (NodeHost host in this.Where(x => x.mStarted && x.mNodeObject != null))
            {
                try
                {
                    action(host.mNodeObject);
                }
                catch (Exception ex)
                {
                    host.Exception(error, ex);
                }
            }
        }

        /// <summary>Calls RegisterTranslations on this node and all its descendants.</summary>
        public void RegisterTranslations()
        {
            foreach (NodeHost host in this)
            {
                host.mNodeObject?.RegisterTranslations();
            }
        }

        #endregion

        #region Settings, values and functions

        /// <summary>Raises the change of the property, for a value changed in place (its setter did not run).</summary>
        public void ForcePropertyChange(string propertyName)
        {
            mNodeObject?.RaisePropertyChanged(propertyName);
        }

        /// <summary>Called by the node object when one of its properties changed.</summary>
        internal void OnNodePropertyChanged(string propertyName)
        {
            RecordChange(propertyName);
            MainNode.NodePropertyChanged?.Invoke(this, new NodePropertyChangedEventArgs(this, propertyName));
        }

        /// <summary>
        /// The value stored for the node's value of this name when the configuration was loaded,
        /// converted to the property's type (or defaultValue's type); defaultValue when none was stored.
        /// </summary>
        public object GetSavedValue(string name, object defaultValue)
        {
            if (mNodeObject == null || !mNodeObject.SavedValues.TryGetValue(name, out object value))
            {
                return defaultValue;
            }

            Type type = mNodeObject.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance)?.PropertyType ?? defaultValue?.GetType();
            try
            {
                return BosSerializer.ConvertValue(value, type);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>The current value of the node's [NodeValue] property of this name.</summary>
        public object GetValue(string name)
        {
            return mNodeObject.GetValue(GetProperty(name, typeof(NodeValueAttribute)));
        }

        /// <summary>Sets the node's [NodeValue] property of this name (the value is converted to its type).</summary>
        public void SetValue(string name, object value)
        {
            SetProperty(GetProperty(name, typeof(NodeValueAttribute)), value);
        }

        /// <summary>The current value of the node's [NodeSetting] property of this name.</summary>
        public object GetSetting(string name)
        {
            return GetProperty(name, typeof(NodeSettingAttribute)).GetValue(mNodeObject, null);
        }

        /// <summary>
        /// Sets the node's [NodeSetting] property of this name (the value is converted to its
        /// type). With restart, a started node whose setting has NodeSetting.Restart is first
        /// stopped as it ran (on the old value), then set, initialised again (the objects in its settings
        /// and OnInit, which builds e.g. a device's driver from the new setting) and started (in the
        /// background; errors are reported).
        /// Returns the setting as the node now holds it.
        /// </summary>
        public object SetSetting(string name, object value, bool restart = true)
        {
            PropertyInfo property = GetProperty(name, typeof(NodeSettingAttribute));
            ServerClient?.SetSetting(Path, name, value);
            // A start, stop or restart under way (the lock held) may leave the node started: it decides once it ends.
            if (restart && (mStarted || mLifecycleLock.CurrentCount == 0) && property.GetCustomAttribute<NodeSettingAttribute>(true).Restart)
            {
                var set = new Task(() => SetProperty(property, value));
                Task.Run(() => ChangeStateAsync(false, true, true, set.RunSynchronously));
                set.GetAwaiter().GetResult();
            }
            else
            {
                SetProperty(property, value);
            }

            return property.GetValue(mNodeObject, null);
        }

        /// <summary>Stops the node (not its children) and starts it again, when it is started. Errors are reported.</summary>
        public Task RestartAsync()
        {
            return ChangeStateAsync(false, true);
        }

        private PropertyInfo GetProperty(string name, Type attribute)
        {
            PropertyInfo property = mNodeObject?.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property == null || !property.IsDefined(attribute, true))
            {
                throw new ArgumentException($"{Path} has no {attribute.Name.Replace("Attribute", "")} '{name}'.", nameof(name));
            }

            return property;
        }

        private void SetProperty(PropertyInfo property, object value)
        {
            try
            {
                property.SetValue(mNodeObject, BosSerializer.ConvertValue(value, property.PropertyType), null);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }

        /// <summary>
        /// Calls the node's [NodeFunction] method of this name whose parameters fit the arguments
        /// (each converted to its parameter's type; missing optional ones take their defaults) and
        /// returns its result (a Task for async functions; see CallFunctionAsync).
        /// </summary>
        public object CallFunction(string name, params object[] args)
        {
            args = args ?? new object[0];
            if (ServerClient != null)
            {
                // In the configurator the function runs on the server's node.
                return ServerClient.CallFunction(Path, name, args);
            }

            // The parts' configurator panels write their errors to the node's debug log as a function (WriteDebug(source, text)).
            MethodInfo method = mNodeObject?.GetFunctionMethods().Append(typeof(NodeBase).GetMethod(nameof(NodeBase.WriteDebug), new[] { typeof(Log.Data.DebugLogSourceType), typeof(string) }))
                .Where(m => m.Name == name)
                .FirstOrDefault(m => m.GetParameters().Length >= args.Length && m.GetParameters().Skip(args.Length).All(p => p.IsOptional));
            if (method == null)
            {
                throw new MissingMethodException($"{Path} has no function '{name}' taking {args.Length} arguments.");
            }

            ParameterInfo[] parameters = method.GetParameters();
            var values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                values[i] = i < args.Length ? BosSerializer.ConvertValue(args[i], parameters[i].ParameterType) : parameters[i].DefaultValue;
            }

            try
            {
                return method.Invoke(mNodeObject, values);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        /// <summary>Calls a function like CallFunction and, when it returns a Task, awaits it and returns its result.</summary>
        public async Task<object> CallFunctionAsync(string name, params object[] args)
        {
            object result = CallFunction(name, args);
            if (result is Task task)
            {
                await task.ConfigureAwait(false);
                Type type = task.GetType();
                return type.IsGenericType && type.GetGenericArguments()[0].Name != "VoidTaskResult" ? type.GetProperty("Result").GetValue(task, null) : null;
            }

            return result;
        }

        #endregion

        #region Messages

        /// <summary>Writes a message about this node to the device log.</summary>
        public void Message(MessageType type, string text)
        {
            Server?.LogDeviceMessage(type, mNodeObject?.GetType().Assembly.GetName().Name ?? "", Path, text);
        }

        /// <summary>Reports an error of this node: the exception (when given) to the server's exception log, else the text to the device log.</summary>
        public void Exception(string text, Exception exception = null)
        {
            if (exception != null)
            {
                if (Server != null)
                {
                    Server.Exception(exception, Path + ": " + text);
                }
                else
                {
                    Console.WriteLine(Path + ": " + text + " " + exception);
                }
            }
            else
            {
                Message(MessageType.Exception, text);
            }
        }

        #endregion

        #region Serialization

        /// <summary>Loads a host with its node object and subtree.</summary>
        protected NodeHost(SerializationInfo info, StreamingContext context)
        {
            mName = info.GetString("Name");
            mId = info.GetInt64("Id");
            string typeName = info.GetString("Type");
            mNodeObject = LoadNodeObject(typeName, type => info.GetValue("NodeObject", type), () => BosSerializer.GetRawValue(info, "NodeObject"));
            mNodeObject?.SetHost(this);
            var nodes = (List<NodeHost>)info.GetValue("Nodes", typeof(List<NodeHost>)) ?? new List<NodeHost>();
            foreach (NodeHost node in nodes.Where(x => x != null))
            {
                AddLoaded(node);
            }
        }

        /// <summary>
        /// Reads a stored node object of the named type. When the type can't be loaded or its
        /// data can't be read, a BosSerializer.UnresolvedNodeType node keeping the raw data is
        /// returned instead (when none is set, the error is thrown).
        /// </summary>
        internal static NodeBase LoadNodeObject(string typeName, Func<Type, object> read, Func<string> rawJson)
        {
            try
            {
                Type type = BosSerializer.ResolveType(typeName);
                if (type == null)
                {
                    throw new SerializationException($"Type '{typeName}' not found.");
                }

                return (NodeBase)read(type);
            }
            catch (Exception) when (BosSerializer.UnresolvedNodeType != null)
            {
                var node = (NodeBase)Reflector.CreateInstance(BosSerializer.UnresolvedNodeType);
                ((IUnresolvedNode)node).UnresolvedNodeObject = BosSerializer.PackUnresolved(typeName, rawJson());
                return node;
            }
        }

        /// <summary>Adds a loaded host (with its ids) as last child while a tree is read, without events or lifecycle.</summary>
        internal void AddLoaded(NodeHost host)
        {
            lock (mNodes)
            {
                mNodes.Add(host);
            }

            host.mParent = this;
        }

        /// <summary>Stores the name, id, node object (with its type name) and children.</summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", mName);
            info.AddValue("Id", mId);
            if (mNodeObject is IUnresolvedNode unresolved && !string.IsNullOrEmpty(unresolved.UnresolvedNodeObject))
            {
                BosSerializer.UnpackUnresolved(unresolved.UnresolvedNodeObject, out string typeName, out string rawJson);
                info.AddValue("Type", typeName);
                BosSerializer.AddRawValue(info, "NodeObject", rawJson);
            }
            else
            {
                info.AddValue("Type", BosSerializer.GetTypeName(mNodeObject?.GetType()));
                info.AddValue("NodeObject", mNodeObject, typeof(NodeBase));
            }

            info.AddValue("Nodes", GetChildren().ToList(), typeof(List<NodeHost>));
        }

        #endregion
    }
}
