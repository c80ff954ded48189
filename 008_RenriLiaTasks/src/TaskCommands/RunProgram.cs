/*
 * Starts an external program with a working directory and an argument string when the task command
 * runs. All three settings default to empty values. Execute launches the process through
 * OS.StartProcessAsync and returns Continue. ToString joins the directory, file name and arguments
 * with spaces for display.
 */
using BOSCommon.Helpers.Hardware;
using BOSCommon.Object.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Tasks.Common;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Tasks.TaskCommands
{
	/// <summary>
	/// Task command for RunProgram command.
	/// </summary>
	[Serializable]
	public class RunProgram : TaskCommandBase
    {
        private string _workingDirectory;
        private string _fileName;
        private CMString _arguments;

        #region Constructors

        /// <summary>
        /// Arguments is a CMString rather than a plain string; Execute uses only its ToString text.
        /// </summary>
        public RunProgram() : base()
		{
            WorkingDirectory = "";
            FileName = "";
            Arguments = new CMString();
        }

		/// <summary>
		/// Deserialization constructor
		/// </summary>
		public RunProgram(SerializationInfo info, StreamingContext ctxt) : base (info, ctxt)
		{

		}

		#endregion

        #region Overrides

        public override string ToString()
        {
            // A null Arguments adds nothing after the last space.
            return "RunProgram: " + WorkingDirectory + " " + FileName + " " + Arguments?.ToString();
        }

        public override string ConfigEditorType
        {
            get
            {
                return "Tasks.Config.TaskCommandEditors.TaskCommandForm";
            }
        }

        #endregion

        #region Public getters and setters

        [SettingInfo]
        public string WorkingDirectory
        {
            get
            {
                return _workingDirectory;
            }
            set
            {
                _workingDirectory = value;
                OnPropertyChanged("WorkingDirectory");
            }
        }

        [SettingInfo]
        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                _fileName = value;
                OnPropertyChanged("FileName");
            }
        }

        [SettingInfo]
        public CMString Arguments
        {
            get
            {
                return _arguments;
            }
            set
            {
                _arguments = value;
                OnPropertyChanged("Arguments");
            }
        }

        #endregion

        /// <summary>
        /// Starts the process.
        /// </summary>
        /// <returns></returns>
        public override ExecuteResult Execute()
        {
            // A null Arguments is passed as an empty string. The start call's return value is
            // discarded, and Continue is returned without waiting on it.
            OS.StartProcessAsync(FileName, Arguments?.ToString() ?? "", WorkingDirectory);
            return ExecuteResult.Continue;
        }
    }
}
