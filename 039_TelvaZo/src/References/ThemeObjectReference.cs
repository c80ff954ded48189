/*
 * Defines a reference to another node used by theme panels. On init it clears a name that points
 * at its own host, and it registers with the root panel when the root is an IThemePanel. It reads
 * and writes settings on the referenced node; when the reference does not resolve, it falls back
 * to the caller's default or does nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.References.Common;
using TelvaZo.Common;
using BOSCommon.Object.Attributes;

namespace TelvaZo.References
{
	[Serializable]
    [Editor("Theme.TypeEditors.ObjectReferenceTypeEditor")]
    public class ThemeObjectReference : ReferenceBase
	{
		/// <summary>
		/// Null when the root does not implement IThemePanel.
		/// </summary>
		public BOSCommon.Interfaces.IThemePanel Panel
		{
			get
			{
				return Root as BOSCommon.Interfaces.IThemePanel;
			}
		}

		public ThemeObjectReference()
		{
			ReadValues = new List<string>();
			ObjectName = string.Empty;
		}

		public ThemeObjectReference(SerializationInfo info, StreamingContext ctxt)
			: base(info, ctxt)
        {
        }

        public override string ToString()
        {
            if (Empty)
            {
                return "[Empty]";
            }
            else if (!Error)
            {
                return ObjectName;
            }

            return "[Error]" + ObjectName;
        }

        /// <summary>
        /// Returns the owning host's path, not the referenced one, or [Error] when the reference
        /// does not resolve.
        /// </summary>
        public override string ToInfoString()
        {
            if (ReferencedHost == null)
            {
                return "[Error]";
            }

            return Host.Path;
        }

		private List<string> mReadValues;
		[SettingInfo]
		public List<string> ReadValues
		{
			get
			{
				return mReadValues;
			}
			set
			{
				mReadValues = value;
				OnPropertyChanged("ReadValues");
			}
		}

		private object mExtendedParameters;
		[SettingInfo]
		public object ExtendedParameters
		{
			get
			{
				return mExtendedParameters;
			}
			set
			{
				mExtendedParameters = value;
				OnPropertyChanged("ExtendedParameters");
			}
		}
		
		public void Init(MultipleObjectControl host)
		{
			Init(host.Host, null);
		}

		/// <summary>
		/// Returns def only when no node is referenced; otherwise it returns whatever the
		/// referenced host gives, null included.
		/// </summary>
		public object GetSetting(string propetyName, object def)
        {
            if (ReferencedHost != null)
            {
                return ReferencedHost.GetSetting(propetyName);
            }

            return def;
        }
        
        public void SetValue(string propetyName, object value)
        {
            ReferencedHost?.SetSetting(propetyName, value, false);
        }

        /// <summary>
        /// A name equal to the owner's own path is cleared before base.OnInit, so the reference is
        /// left empty rather than pointing at its own host. Registration with the panel comes after
        /// base initialization.
        /// </summary>
        protected override void OnInit()
		{
			if (Host?.Path == ObjectName)
			{
				ObjectName = "";
			}

			base.OnInit();
			
			Panel?.RegisterReference(this);
		}
    }
}
