/*
 * Abstract node that combines several referenced values into one group value. While running, it
 * listens to the PropertyChanged event of each enabled value's reference, and every change calls
 * SetGroupValue, which subclasses override to compute the result. Settings are exchanged through
 * GetSettings and two setters: the client path only swaps the values, while the config path stops
 * and restarts the parameters object around the swap. It also reports numeric limits for "Value"
 * as the overlap of all enabled references' ranges. During OnInit a flag suppresses the
 * empty-group warnings.
 */
using RenriLia.Tasks.Common.VariableGroup;
using System.Runtime.Serialization;
using BOSCommon;
using BOSCommon.Log.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Interfaces;
using BOSCommon.Object.Attributes;
using BOSCommon.Object.Namespace;
using BOSCommon.References;
using BOSCommon.References.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BOSCommon.Node.Object;

namespace RenriLia.Tasks.Common.VariableGroup
{
    public abstract class VariableGroup : NodeBase, IValueLimitsProvider
    {
        #region variables
        private VariableGroupParameters groupParameters;
        private bool allowGroupRename = false;
        private string groupName;
        private ImageReference icon;

        /// <summary>
        /// True only inside OnInit, so SetGroupValue calls made there don't log the missing or
        /// disabled values warnings.
        /// </summary>
        private bool mInitializing;
        #endregion

        #region properties
        [NodeSetting(DisplayName = "List", Description = "Group parameters.", ConfigControl = "Tasks.Config.VariableGroupCommandEditors.VariableGroupListControl")]
        public VariableGroupParameters GroupParameters
        {
            get => groupParameters;
            set
            {
                groupParameters = value;
                OnPropertyChanged("GroupParameters");
            }
        }


        [NodeSetting(DisplayName = "Allow Group Rename", Category = "Rename", Description = "Enables renaming of group on the client.", Hidden = true)]
        public bool AllowGroupRename
        {
            get => allowGroupRename;
            set
            {
                allowGroupRename = value;
                OnPropertyChanged("AllowGroupRename");
            }
        }

        [NodeValue(DisplayName = "Group Name", Description = "Group name displayed in Client", Hidden = true, ReadOnly = true)]
        public string Name
        {
            get => groupName;
            set
            {
                groupName = value;
                OnPropertyChanged("Name");
            }
        }

        [NodeValue(Hidden = true)]
        public ImageReference Icon
        {
            get => icon;
            set
            {
                icon = value;
                OnPropertyChanged("Icon");
            }
        }

        /// <summary>
        /// Null when GetGroupType returns null.
        /// </summary>
        [NodeValue(Hidden = true)]
        public string ValueTypeString => ValueType?.ToString();

        public Type ValueType => GetGroupType();
        #endregion

        #region constructor
        public VariableGroup()
        {
        }

