/*
 * Holds a variable group's settings: its name, icon, list of values and a rename flag. OnCreate
 * gives each one a non-null or false default. IconList builds image references from the children
 * of the building's "General\\Files\\Images\\Scenes" node each time it is read. ConvertValues
 * takes the name, icon and value list from another instance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.Object.Attributes;
using BOSCommon.References;

namespace RenriLia.Tasks.Common.VariableGroup
{
    [Serializable]
    public class VariableGroupParameters : HostObject
    {
        #region variables
        private string groupName;
        private ImageReference icon;
        private List<VariableGroupValue> values;
        private bool allowGroupRename;

        #endregion

        #region constructor
        public VariableGroupParameters()
        {
        }

        public VariableGroupParameters(SerializationInfo info, StreamingContext contex)
            : base(info, contex)
        {
        }

        #endregion

        protected override void OnCreate()
        {
            base.OnCreate();
            GroupName = "";
            Icon = new ImageReference();
            Values = new List<VariableGroupValue>();
            AllowGroupRename = false;
        }

        #region properties
        [SettingInfo(FodyInclude = true)]
        public string GroupName
        {
            get => groupName;
            set
            {
                groupName = value;
                OnPropertyChanged("GroupName");
            }
        }

        [SettingInfo(FodyInclude = true)]
        public ImageReference Icon
        {
            get => icon;
            set
            {
                icon = value;
                OnPropertyChanged("Icon");
            }
        }

        [SettingInfo(FodyInclude = true)]
        public List<VariableGroupValue> Values
        {
            get => values;
            set
            {
                values = value;
                OnPropertyChanged("Values");
            }
        }

        [SettingInfo(FodyInclude = true)]
        public bool AllowGroupRename
        {
            get => allowGroupRename;
            set
            {
                allowGroupRename = value;
                OnPropertyChanged("AllowGroupRename");
            }
        }

        /// <summary>
        /// Rebuilt on every read, and empty when there is no host.
        /// </summary>
        public List<ImageReference> IconList
        {
            get
            {
                List<ImageReference> result = new List<ImageReference>();

                if (Host == null)
                {
                    return result;
                }

                try
                {
                    NodeHost hostImages = Host.BuildingNode.GetNode("General\\Files\\Images\\Scenes", true);
                    if (hostImages != null)
                    {
                        foreach (NodeHost sceneIcon in hostImages.GetChildren())
                        {
                            // The images folder prefix is removed, so
                            // "General\\Files\\Images\\Scenes\\Lamp" becomes "Scenes\\Lamp".
                            ImageReference iref = new ImageReference(sceneIcon.Path.Replace("General\\Files\\Images\\", ""));
                            // Each reference is initialised with this object's host before it is
                            // added.
                            iref.Init(Host, null);
                            result.Add(iref);
                        }
                    }
                }
                catch (Exception) { }

                return result;
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// The Values list is taken by reference, so after this call both objects share one list.
        /// AllowGroupRename is not copied.
        /// </summary>
        public void ConvertValues(VariableGroupParameters groupParameters)
        {
            GroupName = groupParameters.GroupName;
            Icon = groupParameters.Icon;
            Values = groupParameters.Values;
        }
        #endregion
    }
}
