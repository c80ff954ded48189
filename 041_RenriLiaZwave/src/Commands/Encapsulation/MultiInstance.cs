/*
 * Discovers a node's endpoints and their command classes, and unwraps endpoint-addressed frames.
 * ConfigureCommandClass asks for the endpoint report, and OnEndPointReport builds Value's endpoint
 * list and requests each endpoint's capabilities. OnCapabilityReport fills each entry and, once
 * Value.IsComplete is true, binds the node's value nodes to endpoints and marks the class
 * configured. Reports may also arrive unsolicited through OnStatusReceived. The static
 * StatusReceivedAsync strips the encapsulation and forwards the inner command with the source
 * endpoint as its instance.
 */
using RenriLia.Zwave.Common;
using RenriLia.Zwave.Driver.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace RenriLia.Zwave.Commands.Encapsulation
{
    [Serializable]
    public class MultiInstance : CommandClassInternal
    {
        /// <summary>
        /// This state is shared across reports and is published to Node.MultinstanceValue after the
        /// endpoint report and again on completion.
        /// </summary>
        public Settings.MultiInstanceValue Value = new();

        public MultiInstance() : base() { }

        /// <summary>
        /// Serializable constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public MultiInstance(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        public override byte CommandClassId => (byte)CommandClasses.MULTI_INSTANCE;


        public enum MultiInstanceCmd
        {
            EndPointGet = 0x07,
            EndPointReport = 0x08,
            CapabilityGet = 0x09,
            CapabilityReport = 0x0A,
            Encap = 0x0D,
        }

        /// <inheritdoc/>
        public override void ConfigureCommandClass()
        {
            GetCommand(MultiInstanceCmd.EndPointGet, MultiInstanceCmd.EndPointReport, OnEndPointReport);
        }

        public override void OnStatusReceived(byte[] data)
        {
            // Only the two reports are handled, and any other command byte is ignored.
            switch ((MultiInstanceCmd)data[0])
            {
                case MultiInstanceCmd.EndPointReport:
                    OnEndPointReport(data);
                    break;

                case MultiInstanceCmd.CapabilityReport:
                    OnCapabilityReport(data);
                    break;
            }
        }


        private bool OnEndPointReport(byte[] data)
        {
            // The low seven bits of Data[2] give the count, and endpoints are numbered from 1, so
            // a count of 3 yields entries 1, 2 and 3, each sending its own capability request.
            Value.Endpoints = data[2] & 0b01111111;
            // The list is replaced, so a repeated endpoint report discards any capabilities
            // gathered so far.
            Value.EndpointList = new List<Settings.MultiInstanceVelueEndpoint>();
            for (int i = 0; i < Value.Endpoints; i++)
            {
                var ep = new Settings.MultiInstanceVelueEndpoint() { EndPoint = i + 1 };
                Value.EndpointList.Add(ep);
                MultiChannelCmdCapabilityGet(ep.EndPoint);
            }
            Node.MultinstanceValue = Value;

            return true;
        }

        private bool OnCapabilityReport(byte[] data)
        {
            // A report for an endpoint not in the list changes nothing but still runs the
            // completion check below.
            int endpoint = data[1] & 0b01111111;
            var ep = Value.EndpointList.SingleOrDefault(x => x.EndPoint == endpoint);
            if (ep != null)
            {
                ep.Complete = true;
                ep.GenericClass = data[2];
                ep.SpecificClass = data[3];
                ep.Classes = new List<byte>();
                // Every byte after the specific class is taken as a supported command class id.
                for (int i = 4; i < data.Length; i++)
                {
                    ep.Classes.Add(data[i]);
                }
            }
            if (Value.IsComplete == true)
            {
                Node.MultinstanceValue = Value;
                foreach (var endpointEntry in Value.EndpointList)
                {
                    foreach (var cls in endpointEntry.Classes)
                    {
                        // For each class on each endpoint, an existing value node on that endpoint
                        // is kept. Otherwise the root node with instance 0 is moved to the
                        // endpoint, and only if none exists is a new node created and attached.
                        var cc = Node.ValueNodes.FirstOrDefault(x => x.CommandClassId == cls && x.Instance == endpointEntry.EndPoint);
                        if (cc == null)
                        {
                            var rootValue = Node.ValueNodes.FirstOrDefault(x => x.CommandClassId == cls && x.Instance == 0);
                            if (rootValue != null)
                            {
                                // The root node can be claimed only once. If endpoints 1 and 2
                                // both list a class, endpoint 1 takes the instance-0 node, and
                                // endpoint 2, finding none left, gets a newly created one.
                                rootValue.Instance = (byte)endpointEntry.EndPoint;
                                rootValue.Host.ForcePropertyChange(nameof(CommandClassValue.Instance));
                                rootValue.Host.Rename(rootValue.Host.Name + " " + rootValue.Instance);
                            }
                            else
                            {
                                var created = Helpers.CommandClassHelper.CreateValueNode(cls, Node);
                                if (created is CommandClassValue createdValue)
                                {
                                    createdValue.Instance = (byte)endpointEntry.EndPoint;
                                    Node.Host.AddSubnode(created.Name + " " + createdValue.Instance, createdValue);
                                    Node.AddCommandClass(createdValue);
                                }
                            }
                        }
                    }
                }
                SetConfigured();
            }
            return true;
        }


        private void MultiChannelCmdCapabilityGet(int endpoint)
        {
            GetCommand(MultiInstanceCmd.CapabilityGet, MultiInstanceCmd.CapabilityReport, OnCapabilityReport, new byte[] { (byte)endpoint });
        }

        public static async Task<bool> StatusReceivedAsync(IZwaveDriver driver, ZwaveStatus status)
        {
            try
            {
                // At least four bytes are required. The low seven bits of Data[1] are the
                // endpoint, Data[2] is skipped, Data[3] is the inner class id and the rest is its
                // payload, which may be empty.
                if (status.ClassId == (byte)CommandClasses.MULTI_INSTANCE && status.Data[0] == (byte)MultiInstanceCmd.Encap && status.Data.Length > 3)
                {
                    byte endpoint = (byte)(status.Data[1] & 0b01111111);
                    byte classid = status.Data[3];
                    byte[] newdata = new byte[status.Data.Length - 4];
                    Array.Copy(status.Data, 4, newdata, 0, status.Data.Length - 4);
                    await driver.UpdateStatusAsync(new ZwaveStatus(status.NodeId, classid, newdata, endpoint));

                    return true;
                }
            }
            catch (Exception ex)
            {
                driver.Device.DeviceException("MultiInstance parser error.", ex);
            }
            return false;
        }
    }
}
