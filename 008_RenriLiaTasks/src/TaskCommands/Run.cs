/*
 * Calls a referenced function with stored parameters when the task command runs, and can also
 * abort the referenced program. OnInit lets the reference rebuild the parameter list, Execute
 * passes that list to the function and returns Continue, and ToString shows the call as the
 * reference followed by its arguments in parentheses.
 */
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using BOSCommon.References.Common;
using BOSCommon.ValueTypes;
using RenriLia.Tasks.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace RenriLia.Tasks.TaskCommands
{
	/// <summary>
	/// Task command to run function at programmed sites
	/// </summary>
	[Serializable]
	[Editor("Tasks.Config.TaskCommandEditors.FunctionSelectorEditor")]
	public class Run : TaskCommandBase
	{
		FunctionReference _reference;
		private List<object> _parameters;

		#region Constructors

		/// <summary>
		/// New commands start with an empty function reference and no parameters.
		/// </summary>
		public Run() : base()
		{
			Reference = new FunctionReference();
			Parameters = new List<object>();
		}

		/// <summary>
		/// Deserialization constructor
		/// </summary>
		public Run(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		#endregion

		#region Overrides

		public override string ToString()
		{
			string res = (Reference?.ToString()) + "(";
			if (Parameters != null)
			{
				// Each parameter is added followed by ", ", and the last separator is then cut
				// off; for parameters 1 and null this gives "(1, )" after the reference text.
				res = Parameters.Aggregate(res, (current, obj) => current + (obj?.ToString() + ", "));

				if (Parameters.Count > 0)
				{
					res = res.Remove(res.Length - 2, 2);
				}
			}
			res += ")";
			return res;
		}

		public override string ConfigEditorType
		{
			get
			{
				return "Tasks.Config.TaskCommandEditors.FunctionSelectorForm";
			}
		}

		#endregion

		#region Public getters and setters

		/// <summary>
		/// Function reference
		/// </summary>
		[SettingInfo(OldSerName = "PropertyPath")]
		public FunctionReference Reference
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
		/// Parameters of execution
		/// </summary>
		[JsonIgnore]
		[SettingInfo]
		public List<object> Parameters
		{
			get
			{
				return _parameters;
			}
			set
			{
				_parameters = value;
				OnPropertyChanged("Parameters");
			}
		}

		#endregion

		protected override void OnInit()
		{
			base.OnInit();

			// The current list is handed to the reference, and the list it returns is the one
			// Execute uses.
			Parameters = Reference.GetFunctionParameters(Parameters);
		}

		/// <summary>
		/// Executes task and runs function
		/// </summary>
		/// <returns></returns>
		public override ExecuteResult Execute()
		{
			Reference.ExecuteFunction(Parameters);
			return ExecuteResult.Continue;
		}

		/// <summary>
		/// Aborts the referenced program if it is running
		/// </summary>
		public void Abort()
		{
			// Acts only when the referenced host's node is a Program that is in the Running state;
			// in every other case nothing happens.
			if (Reference.ReferencedHost.NodeObject is Program p && p.State == ProgramState.Running)
				p.Commands.Abort();
		}
	}
}
