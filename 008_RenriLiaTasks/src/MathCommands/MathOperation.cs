/*
 * Models one term of an arithmetic expression tree, and both prints it as infix text and evaluates
 * it. Each term holds an operator, a constant factor, an optional math function, an optional input
 * value reference and a list of nested sub-terms. CalculateList walks a list of terms and folds
 * each run of multiplications and divisions onto the term before it. CalculateInner gets a term's
 * value, recursing into its sub-terms, CalcuateSingle applies its operator and CalcualateFunction
 * applies its function. ToString recurses the same way and relies on OnInit having marked the
 * first sub-term, so that term prints without a leading operator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using BOSCommon.Node.Object;
using System.Globalization;
using BOSCommon.References.Common;

namespace RenriLia.Tasks.MathCommands
{
	[Serializable]
	public class MathOperation : HostObject
	{
		#region ctor
		/// <summary>
		/// Defaults give a neutral term: add the value unchanged (factor 1, no function), with an
		/// empty input reference and no sub-terms.
		/// </summary>
		public MathOperation() 
		{
			OperationType = MathOpertionTypes.Addition;
			ConstantFactor = 1;
			InputProperty = new ValueReference();
			Function = MathOperationFunction.none;
			SubOperations = new List<MathOperation>();
		}
		/// <summary>
		/// Only forwards to the base deserialization; the defaults set by the parameterless
		/// constructor are not applied here.
		/// </summary>
		public MathOperation(
			SerializationInfo info,
			StreamingContext ctxt) : base(info, ctxt)
        {
			
        }



		#endregion
		#region "EvaluationSettings"
		private MathOpertionTypes mOperationType;
		private double mConstantFactor;
		private ValueReference mInputProperty;
		private MathOperationFunction mFunction;
		private List<MathOperation> mSubOperations;
		private bool mIsSubOperation;
		private bool mFirstCommand;

		#endregion

		/// <summary>
		/// Builds text as operator, constant, function opening, input, sub-terms, then the closing
		/// bracket, so the function wraps both the input and the sub-terms. Example: Subtraction,
		/// factor 2, sqrt and an input gives " - 2 * sqrt(" followed by the input's text and ")".
		/// </summary>
		public override string ToString()
		{
			string opString = GetOperationString(this);

			string constant = "";
			bool consPresent = false;

			string function = "";
			bool funcPresent = false;
			
			string inValue = "";
			bool inValuePresent = false;

			string substring = "";
			bool subOperationsPresent = false;

			string functionclose = "";

			// float.Epsilon is the smallest positive float, so the constant is printed for
			// practically any factor other than 1.
			if (Math.Abs(ConstantFactor - 1) > float.Epsilon)
			{
				consPresent = true;
				constant = ConstantFactor.ToString(CultureInfo.InvariantCulture);
			}
			if (Function != MathOperationFunction.none)
			{
				funcPresent = true;
				if (consPresent)
				{
					function = " * " + Function.ToString() + "(";
				}
				else
				{
					function = Function.ToString() + "(";
				}
				functionclose = ")";
			}
			if (!string.IsNullOrEmpty(InputProperty.ObjectName))
			{
				inValuePresent = true;
				// A " * " joiner is added only when the constant sits directly before the input;
				// after a function opening bracket none is needed.
				if (consPresent && !funcPresent)
				{
					inValue = " * " + InputProperty?.ToString();
				}
				else
				{
					inValue = InputProperty.ToString();
				}
			}
			if (SubOperations.Count > 0)
			{
				subOperationsPresent = true;
				// Each sub-term's text starts with its own operator, except the one OnInit marked
				// as FirstCommand.
				string subOps = SubOperations.Aggregate("", (string current, MathOperation so) => current + so.ToString());
				if ((consPresent && !funcPresent) || inValuePresent)
				{
					substring = " * (" + subOps + ")";
				}
				else
				{
					substring = "(" + subOps + ")";
				}
			}
			// A term with no factor, function, input or sub-terms would print as an empty string,
			// so its factor (e.g. "1") is shown instead.
			if (!consPresent && !funcPresent && !inValuePresent && !subOperationsPresent)
			{
				constant = ConstantFactor.ToString(CultureInfo.InvariantCulture);
			}


			return opString + constant + function + inValue + substring + functionclose;
		}
		
		/// <summary>
		/// Gives an empty string for the first term of a list, or for an operator type that none of
		/// the checks match.
		/// </summary>
		private string GetOperationString(MathOperation op)
		{
			string retVal = "";

			if (op.OperationType == MathOpertionTypes.Addition)
			{
				retVal = " + ";
			}
			if (op.OperationType == MathOpertionTypes.Subtraction)
			{
				retVal = " - ";
			}
			if (op.OperationType == MathOpertionTypes.Multiplication)
			{
				retVal = " * ";
			}
			if (op.OperationType == MathOpertionTypes.Division)
			{
				retVal = " / ";
			}


			if (op.FirstCommand)
			{
				retVal = "";
			}
			
			return retVal;
		}

		#region Get/Set

		[SettingInfo]
		public MathOpertionTypes OperationType
		{
			get { return mOperationType; }
			set { mOperationType = value; OnPropertyChanged("OperationType"); }
		}
		[SettingInfo]
		public double ConstantFactor
		{
			get { return mConstantFactor; }
			set { mConstantFactor = value; OnPropertyChanged("ConstantFactor"); }
		}
		[SettingInfo]
		public ValueReference InputProperty
		{
			get { return mInputProperty; }
			set { mInputProperty = value; OnPropertyChanged("InputProperty"); }
		}
		[SettingInfo]
		public MathOperationFunction Function
		{
			get { return mFunction; }
			set { mFunction = value; OnPropertyChanged("Function"); }
		}
		[SettingInfo]
		public List<MathOperation> SubOperations
		{
			get { return mSubOperations; }
			set { mSubOperations = value; OnPropertyChanged("SubOperations"); }
		}
		[SettingInfo]
		public bool IsSubOperation
		{
			get { return mIsSubOperation; }
			set { mIsSubOperation = value; OnPropertyChanged("IsSubOperation"); }
		}
		[SettingInfo]
		public bool FirstCommand
		{
			get { return mFirstCommand; }
			set { mFirstCommand = value; OnPropertyChanged("FirstCommand"); }
		}
		#endregion

		/// <summary>
		/// Marks the first sub-term so its text starts without an operator.
		/// </summary>
		protected override void OnInit()
		{
			base.OnInit();
			if (SubOperations.Count > 0)
			{
				SubOperations[0].FirstCommand = true;
			}
		}

		/// <summary>
		/// Evaluates terms with multiplication and division binding tighter. Example, factor 1 and
		/// no functions: [Add 2, Mul 3, Add 4] gives 2, then 2*3=6 is added to the sum, then 4 is
		/// added, for 10.
		/// </summary>
		public static double CalculateList(double sumVal, List<MathOperation> operations)
		{
			for (int i = 0; i < operations.Count; i++)
			{
				int j = 0;
				// With first set to true, the head's own operator is ignored here and only its
				// scaled value is taken.
				double subVal = CalculateInner(true, 0, operations[i]);
				MathOperation so = operations[i];
				for (int oi = i + 1; oi < operations.Count; oi++)
				{
					MathOperation lso = operations[oi];
					// A run of multiplications and divisions ends at the next addition or
					// subtraction, which then starts a new group.
					if ((lso.OperationType == MathOpertionTypes.Addition) || lso.OperationType == MathOpertionTypes.Subtraction)
					{
						break;
					}

					j++;
					subVal = CalculateInner(false, subVal, lso);
				}
				// Skips the terms already folded into subVal.
				i += j;
				if (j > 0)
				{
					int sign = 1;
					// Only a Subtraction head negates the group; any other head type adds it.
					if (so.OperationType == MathOpertionTypes.Subtraction)
					{
						sign = -1;
					}
					sumVal += sign * subVal;
				}
				else
				{
					// With no run following, the grouped value is not used; the term's own
					// operator is applied to the running sum instead.
					if (i < operations.Count)
					{
						MathOperation op = operations[i];
						sumVal = CalculateInner(false, sumVal, op);
					}
				}
			}
			return sumVal;
		}		
		public static double CalculateInner(bool first, double sumVal, MathOperation operation)
		{
			double retVal;
			if (operation.SubOperations.Count == 0)
			{					
				retVal = 1;
				if (operation.InputProperty.Value != null)
				{
					retVal = Convert.ToDouble(operation.InputProperty.Value);
				}
				return CalcuateSingle(first, sumVal, retVal, operation);				
			}
			double subValue = 1;
			if (operation.InputProperty.Value != null)
			{
				subValue = Convert.ToDouble(operation.InputProperty.Value);
			}
			// Sub-terms are evaluated as their own list starting from 0, and their result
			// multiplies the term's input value.
			subValue *= CalculateList(0, operation.SubOperations);

			// The first flag is passed on, so the operation's own type is applied to sumVal unless
			// it heads a group.
			return CalcuateSingle(first, sumVal, subValue, operation);
		}
		/// <summary>
		/// When first is set, the result replaces sumVal; otherwise the operator combines it with
		/// sumVal. For an unrecognised operator, sumVal is returned unchanged. Division by a zero
		/// double yields infinity or NaN, not an exception.
		/// </summary>
		public static double CalcuateSingle(bool first, double sumVal, double propertyValue, MathOperation operation)
		{
			if (first)
			{
				sumVal = operation.ConstantFactor * CalcualateFunction(operation, propertyValue);
				return sumVal;
			}
			if (operation.OperationType == MathOpertionTypes.Addition)
			{
				sumVal += operation.ConstantFactor * CalcualateFunction(operation, propertyValue);
			}
			if (operation.OperationType == MathOpertionTypes.Subtraction)
			{
				sumVal -= operation.ConstantFactor * CalcualateFunction(operation, propertyValue);
			}
			if (operation.OperationType == MathOpertionTypes.Multiplication)
			{
				sumVal *= operation.ConstantFactor * CalcualateFunction(operation, propertyValue);
			}
			if (operation.OperationType == MathOpertionTypes.Division)
			{
				sumVal /= operation.ConstantFactor * CalcualateFunction(operation, propertyValue);
			}
			return sumVal;
		}
		/// <summary>
		/// Applies the chosen function to the value; for none it returns the value as it is.
		/// Out-of-domain inputs, such as acos(2) or log(-1), give NaN.
		/// </summary>
		public static double CalcualateFunction(MathOperation operation, double propertyValue)
		{
			switch (operation.Function)
			{
				case MathOperationFunction.abs:
					propertyValue = Math.Abs(propertyValue);
					break;
				case MathOperationFunction.acos:
					propertyValue = Math.Acos(propertyValue);
					break;
				case MathOperationFunction.asin:
					propertyValue = Math.Asin(propertyValue);
					break;
				case MathOperationFunction.atan:
					propertyValue = Math.Atan(propertyValue);
					break;
				case MathOperationFunction.ceil:
					propertyValue = Math.Ceiling(propertyValue);
					break;
				case MathOperationFunction.cos:
					propertyValue = Math.Cos(propertyValue);
					break;
				case MathOperationFunction.cosh:
					propertyValue = Math.Cosh(propertyValue);
					break;
				case MathOperationFunction.exp:
					propertyValue = Math.Exp(propertyValue);
					break;
				case MathOperationFunction.floor:
					propertyValue = Math.Floor(propertyValue);
					break;
				case MathOperationFunction.log:
					propertyValue = Math.Log(propertyValue);
					break;
				case MathOperationFunction.log10:
					propertyValue = Math.Log10(propertyValue);
					break;
				case MathOperationFunction.round:
					propertyValue = Math.Round(propertyValue);
					break;
				case MathOperationFunction.sign:
					propertyValue = Math.Sign(propertyValue);
					break;
				case MathOperationFunction.sin:
					propertyValue = Math.Sin(propertyValue);
					break;
				case MathOperationFunction.sinh:
					propertyValue = Math.Sinh(propertyValue);
					break;
				case MathOperationFunction.sqrt:
					propertyValue = Math.Sqrt(propertyValue);
					break;
				case MathOperationFunction.tan:
					propertyValue = Math.Tan(propertyValue);
					break;
				case MathOperationFunction.tanh:
					propertyValue = Math.Tanh(propertyValue);
					break;
				case MathOperationFunction.truncate:
					propertyValue = Math.Truncate(propertyValue);
					break;
				case MathOperationFunction.pow10:
					propertyValue = Math.Pow(10, propertyValue);
					break;
				default:
					break;
			}
			return propertyValue;
		}

		/// <summary>
		/// Subscribes the handler to the input of this term and of every nested term. Each call
		/// adds another subscription, so StopTriggers must be called with the same delegate to
		/// remove it.
		/// </summary>
		public void StartTriggers(ObjectPropertyChangedDelegate propertiesChanged)
		{
			this.InputProperty.PropertyChanged += propertiesChanged;
			foreach (MathOperation op in SubOperations)
			{
				op.StartTriggers(propertiesChanged);
			}
		}

		public void StopTriggers(ObjectPropertyChangedDelegate propertiesChanged)
		{
			this.InputProperty.PropertyChanged -= propertiesChanged;
			foreach (MathOperation op in SubOperations)
			{
				op.StopTriggers(propertiesChanged);
			}
		}
	}
}
