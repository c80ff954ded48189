using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace BOSCommon.Drivers.Matter
{
    /// <summary>
    /// A command sent to a Matter server: {message_id, command, args}. Kept by the request/response
    /// mapper until the server's reply with the same message id comes back.
    /// </summary>
    public class CommandMessage
    {
        /// <summary>The argument holding a device command's name.</summary>
        public const string COMMAND_NAME_STR = "command_name";

        public CommandMessage(string messageId, string command, Dictionary<string, object> args = null)
        {
            MessageId = messageId;
            Command = command;
            Args = args ?? new Dictionary<string, object>();
        }

        public string MessageId { get; }

        public string Command { get; }

        public Dictionary<string, object> Args { get; }

        /// <summary>Sent once this command's success reply arrives.</summary>
        public CommandMessage OnSuccessCommand { get; set; }

        /// <summary>The argument converted to T; default(T) when the command has no such argument.</summary>
        public T GetArgument<T>(string name)
        {
            if (!Args.TryGetValue(name, out object value) || value == null)
            {
                return default;
            }
            try
            {
                return value is T typed ? typed : JToken.FromObject(value).ToObject<T>();
            }
            catch (Exception e)
            {
                throw new CommandMessageArgumentReadException($"Argument '{name}' of command {Command} (Id: {MessageId}) is not a {typeof(T).Name}.", e);
            }
        }
    }
}
