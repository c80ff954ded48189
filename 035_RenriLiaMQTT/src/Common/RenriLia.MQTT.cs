/*
 * Holds tracking data for one client: its identifier plus the topic, payload text and time of its
 * latest message, all stored as strings. The class is marked serializable.
 */
using BOSCommon.Data.Converters;
using RenriLia.MQTT.Common;
using RenriLia.Tasks;
using MQTTnet;
using MQTTnet.Exceptions;
using MQTTnet.Extensions.ManagedClient;
using Newtonsoft.Json;
using System;
using System.Net.NetworkInformation;

namespace RenriLia.MQTT.Common
{
    [Serializable]
    public class Client
    {
        public string ClientId { get; set; }
        public string LastTopic { get; set; }
        public string LastMessage { get; set; }
        public string LastMessageTime { get; set; }

        /// <summary>
        /// Leaves every property null until it is set.
        /// </summary>
        public Client() { }

        public Client(string clientId)
        {
            ClientId = clientId;
        }
    }
}
