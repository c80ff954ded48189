using System;
using System.Linq;
using System.Reflection;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.Object.Attributes;

namespace BOSCommon.Node.Attributes
{
    public partial class NodeValueData : NodeValueInfo
    {
        [NonSerialized]
        private NodeHost mHost;

        [NonSerialized]
        private NodeBase mNode;

        // Display settings given to this copy (the configurator's grid); unset, they come from the
        // node's value settings, then from the attribute.
        private string mTemplate;
        private string mImage;
        private string mUnit;
        private int? mDecimalPlaces;
        private double? mMinValue;
        private double? mMaxValue;

        /// <summary>
        /// The node the value belongs to; set when the data is read from a live node.
        /// </summary>
        public NodeHost Host
        {
            get { return mHost; }
            set { mHost = value; }
        }

        /// <summary>
        /// Declared type of the value.
        /// </summary>
        public Type ValueType { get; set; }

        /// <summary>
        /// Control type that shows the value, chosen by its type.
        /// </summary>
        public string Controls => ValueType == null ? null : NodeTypeInfoControls.GetValueControlType(ValueType);

        /// <summary>
        /// Name of the control template the value is shown with.
        /// </summary>
        public string Template
        {
            get { return mTemplate ?? (string)Setting(nameof(TemplateBase.Template)) ?? Attribute?.Template; }
            set { mTemplate = value; }
        }

        public string Image
        {
            get { return mImage ?? (string)Setting(nameof(TemplateBase.Image)) ?? Attribute?.Image; }
            set { mImage = value; }
        }

        public string Unit
        {
            get { return mUnit ?? (string)Setting(nameof(TemplateBase.Unit)) ?? Attribute?.Unit; }
            set { mUnit = value; }
        }

        /// <summary>
        /// The unit as a client shows it next to the value.
        /// </summary>
        public string UnitDescription => Unit ?? string.Empty;

        /// <summary>
        /// Decimal places a client shows the value with; 0 unless set.
        /// </summary>
        public int DecimalPlaces
        {
            get { return mDecimalPlaces ?? (Setting(nameof(TemplateBase.DecimalPlaces)) is int places ? places : 0); }
            set { mDecimalPlaces = value; }
        }

        /// <summary>
        /// Lowest value allowed; double.MinValue when none is set.
        /// </summary>
        public double MinValue
        {
            get { return mMinValue ?? ToDouble(Setting(nameof(TemplateBase.MinValue)) ?? Attribute?.MinValue, double.MinValue); }
            set { mMinValue = value; }
        }

        /// <summary>
        /// Highest value allowed; double.MaxValue when none is set.
        /// </summary>
        public double MaxValue
        {
            get { return mMaxValue ?? ToDouble(Setting(nameof(TemplateBase.MaxValue)) ?? Attribute?.MaxValue, double.MaxValue); }
            set { mMaxValue = value; }
        }

        /// <summary>
        /// The value has both limits set.
        /// </summary>
        public bool HasMinMax()
        {
            return (Setting(nameof(TemplateBase.MinValue)) ?? Attribute?.MinValue) != null && (Setting(nameof(TemplateBase.MaxValue)) ?? Attribute?.MaxValue) != null;
        }

        private static double ToDouble(object value, double none)
        {
            try
            {
                return value == null ? none : Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return none;
            }
        }

        public string GetImage()
        {
            return Image;
        }

        /// <summary>
        /// A new control for the value with its template applied.
        /// </summary>
        public IThemeControl GetControl(NodeHost host)
        {
            Type type = Controls == null ? null : Helpers.Serialization.BosSerializer.ResolveType(Controls);
            if (type == null || !(Activator.CreateInstance(type) is IThemeControl control))
            {
                return null;
            }
            control.Host = host ?? Host;
            SetTemplateToControl(control, true);
            return control;
        }

        /// <summary>
        /// Copies the template's TemplateSettable settings onto the control: the template of this
        /// value's Template name among the building's templates for the control's type.
        /// </summary>
        public void SetTemplateToControl(IThemeControl control, bool force)
        {
            IThemeControl template = FindTemplate(control);
            if (template == null || template.GetType() != control.GetType())
            {
                return;
            }
            foreach (PropertyInfo property in control.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                SettingInfoAttribute setting = property.GetCustomAttribute<SettingInfoAttribute>(true);
                if (setting != null && (setting.TemplateSettable || force && !setting.TemplateIgnore && !setting.Hidden) && property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    property.SetValue(control, property.GetValue(template, null), null);
                }
            }
        }

        /// <summary>
        /// Tells clients and references that the value changed although its setter did not run;
        /// they read newValue while the change is raised (a pulse whose getter keeps its rest value).
        /// </summary>
        public void ObjectValueChanged(object newValue)
        {
            Value = newValue;
            (mNode ?? Host?.NodeObject)?.RaiseValueChanged(Name, newValue);
        }

        private object Setting(string settingName)
        {
            return Host?.GetValueSetting(Name, settingName);
        }

        private IThemeControl FindTemplate(IThemeControl control)
        {
            NodeHost templates = (Host ?? control.Host)?.MainNode?.GetNode(@"General\Templates", true);
            if (templates == null || string.IsNullOrEmpty(Template))
            {
                return null;
            }
            string controlType = Helpers.Serialization.BosSerializer.GetTypeName(control.GetType());
            foreach (NodeHost host in templates)
            {
                object node = host.NodeObject;
                if (node != null && node.GetType().GetProperty("Type")?.GetValue(node, null) as string == controlType)
                {
                    MethodInfo getControl = node.GetType().GetMethod("GetControl", new[] { typeof(string) });
                    return getControl?.Invoke(node, new object[] { Template }) as IThemeControl;
                }
            }
            return null;
        }
    }
}
