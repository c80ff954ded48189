/*
 * Keeps the conversions of System.Drawing.ColorConverter but reports no standard values, so no
 * list of named colors is offered.
 */
using System.ComponentModel;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.ValueTypes;
using BOSCommon.Drawing;
using RenriLia.Basic.LightData;

namespace BOSConfig.Editors.Helpers
{
	public class CMColorConverter : System.Drawing.ColorConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return false;
		}
	}
}
