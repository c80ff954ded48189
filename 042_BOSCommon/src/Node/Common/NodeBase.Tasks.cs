using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Node.Attributes;

namespace BOSCommon.Node.Common
{
    public partial class NodeBase
    {
        [NonSerialized]
        private Dictionary<string, object> mPropertyValues;

        /// <summary>
        /// The value a property keeps with Set (a property without its own field); the type's
        /// default until it is set.
        /// </summary>
        protected T Get<T>([CallerMemberName] string propertyName = null)
        {
            if (mPropertyValues != null && mPropertyValues.TryGetValue(propertyName, out object value) && value is T typed)
            {
                return typed;
            }
            return default;
        }

        /// <summary>
        /// Keeps the property's value (see Get) and raises its change.
        /// </summary>
        protected void Set<T>(T value, [CallerMemberName] string propertyName = null)
        {
            (mPropertyValues ??= new Dictionary<string, object>())[propertyName] = value;
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// The node's type by name and its display name.
        /// </summary>
        public NodeTypeData TypeData
        {
            get
            {
                return new NodeTypeData
                {
                    Type = BosSerializer.GetTypeName(GetType()),
                    DisplayName = NodeTypeInfo.GetNodeTypeInfo(GetType()).DisplayName,
                };
            }
        }

        /// <summary>
        /// Called after the node's host was renamed, so a node that shows its name (a theme panel's
        /// text) can follow it.
        /// </summary>
        public virtual void Rename()
        {
        }

        /// <summary>
        /// Opens the node's own database connections again after DisconnectDatabase (nodes that log
        /// to a database override it).
        /// </summary>
        public virtual void ConnectDatabase()
        {
        }

        /// <summary>
        /// Stops what the node is running (a program's commands, a scene's sequence); nodes that run
        /// something override it.
        /// </summary>
        protected virtual void OnAbort()
        {
        }

        /// <summary>
        /// True for a node that raises its own change notifications for values it changes in place
        /// (scenes, variable groups), so they need no extra notification.
        /// </summary>
        public virtual bool IsFodySpecial()
        {
            return false;
        }

        /// <summary>
        /// The [NodeValue] of this name with its current value; null when the node has none.
        /// </summary>
        public NodeValueData GetValueData(string name)
        {
            foreach (var property in GetValueProperties())
            {
                if (property.Name == name)
                {
                    return new NodeValueData(property, this);
                }
            }
            return null;
        }

        /// <summary>
        /// The [NodeFunction] of this name; null when the node has none.
        /// </summary>
        public NodeFunctionData GetFunctionData(string name)
        {
            foreach (var method in GetFunctionMethods())
            {
                if (method.Name == name)
                {
                    return new NodeFunctionData(method);
                }
            }
            return null;
        }

        /// <summary>
        /// Announces a value whose field was written directly (its setter, with its side effects,
        /// did not run): clients and references see the change.
        /// </summary>
        protected void ValueChanged(string name, object value)
        {
            OnPropertyChanged(name);
        }

        /// <summary>
        /// Sets the node's [NodeValue] of this name (converted to its type) through its host.
        /// </summary>
        public void SetValue(string name, object value)
        {
            Host.SetValue(name, value);
        }

        /// <summary>
        /// Sets a setting through the node's host, restarting the node when the setting asks for it.
        /// </summary>
        public void SetSetting(string name, object value)
        {
            Host.SetSetting(name, value);
        }
    }
}
