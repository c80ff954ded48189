/*
 * Extends a value reference so that, after base initialization, it registers itself with the root
 * panel when that root implements IThemePanel; otherwise Panel is null and nothing is registered.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.References;
using BOSCommon.Interfaces;
using BOSCommon.References.Common;
using BOSCommon.Object.Attributes;

namespace TelvaZo.References
{
	[Serializable]
    [Editor("Theme.TypeEditors.ValueReferenceTypeEditor")]
    public class ThemeValueReference : ValueReference
	{
		public IThemePanel Panel
		{
			get
			{
				return Root as IThemePanel;
			}
		}

		public ThemeValueReference()
        {
        }

        public ThemeValueReference(SerializationInfo info, StreamingContext ctxt)
			: base(info, ctxt)
        {
        }

		protected override void OnInit()
		{
			base.OnInit();
			Panel?.RegisterReference(this);
		}
    }
}
