/*
 * Writes a new value into a referenced property when the task command runs, picking one of three
 * sources in a fixed order. The source is another value reference when SetValueFromValue is set,
 * otherwise a math operation when Calculation is set, otherwise the stored Value. A string Value
 * is first expanded with the %n placeholders taken from References. OnInit converts the stored
 * Value through the target reference and marks the operation as the first command, and Execute
 * then writes the chosen result and returns Continue. ToString follows the same order to describe
 * the assignment.
 */
using BOSCommon.Log.Common;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using BOSCommon.References.Common;
using BOSCommon.ValueTypes;
using RenriLia.Tasks.Common;
using RenriLia.Tasks.MathCommands;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RenriLia.Tasks.TaskCommands
{
	/// <summary>
	/// Task command to set a value
	/// </summary>
	[Serializable]
	public class SetValue : TaskCommandBase
	{
		private ValueReference _reference;
		private object _value;
		private bool _setValueFromValue;
		private ValueReference _valueReference;
		private List<ValueReference> _references;
		private bool _calculation;
		private MathOperation _operation;

		#region Constructors

		/// <summary>
		/// New commands default to the literal-value mode, with the operation already marked as the
		/// first command.
		/// </summary>
		public SetValue() : base()
		{
			SetValueFromValue = false;
			Reference = new ValueReference();
			ValueReference = new ValueReference();
			References = new List<ValueReference>();
			Calculation = false;
			Operation = new MathOperation { FirstCommand = true };
		}

		/// <summary>
		/// Deserialization constructor
		/// </summary>
		public SetValue(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		#endregion

		#region Overrides

		public override string ToString()
		{
			if (SetValueFromValue)
			{
				return (Reference?.ToString()) + " = " + (ValueReference?.ToString());
			}
			else if (Calculation)
			{
				return (Reference?.ToString()) + " = " + (Operation?.ToString());
			}
			else
			{
				// Uses the expanded text, so the description shows the current values of the
				// references.
				if (Value is string)
				{
					return Reference?.ToString() + " = " + BuildString();
				}
				else
				{
					return Reference?.ToString() + " = " + (Value?.ToString());
				}
			}

		}

		public override string ConfigEditorType
		{
			get
			{
				return "Tasks.Config.TaskCommandEditors.SetValueForm";
			}
		}

		#endregion

		#region Public getters and setters

		/// <summary>
		/// The referenced property
		/// </summary>
		[SettingInfo(OldSerName = "PropertyPath")]
		public ValueReference Reference
		{
			get
			{
				return _reference;
			}
			set
			{
				_reference = value;
				OnPropertyChanged("Reference");
			}
		}

		/// <summary>
		/// The new value
		/// </summary>
		[SettingInfo(OldSerName = "mValue")]
		public object Value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
				OnPropertyChanged("Value");
			}
		}

		/// <summary>
		/// Indicates whether the value will be set from another variable.
		/// </summary>
		[SettingInfo]
		public bool SetValueFromValue
		{
			get
			{
				return _setValueFromValue;
			}
			set
			{
				_setValueFromValue = value;
				OnPropertyChanged("SetValueFromValue");
			}
		}

		/// <summary>
		/// Reference from which the new value will be taken
		/// </summary>
		[SettingInfo]
		public ValueReference ValueReference
		{
			get
			{
				return _valueReference;
			}
			set
			{
				_valueReference = value;
				OnPropertyChanged("ValueReference");
			}
		}

		#region Text Messages
		/// <summary>
		/// List of references
		/// </summary>
		[SettingInfo]
		public List<ValueReference> References
		{
			get
			{
				return _references;
			}
			set
			{
				_references = value;
				OnPropertyChanged("References");
			}
		}
		#endregion

		/// <summary>
		/// Indicates whether the new value will be calculated.
		/// </summary>
		[SettingInfo]
		public bool Calculation
		{
			get
			{
				return _calculation;
			}
			set
			{
				_calculation = value;
				OnPropertyChanged("Calculation");
			}
		}

		/// <summary>
		/// Definition of calculation
		/// </summary>
		[SettingInfo]
		public MathOperation Operation
		{
			get
			{
				return _operation;
			}
			set
			{
				_operation = value;
				OnPropertyChanged("Operation");
			}
		}

		#endregion

		protected override void OnInit()
		{
			base.OnInit();

			// Converts the stored value through the target reference before any Execute, so
			// Execute writes the converted value.
			Value = Reference.ConvertValue(Value);

			//first command
			if (Calculation)
			{
				// Set only in calculation mode; the constructor already sets it for new commands.
				Operation.FirstCommand = true;
			}
		}

		/// <summary>
		/// Executes the task and sets the value.
		/// </summary>
		/// <returns></returns>
		public override ExecuteResult Execute()
		{
			if (SetValueFromValue)
			{
				// Set from another variable

				if (ValueReference.Value != null)
				{
					Reference.Value = ValueReference.Value;
				}
			}
			else if (Calculation)
			{
				// The target's current value decides the result type: when it holds an int, the
				// calculated result is cast to int so the target stays an int; otherwise the
				// result is written as returned.
				if (Reference.Value is int)
				{
					Reference.Value = (int)MathOperation.CalculateInner(true, 0, Operation);
				}
				else
				{
					Reference.Value = MathOperation.CalculateInner(true, 0, Operation);
				}
			}
			else
			{
				// Only string values go through placeholder expansion; values of other types are
				// written as stored.
				if (Value is string)
				{
					Reference.Value = BuildString();
				}
				else
				{
					Reference.Value = Value;
				}
			}

			return ExecuteResult.Continue;
		}

		/// <summary>
		/// Creates custom string of Value of type string
		/// </summary>
		private string BuildString()
		{
			string fullMsg = (string)Value;

			// A null string, or one without a percent sign, is returned as it is.
			if (fullMsg != null && fullMsg.Contains("%"))
			{
				//Replace references in text message
				if (References.Count > 0)
				{
					// Runs from the highest index down so that %10 is replaced before %1 can match
					// its prefix; references whose value is null leave their placeholders in the
					// text.
					for (int i = References.Count - 1; i >= 0; i--)
					{
						ValueReference vlref = References[i];

						if (vlref?.Value != null)
						{
							string name = "%" + i.ToString();

							if (fullMsg.Contains(name))
							{
								string val = CMString.ConvertValueToString(vlref.Value, vlref, Host, i, ref fullMsg);
								fullMsg = fullMsg.Replace(name, val);
							}
						}
					}
				}

				// Unescaped last so that the literal percent signs it produces are not read as
				// placeholders.
				if (fullMsg.Contains("/%/"))
				{
					fullMsg = fullMsg.Replace("/%/", "%");
				}
			}

			return fullMsg;
		}
	}
}
