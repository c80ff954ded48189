/*
 * Collects the endpoints reported for a multi-instance device and tells whether every one of them
 * is complete.
 */
using System.Collections.Generic;
using System.Linq;

// ReSharper disable once CheckNamespace

namespace RenriLia.Zwave.Commands.Encapsulation.Settings
{
    [System.Serializable]
    public class MultiInstanceValue
    {
        public bool IsComplete
        {
            // An empty list counts as incomplete.
            get { return EndpointList.Count > 0 && EndpointList.All(x => x.Complete); }
        }

        public int Endpoints = -1;
        public List<MultiInstanceVelueEndpoint> EndpointList = new List<MultiInstanceVelueEndpoint>();
    }
}