        public VariableGroup(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        #endregion

        protected override void OnCreate()
        {
            base.OnCreate();

            GroupParameters = new VariableGroupParameters();
        }


        #region methods
        [NodeFunction(Hidden = true)]
        public VariableGroupParameters GetSettings()
        {
            // The current Name and Icon are written into the live parameters object, and that same
            // instance is returned, not a copy.
            GroupParameters.GroupName = Name;
            GroupParameters.Icon = Icon;

            return GroupParameters;
        }

        /// <summary>
        /// A client update: the values are replaced without restarting the parameters, and the
        /// group listens to the new references instead of the old ones. Init is given null rather than this group.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void SetSettingsClient(VariableGroupParameters settings)
        {
            // Handlers are removed from every value, enabled or not, because ConvertValues
            // replaces the whole value list.
            foreach (VariableGroupValue value in GroupParameters.Values)
            {
                value.Reference.PropertyChanged -= Reference_PropertyChanged;
            }

            GroupParameters.ConvertValues(settings);
            GroupParameters.Init(Host, null);

            foreach (VariableGroupValue value in GroupParameters.Values)
            {
                // Only enabled values are listened to, matching OnStartAsync.
                if (value.Enabled)
                {
                    value.Reference.PropertyChanged += Reference_PropertyChanged;
                }
            }

            SetGroupValue();

            Host.ForcePropertyChange("GroupParameters");

            // Name and Icon are taken from the incoming settings after ConvertValues copied them
            // into GroupParameters.
            Name = GroupParameters.GroupName;
            Icon = GroupParameters.Icon;
        }

        /// <summary>
        /// Unlike the client path, the parameters object is aborted and stopped before the swap,
        /// initialised with this group, then started again. The caller blocks on both stop and
        /// start.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void SetSettingsConfig(VariableGroupParameters settings)
        {
            foreach (VariableGroupValue value in GroupParameters.Values)
            {
                value.Reference.PropertyChanged -= Reference_PropertyChanged;
            }

            GroupParameters.HostAbort();
            GroupParameters.HostStopAsync().GetAwaiter().GetResult();
            GroupParameters.ConvertValues(settings);
            GroupParameters.Init(Host, this);
            GroupParameters.HostStartAsync().GetAwaiter().GetResult();
            SetGroupValue();

            Host.ForcePropertyChange("GroupParameters");

            Name = GroupParameters.GroupName;
            Icon = GroupParameters.Icon;

            foreach (VariableGroupValue value in GroupParameters.Values)
            {
                if (value.Enabled)
                {
                    value.Reference.PropertyChanged += Reference_PropertyChanged;
                }
            }
        }

        public bool TryGetValueLimits(string valueName, out double min, out double max)
        {
            // Start from the widest range so each enabled value's limits can only narrow it.
            min = double.MinValue;
            max = double.MaxValue;

            if (valueName != "Value")
                return false;

            bool hasLimits = false;

            // Limits are intersected. Example: ranges 0..100 and 10..50 give min 10 and max 50 and
            // return true; 0..10 and 20..30 give min 20 and max 10 and return false.
            foreach (VariableGroupValue value in GroupParameters.Values)
            {
                if (!value.Enabled)
                    continue;

                NodeValueData data = value.Reference?.ValueData;

                if (data != null && data.HasMinMax())
                {
                    min = Math.Max(min, data.MinValue);
                    max = Math.Min(max, data.MaxValue);
                    hasLimits = true;
                }
            }

            // False both when no enabled reference has limits and when the ranges don't overlap.
            return hasLimits && min <= max;
        }

        protected override void OnInit()
        {
            mInitializing = true;
            base.OnInit();

            SetGroupValue();

            // The rename flag is pushed into the parameters so GetSettings carries it to the
            // client.
            GroupParameters.AllowGroupRename = AllowGroupRename;

            mInitializing = false;
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            foreach (VariableGroupValue item in GroupParameters.Values)
            {
                if (item.Enabled)
                {
                    item.Reference.PropertyChanged += Reference_PropertyChanged;
                }
            }
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            // Every value is detached, since a value's Enabled flag may have changed since start.
            foreach (VariableGroupValue item in GroupParameters.Values)
            {
                item.Reference.PropertyChanged -= Reference_PropertyChanged;
            }
        }

        protected void Reference_PropertyChanged(string deviceName, string propertyName, object value)
        {
            SetGroupValue();
        }

        /// <summary>
        /// Returns false for an empty list or when no value is enabled, and logs the matching
        /// warning only outside OnInit.
        /// </summary>
        protected bool HasEnabledValues()
        {
            if (!GroupParameters.Values.Any())
            {
                if (!mInitializing)
                    NoValuesWarning();

                return false;
            }

            if (GroupParameters.Values.Where(v => v.Enabled).Any() == false)
            {
                if (!mInitializing)
                    NoEnabledValuesWarning();

                return false;
            }

            return true;
        }

        /// <summary>
        /// Empty by default; subclasses compute the group value here. It runs on init, after each
        /// settings change and on every reference change.
        /// </summary>
        protected virtual void SetGroupValue()
        {
        }

        public abstract Type GetGroupType();

        protected void NoValuesWarning()
        {
            // The warning uses Host.Path as its source and is skipped when the host has no server.
            Host?.Server?.LogDeviceMessage(MessageType.Warning, "BOSCommon", Host.Path, "Group contains no values.", null);
        }

        protected void NoEnabledValuesWarning()
        {
            Host.Server?.LogDeviceMessage(MessageType.Warning, "BOSCommon", Host.Path, "None of the values in group are enabled.", null);
        }
        #endregion
    }
}
