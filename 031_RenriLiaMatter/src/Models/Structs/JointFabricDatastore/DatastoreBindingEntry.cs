/*
 * Represents a binding entry that pairs a list ID with a TargetStruct and an optional status
 * record, filled from JSON through the base ParseAttributes and the SetAttribute switch. Nested
 * objects are built by passing their JObject to the TargetStruct and DatastoreStatusEntry
 * constructors, so parsing goes one level deeper for each nested struct.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Structs;
using RenriLia.Matter.Models.Structs.Binding;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.JointFabricDatastore
{
	[Serializable]
	public class DatastoreBindingEntry : StructBase
	{
		public DatastoreBindingEntry(JObject jObject)
		{
			ParseAttributes(jObject);
		}

		public DatastoreBindingEntry()
		{
		}

		public DatastoreBindingEntry(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		/// <summary>
		/// With no Binding set, interpolation renders the null as empty text, so ListID 3 gives
		/// "List 3 / ". ListID and Binding both raise Summary for this reason.
		/// </summary>
		protected override string Summary => $"List {ListID} / {Binding}";

		[NodeSetting(DisplayName = "List ID", ReadOnly = true)]
		public ushort ListID
		{
			get => listID;
			set
			{
				listID = value;
				OnPropertyChanged(nameof(Summary));
				OnPropertyChanged(nameof(ListID));
			}
		}
		private ushort listID = 0;

		[NodeSetting(DisplayName = "Binding", ReadOnly = true)]
		public TargetStruct? Binding
		{
			get => bindingValue;
			set
			{
				bindingValue = value;
				OnPropertyChanged(nameof(Summary));
				OnPropertyChanged(nameof(Binding));
			}
		}
		private TargetStruct? bindingValue = null;

		[NodeSetting(DisplayName = "Status Entry", ReadOnly = true)]
		public DatastoreStatusEntry? StatusEntry
		{
			get => statusEntry;
			set
			{
				statusEntry = value;
				OnPropertyChanged(nameof(StatusEntry));
			}
		}
		private DatastoreStatusEntry? statusEntry = null;

		#region Attribute Parsing
		private enum AttributeId
		{
			ListID = 0,
			Binding = 1,
			StatusEntry = 2,
		}
		protected override void SetAttribute(uint attributeId, object? value)
		{
			switch ((AttributeId)attributeId)
			{
				case AttributeId.ListID:
					ListID = Convert.ToUInt16(value);
					break;
				case AttributeId.Binding:
					// The value must already be a JObject, or the cast throws
					// InvalidCastException. Each call replaces the earlier Binding with a new
					// instance.
					Binding = new TargetStruct((JObject)value!);
					break;
				case AttributeId.StatusEntry:
					StatusEntry = new DatastoreStatusEntry((JObject)value!);
					break;
			}
		}
		#endregion
	}
}
