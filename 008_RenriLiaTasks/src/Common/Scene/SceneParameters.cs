/*
 * Holds the settings of one scene as a serializable HostObject: a name, an icon, a list of
 * SceneValue entries and a rename flag. Each setter raises OnPropertyChanged with the property's
 * own name. OnCreate gives every field a non-null default for new objects, and IconList builds a
 * new icon list from the host's scene image folder each time it is read. ConvertValues merges a
 * stored scene into this object's live values entry by entry, while ConvertValues2 simply takes
 * over the stored name, icon and list.
 */
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using BOSCommon.ValueTypes;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RenriLia.Tasks.Common.Scene
{
    /// <summary>
    /// Scene parameters.
    /// </summary>
    [Serializable]
    public class SceneParameters : HostObject
    {
        private string mSceneName;
        [SettingInfo(FodyInclude = true)]
        public string SceneName
        {
            get
            {
                return mSceneName;
            }
            set
            {
                mSceneName = value;
                OnPropertyChanged(nameof(SceneName));
            }
        }

        private ImageReference mIcon;
        [SettingInfo(FodyInclude = true)]
        public ImageReference Icon
        {
            get
            {
                return mIcon;
            }
            set
            {
                mIcon = value;
                OnPropertyChanged(nameof(Icon));
            }
        }

        /// <summary>
        /// This is being used on client.
        /// </summary>
        public List<ImageReference> IconList
        {
            get
            {
                var result = new List<ImageReference>();
                // Without a host there is no building node to search, so an empty list is returned
                // rather than null.
                if (Host == null) return result;
                try
                {
                    NodeHost scenesFolderNode = Host.BuildingNode.GetNode(@"General\Files\Images\Scenes", true);
                    if (scenesFolderNode != null)
                    {
                        foreach (var iconFile in scenesFolderNode.GetChildren())
                        {
                            // Paths become relative to the images folder, e.g. a child at
                            // General\Files\Images\Scenes\Lamp is referenced as Scenes\Lamp.
                            string path = iconFile.Path.Replace(@"General\Files\Images\", "");
                            ImageReference ir = new(path);
                            ir.Init(Host, null);
                            result.Add(ir);
                        }
                    }
                }
                catch (Exception)
                {
                }
                // If any exception occurs while reading the folder, the icons collected before it
                // are still returned, which may be none.
                return result;
            }
        }

        private List<SceneValue> mValues;
        [SettingInfo(FodyInclude = true)]
        public List<SceneValue> Values
        {
            get
            {
                return mValues;
            }
            set
            {
                mValues = value;
                OnPropertyChanged(nameof(Values));
            }
        }

        private bool mAllowSceneRename;
        [SettingInfo(FodyInclude = true)]
        public bool AllowSceneRename
        {
            get
            {
                return mAllowSceneRename;
            }
            set
            {
                mAllowSceneRename = value;
                OnPropertyChanged(nameof(AllowSceneRename));
            }
        }

        /// <summary>
        /// Construct the SceneParameters
        /// </summary>
        public SceneParameters()
        {
        }

        /// <summary>
        /// Construct the SceneParameters
        /// </summary>
        /// <param name="info"></param>
        /// <param name="contex"></param>
        public SceneParameters(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            // New objects get an empty name, an empty icon reference and an empty list, so
            // ConvertValues and other callers can iterate Values without a null check.
            SceneName = "";
            Icon = new ImageReference();
            Values = new List<SceneValue>();
            AllowSceneRename = false;
        }

        /// <summary>
        /// Convert values from located scene to be presentable for the scene editor.
        /// </summary>
        /// <param name="settings"></param>
        public void ConvertValues(SceneParameters settings)
        {
            SceneName = settings.SceneName;
            Icon = settings.Icon;
            // Entries are paired by position: the entry at index i here is matched with
            // settings.Values[i], so settings must hold at least as many entries in the same
            // order. An entry whose ObjectName differs from its partner keeps its current Enabled
            // and Value.
            foreach (var value in this.Values)
            {
                SceneValue storedValue = settings.Values[Values.IndexOf(value)];
                if (value.Reference.ObjectName == storedValue.Reference.ObjectName)
                {
                    value.Enabled = storedValue.Enabled;
                    // For enums, the live reference's StatusValues are kept and only the stored
                    // Mode is carried over, so the available statuses reflect the current object
                    // rather than the saved one.
                    if (value.Reference.PropertyType == typeof(BOSEnum))
                    {
                        BOSEnum liveEnum;
                        liveEnum = (BOSEnum)value.Reference.Value;
                        BOSEnum storedEnum;
                        storedEnum = (BOSEnum)storedValue.Value;
                        
                        value.Value = new BOSEnum() { StatusValues = liveEnum.StatusValues, Mode = storedEnum.Mode };
                    }
                    else if (value.Reference.PropertyType != null)
                    {
                        try
                        {
                            // ChangeType cannot target Nullable<T>, so the underlying type is
                            // used; e.g. a stored long 5 for an int? property becomes int 5.
                            var t = Nullable.GetUnderlyingType(value.Reference.PropertyType) ?? value.Reference.PropertyType;
                            value.Value = Convert.ChangeType(storedValue.Value, t);
                        }
                        catch (Exception)
                        {
                            // If conversion throws, the value falls back to a new default instance
                            // of the property type, e.g. 0 for an int property.
                            value.Value = Activator.CreateInstance(value.Reference.PropertyType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Convert values from located scene to be presentable for the scene editor.
        /// </summary>
        /// <param name="settings"></param>
        public void ConvertValues2(SceneParameters settings)
        {
            SceneName = settings.SceneName;
            Icon = settings.Icon;

            // This assigns the same list object, so later edits made through either
            // SceneParameters are seen by both.
            Values = settings.Values;
        }
    }
}
