using System;
using BOSCommon.Object.Attributes;

namespace BOSCommon.Node.Settings
{
    /// <summary>
    /// Setting value shown as a button in the configurator: pressing it calls the node function
    /// FunctionName, after the user confirms Question when one is given.
    /// </summary>
    [Serializable]
    [Editor("General.Settings.CallFunctionEditor")]
    public class CallFunction
    {
        public CallFunction()
        {
        }

        public CallFunction(string text, string functionName, string question = "", object[] parameters = null)
        {
            Text = text;
            FunctionName = functionName;
            Question = question;
            Parameters = parameters;
        }

        /// <summary>Button text, e.g. "Reboot->".</summary>
        public string Text { get; set; }

        /// <summary>Name of the [NodeFunction] method called on the node.</summary>
        public string FunctionName { get; set; }

        /// <summary>Confirmation asked before the call; none when empty.</summary>
        public string Question { get; set; }

        /// <summary>Arguments passed to the function; none when null.</summary>
        public object[] Parameters { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
