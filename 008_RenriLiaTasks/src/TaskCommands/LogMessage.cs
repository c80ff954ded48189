/*
 * Writes a configured message to the device log at the chosen message type when the task command
 * runs. Before logging, the placeholders %0, %1 and so on are replaced with the values of the
 * matching entries in References, and the escape /%/ becomes a literal percent sign. Execute
 * returns Continue, so the task goes on to its next command.
 */
using BOSCommon.Log.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using BOSCommon.ValueTypes;
using RenriLia.Tasks.Common;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace RenriLia.Tasks.TaskCommands
{
	/// <summary>
	/// Task command to log a message to log
	/// </summary>
	[Serializable]
	public class LogMessage : TaskCommandBase
	{
		private string _message;
		private MessageType _messageType;
		private List<ValueReference> _references;

		#region Constructors

		/// <summary>
		/// New commands start as empty Info messages with no references; the deserialization
		/// constructor sets no defaults of its own.
		/// </summary>
		public LogMessage() : base()
		{
			MessageType = MessageType.Info;
			Message = "";
			References = new List<ValueReference>();
		}

		/// <summary>
		/// Deserialization constructor
		/// </summary>
		public LogMessage(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		#endregion

		#region Overrides

		public override string ToString()
		{
			return "LogMessage (" + MessageType.ToString() + "): \"" + Message + "\"";
		}

		public override string ConfigEditorType
		{
			get
			{
				return "Tasks.Config.TaskCommandEditors.LogMessageForm";
			}
		}

		#endregion

		#region Public getters and setters

		/// <summary>
		/// Message to be written
		/// </summary>
		[SettingInfo(OldSerName = "mMessage")]
		public string Message
		{
			get
			{
				return _message;
			}
			set
			{
				_message = value;
				OnPropertyChanged("Message");
			}
		}

		/// <summary>
		/// Type of the message
		/// </summary>
		[SettingInfo(OldSerName = "mType")]
		public MessageType MessageType
		{
			get
			{
				return _messageType;
			}
			set
			{
				_messageType = value;
				OnPropertyChanged("MessageType");
			}
		}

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
		/// Executes task and sends message to log
		/// </summary>
		/// <returns></returns>
		public override ExecuteResult Execute()
		{
			// The log entry carries the fixed source RenriLia.Tasks and the host path along with
			// the built text.
			Host.Server.LogDeviceMessage(MessageType, "RenriLia.Tasks", this.Host.Path, BuildString());
			return ExecuteResult.Continue;
		}

		/// <summary>
		/// Creates custom string of message
		/// </summary>
		private string BuildString()
		{
			string fullMsg = Message;

			// A message without a percent sign is returned unchanged, and so is a null message.
			if (fullMsg != null && fullMsg.Contains("%"))
			{
				//Replace references in text message
				if (References.Count > 0)
				{
					// Indexes run from highest to lowest so that, for example, %10 is replaced
					// before %1; otherwise %1 would match its prefix and leave the value of %1
					// followed by 0. A reference whose value is null leaves its placeholder in the
					// text.
					for (int i = References.Count - 1; i >= 0; i--)
					{
						ValueReference vlref = References[i];

						if (vlref?.Value != null)
						{
							string name = "%" + i.ToString();

							if (fullMsg.Contains(name))
							{
								// fullMsg is passed by ref, so the conversion may itself change
								// the message before the placeholder is replaced.
								string val = CMString.ConvertValueToString(vlref.Value, vlref, Host, i, ref fullMsg);
								fullMsg = fullMsg.Replace(name, val);
							}
						}
					}
				}

				// Done last so that an escaped percent sign is not read as a placeholder.
				if (fullMsg.Contains("/%/"))
				{
					fullMsg = fullMsg.Replace("/%/", "%");
				}
			}

			return fullMsg;
		}
	}
}
