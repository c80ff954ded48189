/*
 * One entry of a variable group: a reference to a node value plus its display name, image, value
 * template and unit. OnCreate gives new instances an empty reference and enables them. OnInit
 * fills a missing display name from the referenced host, then copies template, unit and image from
 * the reference's value data. Template builds a display control for the referenced property on
 * every read. Execute has no effect and returns Continue.
 */
using System.Linq;
using System.Runtime.Serialization;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSCommon.NameSpace;
using TelvaZo;
using BOSCommon.Object;
using BOSCommon.Node.Attributes;
using BOSCommon.Object.Attributes;
using Task = RenriLia.Tasks.Common;


namespace RenriLia.Tasks.Common.VariableGroup
{
    [System.Serializable]
    public class VariableGroupValue : TaskCommandBase
    {
        private bool enabled;
        private string displayName;
        private ValueReference reference;
        private string image;
        private string valueTemplate;
        private string unit;

        public VariableGroupValue()
            : base()
        {
        }

        public VariableGroupValue(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            // This is set here rather than in the constructors, so an instance made through the
            // serialization constructor gets no reference from this step.
            Reference = new ValueReference();
            Enabled = true;
        }

        public override string ToString()
        {
            return (string.Format("{0} ({1})", DisplayName, Reference));
        }

        public override string ConfigEditorType { get { return "Tasks.Config.TaskCommandEditors.GroupSetValueForm"; } }

        [SettingInfo(FodyInclude = true)]
        public bool Enabled {
          get
          {
            return this.enabled;
          }
          set
          {
            this.enabled = value;
            this.OnPropertyChanged(nameof (Enabled));
          }
        }
        [SettingInfo(FodyInclude = true, Translate = true)]
        public string DisplayName {
          get
          {
            return this.displayName;
          }
          set
          {
            this.displayName = value;
            this.OnPropertyChanged(nameof (DisplayName));
          }
        }
        [SettingInfo(FodyInclude = true)]
        public ValueReference Reference {
          get
          {
            return this.reference;
          }
          set
          {
            this.reference = value;
            // Template is derived from Reference, so it is announced as changed too.
            this.OnPropertyChanged("Template");
            this.OnPropertyChanged(nameof (Reference));
          }
        }
        [SettingInfo(FodyInclude = true)]
        public string Image {
          get
          {
            return this.image;
          }
          set
          {
            this.image = value;
            this.OnPropertyChanged(nameof (Image));
          }
        }
        [SettingInfo(FodyInclude = true)]
        public string ValueTemplate {
          get
          {
            return this.valueTemplate;
          }
          set
          {
            this.valueTemplate = value;
            this.OnPropertyChanged(nameof (ValueTemplate));
          }
        }
        [SettingInfo(FodyInclude = true)]
        public string Unit {
          get
          {
            return this.unit;
          }
          set
          {
            this.unit = value;
            this.OnPropertyChanged(nameof (Unit));
          }
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]public TelvaZo.Common.ControlBase Template { get { return CreateTemplate(); } }

        public override bool Equals(object obj)
        {
            var other = obj as VariableGroupValue;
            // Two entries are equal when they name the same object and property, whatever their
            // display name, image, unit or enabled state.
            return other != null && Reference.ObjectName == other.Reference.ObjectName && Reference.PropertyName == other.Reference.PropertyName;
        }

        protected override void OnInit()
        {
            base.OnInit();

            // An explicit display name is kept; only an empty one is replaced by the referenced
            // host's name.
            if (string.IsNullOrEmpty(DisplayName) && Reference.ReferencedHost != null)
            {
                DisplayName = Reference.ReferencedHost?.Name;
            }

            // Runs after the display name step, so template, unit and image reflect the
            // reference's value data as initialization ends.
            InitTemplate();
        }

        public void InitTemplate()
        {
            // Without value data, the stored template, unit and image are left as they were, for
            // example as loaded from storage.
            if (Reference?.ValueData != null)
            {
                ValueTemplate = Reference.ValueData.Template;
                Unit = Reference.ValueData.UnitDescription;
                Image = Reference.ValueData.GetImage();
            }
        }

        private TelvaZo.Common.ControlBase CreateTemplate()
        {
            if (Reference.ReferencedHost == null)
            {
                return null;
            }

            // Both a referenced host and an own Host are needed because the control builder takes
            // the Host plus the referenced host's path and name.
            if (this.Host == null)
            {
                return null;
            }

            // This picks the first value control whose name matches the referenced property, or
            // returns null when none does. Unlike CustomValue, the built control is not
            // initialized here.
            return Reference.ReferencedHost.NodeTypeInfo.GetValueControls().Where(valueControl => valueControl.ValueName == Reference.PropertyName).Select(valueControl => TelvaZo.Helpers.ControlBuilder.GetControl(this.Host, valueControl, Reference.ReferencedHost.Path, Reference.ReferencedHost.Name, TelvaZo.Helpers.ControlTextEnum.Button, null, false)).FirstOrDefault();


        }

        public override Task.ExecuteResult Execute()
        {
            // The entry only carries display data, so running it changes nothing and the task goes
            // on to its next step.
            return Task.ExecuteResult.Continue;
        }

        public string GetImage()
        {
            // This returns the stored Image, which InitTemplate fills from the reference's value
            // data during OnInit.
            return Image;
        }

        public override int GetHashCode()
        {
            // The hash is taken from the Reference object as a whole.
            return Reference.GetHashCode();
        }
    }
}
