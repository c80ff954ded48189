/*
 * Exposes settings objects to a WinForms PropertyGrid by implementing ICustomTypeDescriptor, so
 * that each setting appears as its own grid row. GenericSettingsInfoGridAdapter finds its settings
 * by reflecting over the properties of any object that carry SettingInfoAttribute.
 * SettingsInfoGridAdapter wraps a NodeSettingData list that belongs to a NodeHost. On every
 * GetProperties call, each adapter drops hidden settings, settings whose filter property does not
 * match, and settings drawn by a custom config control, then reports an estimated height through
 * HeightChanged. Each nested descriptor's SetValue validates and stores the value, then raises
 * events that tell the grid to query the properties again. The static helpers recover the host,
 * config, panel or target objects from an ITypeDescriptorContext, for use by editors and
 * converters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using BOSCommon.Node.Attributes;
using BOSCommon.Object.Attributes;
using BOSConfig.Validators;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BOSConfig.Editors.Common.Config.SettingsAdapters
{
    /// <summary>
    /// ExpandableObjectConverter lets the adapter appear as an expandable node when it is nested in
    /// a grid.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GenericSettingsInfoGridAdapter : ICustomTypeDescriptor
    {
        /// <summary>
        /// Holds one entry per SettingInfoAttribute found on the selected object's properties, in
        /// the order reflection returned them; GetProperties, GetSettingData and
        /// GetObjectReferenceTypes all read this list.
        /// </summary>
        public List<SettingData> SettingList;

        /// <summary>
        /// The size passed is a pixel estimate: 16 per visible row plus 16 per distinct category,
        /// as computed at the end of GetProperties.
        /// </summary>
        public delegate void HeightChangedDelegate(int size);
        public event HeightChangedDelegate HeightChanged;

        public NodeHost Host { get; set; }

        /// <summary>
        /// Both counters are overwritten on every GetProperties call and are used only to compute
        /// the HeightChanged value.
        /// </summary>
        private int mVisibleCount = 0;
        private int mCategoryCount = 0;

        public object SelectedObject { get; set; }

        /// <summary>
        /// An empty string keeps the collapsed row of an expandable adapter free of the type name.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        public delegate void RefreshDelegate();

        /// <summary>
        /// Raised after a successful SetValue whenever any setting in the list has a filter
        /// property, so the grid re-runs GetProperties and re-evaluates which filtered rows are
        /// shown.
        /// </summary>
        public event RefreshDelegate Refresh;

        public delegate void UpdateDelegate();

        /// <summary>
        /// Raised after every SetValue that passes validation, before any Refresh.
        /// </summary>
        public event UpdateDelegate Update;

        /// <summary>
        /// selectedObject must not be null, because GetType is called on it; a property that
        /// carries several SettingInfoAttribute instances yields one entry per attribute, and
        /// inherited attributes are included.
        /// </summary>
        public GenericSettingsInfoGridAdapter(object selectedObject, NodeHost host)
        {
            Host = host;

            Type objType = selectedObject.GetType();

            List<SettingInfoInfo> nodeSettingInfo = new List<SettingInfoInfo>();

            foreach (PropertyInfo mi in objType.GetProperties())
            {
                foreach (Attribute att in mi.GetCustomAttributes(true))
                {
                    SettingInfoAttribute settingInfoAttribute = att as SettingInfoAttribute;

                    if (settingInfoAttribute != null)
                    {
                        SettingInfoInfo nsi = new SettingInfoInfo(mi.Name, settingInfoAttribute, mi);

                        nodeSettingInfo.Add(nsi);
                    }
                }
            }

            // Each entry is bound to selectedObject, so descriptors read and write through their
            // SettingData rather than through the component argument the grid passes.
            var sl = nodeSettingInfo.Select(nsi => new SettingData(nsi, selectedObject)).ToList();

            SettingList = sl;

            SelectedObject = selectedObject;
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        /// <summary>
        /// Returning the adapter itself makes it the owner of every descriptor; the descriptors
        /// ignore the component argument anyway.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        /// <summary>
        /// The grid gets no default property, so it has no row to preselect.
        /// </summary>
        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        /// <summary>
        /// The empty array passed here also becomes the base attribute set of every descriptor
        /// built by GetProperties.
        /// </summary>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return ((ICustomTypeDescriptor)this).GetProperties(new Attribute[0]);
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            ArrayList properties = new ArrayList();

            List<string> categoryList = new List<string>();

            mVisibleCount = 0;

            // This pass runs over every entry before any filtering, so the filter comparisons
            // below see values after UpdateValueFromPropertyInfo has run rather than values left
            // from an earlier pass.
            foreach (SettingData s in SettingList)
            {
                s.UpdateValueFromPropertyInfo();
            }

            foreach (SettingData nodeSettingInfo in SettingList)
            {
                // Password settings get a copy of the attribute array with
                // PasswordPropertyTextAttribute appended; because Array.Resize allocates a new
                // array, the caller's array is untouched and the other descriptors do not inherit
                // the masking.
                Attribute[] ats = attributes;
                if (nodeSettingInfo.PasswordField)
                    ats = AddCategory(attributes, new PasswordPropertyTextAttribute(true));

                // A descriptor is built for every entry, even one that the rules below then leave
                // out.
                DictionaryPropertyDescriptor dpd = new DictionaryPropertyDescriptor(nodeSettingInfo, nodeSettingInfo.Name, this, SettingList, ats);

                // Hidden settings are never shown. A setting with a filter property is shown only
                // when that setting's value matches FilterPropertyValue, whatever its
                // ConfigControl is. A setting without a filter property is shown only when it
                // names no ConfigControl.
                if (!nodeSettingInfo.Hidden)
                {
                    if (!string.IsNullOrEmpty(nodeSettingInfo.FilterPropertyName))
                    {
                        SettingData settingData = GetSettingData(nodeSettingInfo.FilterPropertyName);

                        // If the named filter setting does not exist or its value is null, the
                        // dependent setting is left out.
                        if (settingData?.Value != null)
                        {
                            // Enums are compared by integer value: a filter enum whose underlying
                            // value is 2 matches a FilterPropertyValue that converts to 2. Other
                            // types are compared as text, so a bool true matches a
                            // FilterPropertyValue of true, because both give "True".
                            if (settingData.Value is Enum)
                            {
                                if (Convert.ToInt32(settingData.Value) == Convert.ToInt32(nodeSettingInfo.FilterPropertyValue))
                                {
                                    properties.Add(dpd);
                                }
                            }
                            else
                            {
                                if (settingData.Value.ToString() == nodeSettingInfo.FilterPropertyValue.ToString())
                                    properties.Add(dpd);
                            }
                        }
                    }
                    else
                    {
                        // If there is no control type specified, then draw the default
                        if (string.IsNullOrEmpty(nodeSettingInfo.ConfigControl))
                        {
                            properties.Add(dpd);
                        }
                    }
                }

                // Categories are counted over all entries, including hidden and filtered ones. For
                // example, 3 visible rows in 2 categories plus a hidden entry in a third category
                // give (3 + 3) * 16 = 96.
                if (!categoryList.Contains(nodeSettingInfo.Category))
                {
                    categoryList.Add(nodeSettingInfo.Category);
                }
            }

            mVisibleCount = properties.Count;
            mCategoryCount = categoryList.Count;

            HeightChanged?.Invoke((mCategoryCount + mVisibleCount) * 16);

            return new PropertyDescriptorCollection((PropertyDescriptor[])properties.ToArray(typeof(PropertyDescriptor)));
        }

        /// <summary>
        /// Returns the first entry whose name matches exactly, or null when there is none.
        /// </summary>
        public SettingData GetSettingData(string name)
        {
            return SettingList.FirstOrDefault(si => si.Name == name);
        }

        /// <summary>
        /// Appends attrObj to a resized copy and returns that copy; callers must use the return
        /// value.
        /// </summary>
        private static Attribute[] AddCategory(Attribute[] attributes, Attribute attrObj)
        {
            Array.Resize(ref attributes, attributes.Length + 1);
            attributes[attributes.Length - 1] = attrObj;
            return attributes;
        }

        /// <summary>
        /// Represents one setting as a grid row. Reads and writes go to mSettingInfo, mList is the
        /// whole setting list used to decide whether a refresh is needed, and mParent supplies Host
        /// and the events.
        /// </summary>
        private class DictionaryPropertyDescriptor : PropertyDescriptor
        {
            private readonly SettingData mSettingInfo;

            private readonly List<SettingData> mList;

            private readonly GenericSettingsInfoGridAdapter mParent;

            /// <summary>
            /// The key's text becomes the descriptor's Name, which GetObjectReferenceTypes later
            /// matches against setting names.
            /// </summary>
            internal DictionaryPropertyDescriptor(SettingData d, object key, GenericSettingsInfoGridAdapter parent, List<SettingData> dictionary, Attribute[] attributes)
                : base(key.ToString(), attributes)
            {
                mSettingInfo = d;
                mList = dictionary;
                mParent = parent;
            }

            /// <summary>
            /// Falls back to the raw setting name when no display name is set.
            /// </summary>
            public override string DisplayName
            {
                get
                {
                    if (!string.IsNullOrEmpty(mSettingInfo.DisplayName))
                    {
                        return mSettingInfo.DisplayName;
                    }

                    return mSettingInfo.Name;
                }
            }

            public override Type PropertyType
            {
                get { return mSettingInfo.ValueType; }
            }

            /// <summary>
            /// Validator holds a type name resolved with Type.GetType; if the name does not
            /// resolve, the value is stored without checks. A new validator instance is created on
            /// every call through its parameterless constructor.
            /// </summary>
            public override void SetValue(object component, object value)
            {
                if (!string.IsNullOrEmpty(mSettingInfo.Validator))
                {
                    var validatorType = Type.GetType(mSettingInfo.Validator);
                    if (validatorType != null)
                    {
                        var validator = Activator.CreateInstance(validatorType);

                        // Auto-correction takes precedence: a validator that implements both
                        // interfaces only corrects the value and is never asked to validate it.
                        if (validator is IAutoCorrectAttribute autoCorrectAttribute)
                        {
                            value = autoCorrectAttribute.GetCorrectedValue(value);
                        }
                        else if (validator is IValidationAttribute validationAttribute)
                        {
                            // On failure the user sees the validator's message, and the method
                            // returns without storing the value or raising Update or Refresh.
                            if (!validationAttribute.Validate(mParent.Host, value))
                            {
                                MessageBox.Show(validationAttribute.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return; // SKIP SAVING VALUE
                            }
                        }
                    }
                }

                mSettingInfo.SetValue(value);

                mParent.Update?.Invoke();

                // The loop only tests whether any setting in the list is filtered at all, so
                // Refresh fires at most once per set, whichever setting changed.
                foreach (SettingData nodeSettingInformation in mList.Where(nodeSettingInformation => !string.IsNullOrEmpty(nodeSettingInformation.FilterPropertyName)))
                {
                    mParent.Refresh?.Invoke();
                    break;
                }
            }

            public override object GetValue(object component)
            {
                return mSettingInfo.Value;
            }

            public override string Description
            {
                get { return mSettingInfo.Description; }
            }

            public override string Category
            {
                get { return mSettingInfo.Category; }
            }

            /// <summary>
            /// A per-setting editor wins; otherwise the default lookup based on the descriptor's
            /// attributes and type applies.
            /// </summary>
            public override object GetEditor(Type editorBaseType)
            {
                object editor = mSettingInfo.GetEditor();

                if (editor != null)
                    return editor;

                return base.GetEditor(editorBaseType);
            }

            public override bool IsReadOnly
            {
                get { return mSettingInfo.ReadOnly; }
            }

            public override Type ComponentType => null;

            /// <summary>
            /// Returning false hides Reset in the grid, which matches the empty ResetValue.
            /// </summary>
            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override void ResetValue(object component)
            {
            }

            /// <summary>
            /// Returning true makes the grid treat every value as non-default, so all values are
            /// drawn in bold.
            /// </summary>
            public override bool ShouldSerializeValue(object component)
            {
                return true;
            }
        }
    }

    /// <summary>
    /// Works like the generic adapter, but over a NodeSettingData list supplied by the caller,
    /// which is stored by reference rather than copied. Values are written through the NodeHost.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SettingsInfoGridAdapter : ICustomTypeDescriptor
    {
        public List<NodeSettingData> SettingList;

        public delegate void HeightChangedDelegate(int size);
        public event HeightChangedDelegate HeightChanged;

        /// <summary>
        /// Raised together with Refresh when a changed value can alter the set of visible rows, so
        /// the containing control can resize.
        /// </summary>
        public event Action SizeChangedRequired;

        public IConfig Config { get; set; }
        public NodeHost Host { get; set; }
        public IThemePanel ThemePanel { get; set; }

        private int mVisibleCount = 0;
        private int mCategoryCount = 0;

        public override string ToString()
        {
            return "";
        }

        public delegate void RefreshDelegate();

        public event RefreshDelegate Refresh;

        /// <summary>
        /// Raised when a changed value drives a setting that is drawn by a custom ConfigControl
        /// rather than by a grid row.
        /// </summary>
        public event RefreshDelegate RefreshConfigControl;

        /// <summary>
        /// host must not be null, because its Config is read immediately.
        /// </summary>
        public SettingsInfoGridAdapter(NodeHost host, List<NodeSettingData> d, IThemePanel panel)
        {
            Host = host;
            Config = host.Config;
            SettingList = d;
            ThemePanel = panel;
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return ((ICustomTypeDescriptor)this).GetProperties(new Attribute[0]);
        }

        /// <summary>
        /// Unlike the generic adapter, values are not refreshed first, and any setting with a
        /// ConfigControl is excluded whether or not it has a filter. Filter values are looked up
        /// among the host node's settings rather than in SettingList.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            ArrayList properties = new ArrayList();

            List<string> categoryList = new List<string>();

            mVisibleCount = 0;

            foreach (NodeSettingData nodeSettingInfo in SettingList)
            {
                Attribute[] ats = attributes;
                if (nodeSettingInfo.Attribute.PasswordField)
                    ats = AddCategory(attributes, new PasswordPropertyTextAttribute(true));

                DictionaryPropertyDescriptor dpd = new DictionaryPropertyDescriptor(nodeSettingInfo, nodeSettingInfo.Name, this, SettingList, ats);

                if (!nodeSettingInfo.Attribute.Hidden)
                {
                    if (!string.IsNullOrEmpty(nodeSettingInfo.Attribute.FilterPropertyName) && string.IsNullOrEmpty(nodeSettingInfo.Attribute.ConfigControl))
                    {
                        // Because the lookup goes through Host.NodeObject.NodeSettings, a filter
                        // may name a setting that is not in this adapter's list.
                        NodeSettingData settingData = GetSettingData(Host, nodeSettingInfo.Attribute.FilterPropertyName);

                        if (settingData?.Value != null)
                        {
                            if (settingData.Value is Enum)
                            {
                                if (Convert.ToInt32(settingData.Value) == Convert.ToInt32(nodeSettingInfo.Attribute.FilterPropertyValue))
                                {
                                    properties.Add(dpd);
                                }
                            }
                            else
                            {
                                if (settingData.Value.ToString() == nodeSettingInfo.Attribute.FilterPropertyValue.ToString())
                                    properties.Add(dpd);
                            }
                        }
                    }
                    else
                    {
                        // If there is no control type specified, then draw the default
                        if (string.IsNullOrEmpty(nodeSettingInfo.Attribute.ConfigControl))
                        {
                            properties.Add(dpd);
                        }
                    }
                }

                if (!categoryList.Contains(nodeSettingInfo.Attribute.Category))
                {
                    categoryList.Add(nodeSettingInfo.Attribute.Category);
                }
            }

            mVisibleCount = properties.Count;
            mCategoryCount = categoryList.Count;

            HeightChanged?.Invoke((mCategoryCount + mVisibleCount) * 16);

            return new PropertyDescriptorCollection((PropertyDescriptor[])properties.ToArray(typeof(PropertyDescriptor)));
        }

        /// <summary>
        /// host and host.NodeObject must be non-null; the method returns null when no setting has
        /// that exact name.
        /// </summary>
        public NodeSettingData GetSettingData(NodeHost host, string name)
        {
            return host.NodeObject.NodeSettings.FirstOrDefault(si => si.Name == name);
        }

        private static Attribute[] AddCategory(Attribute[] attributes, Attribute attrObj)
        {
            Array.Resize(ref attributes, attributes.Length + 1);
            attributes[attributes.Length - 1] = attrObj;
            return attributes;
        }

        public void RefreshSettings(string propertyName, object value)
        {
        }

        private class DictionaryPropertyDescriptor : PropertyDescriptor
        {
            private readonly NodeSettingData mSettingInfo;

            private readonly List<NodeSettingData> mList;

            private readonly SettingsInfoGridAdapter mParent;

            /// <summary>
            /// The key's text becomes the descriptor's Name, which GetObjectReferenceTypes matches
            /// against setting names.
            /// </summary>
            internal DictionaryPropertyDescriptor(NodeSettingData d, object key, SettingsInfoGridAdapter parent, List<NodeSettingData> dictionary, Attribute[] attributes)
                : base(key.ToString(), attributes)
            {
                mSettingInfo = d;
                mList = dictionary;
                mParent = parent;
            }

            public override string DisplayName
            {
                get
                {
                    if (!string.IsNullOrEmpty(mSettingInfo.DisplayName))
                    {
                        return mSettingInfo.DisplayName;
                    }

                    return mSettingInfo.Name;
                }
            }

            public override Type PropertyType
            {
                get { return mSettingInfo.ValueType; }
            }

            /// <summary>
            /// ValidatorHelper.Validate can replace the value through ref; a false result aborts
            /// the set with no write and no events.
            /// </summary>
            public override void SetValue(object component, object value)
            {
                if (!ValidatorHelper.Validate(mSettingInfo.Attribute.Validator, mParent.Host, ref value))
                    return;

                object old = mSettingInfo.Value;

                // Work happens only on a change: null to null does nothing, and the comparison
                // uses the old value's Equals, so a boxed int 1 and a boxed long 1 count as
                // different.
                if ((old == null && value != null) || (old != null && !old.Equals(value)))
                {

                    // The value is written to the host and then read back, so the setting keeps
                    // whatever GetSetting returns, which may differ from what was passed. With no
                    // host the stored value stays unchanged, but the refresh checks below still
                    // run.
                    if (mParent.Host != null)
                    {
                        mParent.Host.SetSetting(mSettingInfo.Name, value, false);
                        object returnValue = mParent.Host.GetSetting(mSettingInfo.Name);

                        mSettingInfo.Value = returnValue;
                    }

                    bool requireConfigControlRefresh = false;
                    bool requireGridRefresh = false;
                    string changedName = mSettingInfo.Name;

                    // Only settings whose FilterPropertyName equals the changed name (ordinal
                    // comparison) matter. Dependents with a ConfigControl need a config-control
                    // refresh and all others need a grid refresh; the scan stops once both flags
                    // are set.
                    foreach (NodeSettingData nodeSettingInformation in mList)
                    {
                        if (nodeSettingInformation == null)
                        {
                            continue;
                        }

                        string filterPropertyName = nodeSettingInformation.Attribute?.FilterPropertyName ?? string.Empty;
                        if (string.IsNullOrEmpty(filterPropertyName)
                            || !string.Equals(filterPropertyName, changedName, StringComparison.Ordinal))
                        {
                            continue;
                        }

                        if (!string.IsNullOrEmpty(nodeSettingInformation.Attribute?.ConfigControl))
                        {
                            // Configuration-aware filtering logic
                            requireConfigControlRefresh = true;
                        }
                        else
                        {
                            // Standard filtering logic
                            requireGridRefresh = true;
                        }

                        if (requireConfigControlRefresh && requireGridRefresh)
                        {
                            break;
                        }
                    }

                    // Node values can also filter on this setting, so a grid refresh is requested
                    // when any of them names the changed setting, even if no setting in the list
                    // depends on it.
                    if (!requireGridRefresh)
                    {
                        if (mParent.Host?.NodeObject.NodeValues != null
                            && mParent.Host.NodeObject.NodeValues.Any(nodeValueData =>
                                string.Equals(nodeValueData.Attribute?.FilterPropertyName, changedName, StringComparison.Ordinal)))
                        {
                            requireGridRefresh = true;
                        }
                    }
                    
                    // The config control is refreshed before the grid, and the grid refresh is
                    // always followed by a size-change request.
                    if (requireConfigControlRefresh)
                    {
                        mParent.RefreshConfigControl?.Invoke();
                    }

                    if (requireGridRefresh)
                    {
                        mParent.Refresh?.Invoke();
                        mParent.SizeChangedRequired?.Invoke();
                    }
                }               
            }

            public override object GetValue(object component)
            {
                return mSettingInfo.Value;
            }

            public override string Description
            {
                get { return mSettingInfo.Attribute.Description; }
            }

            public override string Category
            {
                get { return mSettingInfo.Attribute.Category; }
            }

            /// <summary>
            /// Order of choice: the setting's own editor, then an enum drop-down when a
            /// UITypeEditor is requested, then the default. For Nullable&lt;MyEnum&gt; the
            /// underlying MyEnum gets the drop-down, while int? resolves to int and falls through.
            /// </summary>
            public override object GetEditor(Type editorBaseType)
            {
                object editor = mSettingInfo.GetEditor();

                if (editor != null)
                    return editor;

                Type resolveType = Nullable.GetUnderlyingType(PropertyType) ?? PropertyType;

                if (editorBaseType == typeof(UITypeEditor) && resolveType.IsEnum)
                    return new EnumDropDownTypeEditor(resolveType);

                return base.GetEditor(editorBaseType);
            }

            public override bool IsReadOnly
            {
                get { return mSettingInfo.Attribute.ReadOnly; }
            }

            public override Type ComponentType => null;

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override void ResetValue(object component)
            {
            }

            public override bool ShouldSerializeValue(object component)
            {
                return true;
            }
        }

        /// <summary>
        /// Shows the enum's values in a list box and returns a new value only when the user commits
        /// with a click or Enter; Escape or any other dismissal keeps the original value.
        /// </summary>
        private sealed class EnumDropDownTypeEditor : UITypeEditor
        {
            private readonly Type _enumType;

            public EnumDropDownTypeEditor(Type enumType)
            {
                _enumType = enumType;
            }

            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                return UITypeEditorEditStyle.DropDown;
            }

            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                // Without the WinForms editor service no drop-down can be shown, so the value is
                // returned unchanged.
                if (provider?.GetService(typeof(IWindowsFormsEditorService)) is not IWindowsFormsEditorService editorService)
                {
                    return value;
                }

                var listBox = new ListBox
                {
                    BorderStyle = BorderStyle.None,
                    IntegralHeight = false
                };

                // Item text comes from the enum's TypeConverter and falls back to ToString when
                // the converter returns null.
                var converter = TypeDescriptor.GetConverter(_enumType);

                foreach (var enumValue in Enum.GetValues(_enumType))
                {
                    var item = new EnumDropDownItem(enumValue, converter.ConvertToString(enumValue) ?? enumValue.ToString());
                    listBox.Items.Add(item);

                    // Equals on a boxed enum checks both type and value, so a null value (for a
                    // nullable property) or a value of another type preselects nothing.
                    if (Equals(enumValue, value))
                    {
                        listBox.SelectedItem = item;
                    }
                }

                // DropDownControl blocks until the drop-down closes; the handlers set this flag
                // first so that the code after the call can tell a commit from a cancel.
                bool committed = false;

                listBox.MouseClick += (_, _) =>
                {
                    committed = true;
                    editorService.CloseDropDown();
                };

                listBox.KeyDown += (_, e) =>
                {
                    if (e.KeyCode == Keys.Enter)
                    {
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                        committed = true;
                        editorService.CloseDropDown();
                        return;
                    }

                    if (e.KeyCode == Keys.Escape)
                    {
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                        editorService.CloseDropDown();
                    }
                };

                editorService.DropDownControl(listBox);

                // A click or Enter with no item selected still returns the original value.
                if (committed && listBox.SelectedItem is EnumDropDownItem selected)
                {
                    return selected.Value;
                }

                return value;
            }

            /// <summary>
            /// Pairs an enum value with its display text; ListBox shows items through ToString, so
            /// Text is what the user sees.
            /// </summary>
            private sealed class EnumDropDownItem
            {
                public EnumDropDownItem(object value, string text)
                {
                    Value = value;
                    Text = text;
                }

                public object Value { get; }

                private string Text { get; }

                public override string ToString()
                {
                    return Text;
                }
            }
        }
    }

    /// <summary>
    /// context.Instance is either a single adapter or an array of adapters when the grid edits
    /// several objects; the array cases read only the first element.
    /// </summary>
    public static class SettingsInfoGridAdapterHelpers
    {
        /// <summary>
        /// Instance types are tested in order, and the method returns null when context is null or
        /// the instance is of none of these types.
        /// </summary>
        public static NodeHost GetHostFromContext(ITypeDescriptorContext context)
        {
            if (context != null)
            {
                if (context.Instance is GenericSettingsInfoGridAdapter genericSIGA)
                    return genericSIGA.Host;

                if (context.Instance is SettingsInfoGridAdapter[] siga)
                    return siga[0].Host;

                if (context.Instance is SettingsInfoGridAdapter sig)
                    return sig.Host;

                if (context.Instance is ControlSettingsInfoGridAdapter[] csig)
                    return csig[0].Host;

                if (context.Instance is ControlSettingsInfoGridAdapter cig)
                    return cig.Host;
            }
            return null;
        }

        /// <summary>
        /// The generic adapter is not among the types matched here, so it falls through to the
        /// first open form, which must implement IConfigMain or the cast throws.
        /// </summary>
        public static IConfig GetIConfigFromContext(ITypeDescriptorContext context)
        {
            if (context != null)
            {
                if (context.Instance is SettingsInfoGridAdapter[] siga)
                    return siga[0].Config;

                if (context.Instance is SettingsInfoGridAdapter sig)
                    return sig.Config;

                if (context.Instance is ControlSettingsInfoGridAdapter[] csig)
                    return csig[0].Config;

                if (context.Instance is ControlSettingsInfoGridAdapter cig)
                    return cig.Config;


            }
            return ((IConfigMain)Application.OpenForms[0]).IConfigPanel;
        }

        /// <summary>
        /// context must not be null. An array of SettingsInfoGridAdapter contributes each
        /// ThemePanel even when it is null, whereas a single adapter falls back to its Host; a
        /// generic adapter yields an empty list.
        /// </summary>
        public static List<object> GetObjectsFromContext(ITypeDescriptorContext context)
        {
            var objs = new List<object>();

            if (context.Instance is SettingsInfoGridAdapter[] siga)
                foreach (var v in siga)
                    objs.Add(v.ThemePanel);

            if (context.Instance is SettingsInfoGridAdapter sig)
            {
                if (sig.ThemePanel != null)
                    objs.Add(sig.ThemePanel);
                else
                    objs.Add(sig.Host);
            }   

            if (context.Instance is ControlSettingsInfoGridAdapter[] csig)
                foreach (var v in csig)
                    objs.Add(v.Object);

            if (context.Instance is ControlSettingsInfoGridAdapter cig)
                objs.Add(cig.Object);

            return objs;
        }

        /// <summary>
        /// A panel is returned only for ControlSettingsInfoGridAdapter instances; every other case
        /// yields null.
        /// </summary>
        public static IThemePanel GetPanelFromContext(ITypeDescriptorContext context)
        {
            if (context.Instance is ControlSettingsInfoGridAdapter[] csig)
                return csig[0].ThemePanel;

            if (context.Instance is ControlSettingsInfoGridAdapter cig)
                return cig.ThemePanel;

            return null;
        }

        /// <summary>
        /// Matches the grid's current descriptor name against each setting. The loop does not stop
        /// at the first match, so with duplicate names the last one wins, and the result is null
        /// when nothing matches or the instance is another type.
        /// </summary>
        public static List<string> GetObjectReferenceTypes(ITypeDescriptorContext context)
        {
            List<string> objList = null;
            PropertyDescriptor pd = context.PropertyDescriptor;

            if (context.Instance is SettingsInfoGridAdapter settingsAdapter)
            {
                foreach (var v in settingsAdapter.SettingList)
                {
                    if (v.Name == pd.Name)
                        objList = v.ObjectReferenceTypes;
                }
            }

            if (context.Instance is GenericSettingsInfoGridAdapter genericSettingsAdapter)
            {
                foreach (var v in genericSettingsAdapter.SettingList)
                {
                    if (v.Name == pd.Name)
                        objList = v.ObjectReferenceTypes;
                }
            }

            return objList;
        }
    }
}
