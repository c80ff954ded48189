/*
 * Offers a fixed list of OutgoingMessageType values, seven of them in this order, as the standard
 * choices for the property. Everything else comes from the description-based enum converter base.
 */
using BOSCommon.Data.Converters;
using System.Collections;
using System.ComponentModel;

namespace RenriLia.Tasks.Messaging
{
	public class OutgoingMessageTypeConverter : DescriptionEnumConverter
	{
		public OutgoingMessageTypeConverter() : base(typeof(OutgoingMessageType))
		{
		}
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection((ICollection)new[]
			{
				OutgoingMessageType.Alert,
				OutgoingMessageType.CriticalAlert,
				OutgoingMessageType.Event,
				OutgoingMessageType.Email,
				OutgoingMessageType.SMS,
				OutgoingMessageType.Push,
				OutgoingMessageType.CriticalPush
			});
		}
	}
}
