/*
 * RunFunction is a button control tied to an object's function through a ThemeFunctionReference,
 * with a stored parameter list and an optional repeat interval. OnCreate gives it an empty
 * reference and an empty list, and leaves repeating off. OnInit passes the stored parameters to
 * the reference and keeps the list it returns. ButtonSettable is reported as true unconditionally.
 */
using BOSCommon;
using BOSCommon.Drawing;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Node.Common;
using BOSCommon.Object.Attributes;
using TelvaZo.Common;
using TelvaZo.References;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TelvaZo.Controls
{
    /// <summary>
    /// Control for executing controlled object's functions. Can be configured to show a confirmation dialog before function execution.
    /// </summary>
    [Serializable]
    [ControlInfo(DisplayName = "Run Function", Info = "Control for executing controlled object's functions. Can be configured to show a confirmation dialog before function execution.", 
        Icon="RunFunction.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class RunFunction : ButtonBase, IFunctionControl
    {
        #region Fields

        /// <summary>
        /// RepeatTimeout instance field
        /// </summary>
        private int mRepeatTimeout;

        private ThemeFunctionReference mFunction;
        /// <summary>
        /// Parameter values for the function. OnInit replaces this list with the result of
        /// GetFunctionParameters.
        /// </summary>
        private List<object> mParameters;


        #endregion Fields

        #region Constructors

        public RunFunction()
            : base()
        {

        }

        public RunFunction(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        { }

        #endregion Constructors

        #region Properties

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType
        {
            get { return "TelvaZo.Controls.RunFunctionControl"; }
        }


        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ButtonSettable
        {
            get { return true; }
        }


        [SettingInfo(DisplayName = "Function", Description = "Object's function controlled by this user control.", TemplateIgnore = true, OldSerName = "CMObjectFunctionName")]
        public ThemeFunctionReference ObjectFunction
        {
            get { return mFunction; }
            set
            {
                mFunction = value;
                OnPropertyChanged("ObjectFunction");
            }
        }


        [SettingInfo(DisplayName = "Parameters", Editor = "Theme.TypeEditors.FunctionParametersTypeEditor")]
        public List<object> Parameters
        {
            get { return mParameters; }
            set
            {
                mParameters = value;
                OnPropertyChanged("Parameters");
            }
        }


        [SettingInfo(DisplayName = "Repeat Timeout", Category = "Repeat", Description = "Timeout in ms for repeated function call. Minimum value is 100 ms. Value 0 disables the repeated operation.", OldSerName = "mRepeatTimeout")]
        public int RepeatTimeout
        {
            get { return mRepeatTimeout; }
            set
            {
                // Values are normalized: 1 to 99 become 100, zero and negatives become 0, and 100
                // or more are kept. For example, 50 gives 100, -5 gives 0 and 250 gives 250. Every
                // branch raises the notification.
                if (value > 0 && value < 100)
                {
                    mRepeatTimeout = 100;
                    OnPropertyChanged("RepeatTimeout");
                }
                else if (value < 1)
                {
                    mRepeatTimeout = 0;
                    OnPropertyChanged("RepeatTimeout");
                }
                else
                {
                    mRepeatTimeout = value;
                    OnPropertyChanged("RepeatTimeout");
                }
            }
        }

        #endregion Properties

        protected override void OnCreate()
        {
            base.OnCreate();
            Image = new BOSCommon.References.ImageReference("RunFunction.svg");
            // The field is written directly, so no RepeatTimeout notification is raised here,
            // unlike for the other defaults.
            mRepeatTimeout = 0;
            ObjectFunction = new ThemeFunctionReference();
            Parameters = new List<object>();
        }

        protected override void OnInit()
        {
            base.OnInit();
            // ObjectFunction must be non-null here. The result goes through the setter, which
            // raises the Parameters change.
            Parameters = ObjectFunction.GetFunctionParameters(Parameters);
        }

        #region Interface Implementations

        #region IFunctionControl

        NodeHost IFunctionControl.Host
        {
            get { return Host; }
            set { Host = value; }
        }

        #endregion IFunctionControl

        #endregion Interface Implementations
    }
}
