/*
 * Persists retained MQTT messages as a JSON array in one fixed file under the system temp folder.
 * Saving creates the folder first and overwrites the whole file. Loading returns an empty list
 * when the file is missing, and deleting removes the file. All of these methods do their work
 * synchronously and return tasks that are already completed.
 */
using MQTTnet;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace RenriLia.MQTT.Common
{
    public class RetainedMessageHandler
    {
        private const string Filename = "RetainedMessages.json";

        public static Task SaveRetainedMessagesAsync(IList<MqttApplicationMessage> messages)
        {
            CreateDirectory();
            File.WriteAllText(GetFileName(), JsonConvert.SerializeObject(messages));

            return Task.FromResult(0);
        }

        private static void CreateDirectory()
        {
            var path = GetPath();
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        public static Task<IList<MqttApplicationMessage>> LoadRetainedMessagesAsync()
        {
            IList<MqttApplicationMessage> retainedMessages;
            if (File.Exists(GetFileName()))
            {
                retainedMessages = JsonConvert.DeserializeObject<List<MqttApplicationMessage>>(File.ReadAllText(GetFileName()));
            }
            else
            {
                retainedMessages = new List<MqttApplicationMessage>();
            }

            return Task.FromResult(retainedMessages);
        }

        public static string GetPath()
        {
            // Path.GetTempPath ends with a separator, so none is inserted before the RenriLia
            // folder name.
            return $"{Path.GetTempPath()}RenriLia{Path.DirectorySeparatorChar}MqttBroker";
        }

        public static string GetFileName()
        {
            return $"{GetPath()}{Path.DirectorySeparatorChar}{Filename}";
        }

        public static Task DeleteRetainedMessages()
        {
            // File.Delete raises no error when only the file is absent, and the folder is left in
            // place.
            File.Delete(GetFileName());
            return Task.CompletedTask;
        }
    }
}
