/*
 * Abstract base node that presents a device as an accessory with an Aid and characteristics
 * addressed by iid. OnCreate clears the Aid and draws a random serial. OnInit finds the parent
 * Endpoints node and takes a new Aid when the current one is zero or is held by another HAPDevice
 * under that host. GetCharacteristics answers ids below 8 from fixed accessory information and
 * passes other ids to ReferenceList. That list is created on start and set to null on stop. Value
 * changes go back out through ReportPropertyChanged to the Endpoints node.
 */
using BOSCommon;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using ZalraNor.Driver.Enums;
using ZalraNor.HAP;
using ZalraNor.HAP.Service;
using ZalraNor.References.Base;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZalraNor.Devices.Base
{
    [Serializable]
    public abstract class HAPDevice : NodeBase
    {
        /// <summary>
        /// Set in OnInit; ReportPropertyChanged dereferences it, so OnInit has to run first.
        /// </summary>
        protected Endpoints EndpointsNode;
        private string _serialNumber;
        private uint _aid;
        private List<ReferenceBase> _referenceList;
        [NodeSetting(Hidden = true, ReadOnly = true)]
        public string SerialNumber
        {
            get => _serialNumber;
            set
            {
                _serialNumber = value;
                OnPropertyChanged(nameof(SerialNumber));
            }
        }
        [NodeSetting(Hidden = true, ReadOnly = true)]
        public uint Aid
        {
            get => _aid;
            set
            {
                _aid = value;
                OnPropertyChanged(nameof(Aid));
            }
        }
        /// <summary>
        /// Name follows the host node's name, while Manufacturer and Model are constant strings.
        /// </summary>
        public string Name => Host.Name;
        public string Manufacturer => "RenriLia";
        public string Model => "BOS4 Bridge";
        /// <summary>
        /// The references that answer iid lookups. It is null before start and after stop, and
        /// GetReferenceByIid throws on null.
        /// </summary>
        protected List<ReferenceBase> ReferenceList
        {
            get => _referenceList;
            set
            {
                _referenceList = value;
                OnPropertyChanged(nameof(ReferenceList));
            }
        }
        public HAPDevice() { }
        public HAPDevice(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }
        #region Base functions
        protected override void OnInit()
        {
            base.OnInit();
            EndpointsNode = (Endpoints)Host.GetParentObject(typeof(Endpoints));
            // Finds every other HAPDevice under the Endpoints host that has the same Aid, so this
            // node does not keep a clashing id.
            var existingDevices = ((HostObject)EndpointsNode).Host.GetDescendantsNodeObjectsOfType<HAPDevice>().Where(x => x.Aid == Aid && x != this).ToList();
            // Aid 0 counts as unassigned; OnCreate writes 0 for exactly that reason.
            if (Aid == 0 || existingDevices.Count > 0)
            {
                Aid = EndpointsNode.GetNextAid();
            }
        }
        protected override void OnCreate()
        {
            base.OnCreate();
            Aid = 0;
            SerialNumber = GenerateRandomSerial();
        }
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            // Starts empty on each start, and GetReferenceByIid searches only what is added after
            // this point.
            ReferenceList = new List<ReferenceBase>();
        }
        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            ReferenceList.Clear();
            ReferenceList = null;
        }

        /// <summary>
        /// Sends the change with this device's current Aid, so the Aid must already be assigned.
        /// </summary>
        public void ReportPropertyChanged(uint iid, object? value)
        {
            EndpointsNode.ReportCharacteristicsChange(Aid, iid, value);
        }
        #endregion
        #region devices
        public virtual Accessory GetAccessoryData()
        {
            // Manufacturer and Model are constant, so this null result in practice depends on a
            // blank host name or serial.
            if (string.IsNullOrWhiteSpace(Name) || string.IsNullOrWhiteSpace(Manufacturer) || string.IsNullOrWhiteSpace(Model) || string.IsNullOrWhiteSpace(SerialNumber))
                return null;
            var service = new AccessoryInformationService(Manufacturer, Model, Name, SerialNumber, null);
            return new Accessory(Aid) { Services = { service } };
        }
        /// <summary>
        /// Turns a write into a status code. A missing or unset reference gives DoesNotExists, a
        /// read-only one gives CannotWriteToReadOnly, and any exception from the lookup or from
        /// SetValue gives UnableToCommunicate.
        /// </summary>
        public virtual HAPStatusCodes UpdateValueByIid(uint iid, object? value)
        {
            try
            {
                var id = GetReferenceByIid(iid);
                if (id == null || !id.IsSet())
                {
                    // Iid 2 is the write-only bool slot in GetCharacteristics, so a write to it
                    // reports Success without changing anything.
                    if (iid == 2)
                    {
                        return HAPStatusCodes.Success;
                    }
                    return HAPStatusCodes.DoesNotExists;
                }
                if (!id.SupportsWrite)
                {
                    return HAPStatusCodes.CannotWriteToReadOnly;
                }
                id.SetValue(value);
                return HAPStatusCodes.Success;
            }
            catch
            {
                return HAPStatusCodes.UnableToCommunicate;
            }
        }
        /// <summary>
        /// Looks only in ReferenceList, so null comes back for an unknown iid and also for a
        /// reference whose value is null.
        /// </summary>
        public object? GetValueByIid(uint iid)
        {
            return GetReferenceByIid(iid)?.GetValue();
        }

        public HAPCharacteristic GetCharacteristics(uint aid, uint iid, bool includeMeta, bool includePerms, bool includeType)
        {
            // Ids below 8 are fixed accessory information slots answered without ReferenceList.
            // Ids 0, 1 and 7 match no branch and return a bare entry with status 0 and no value.
            if (iid < 8)
            {
                var act = new HAPCharacteristic
                {
                    Aid = aid,
                    Iid = iid,
                    Status = 0
                };
                // Iid 2 has no value and only the pw permission, which matches the write path that
                // accepts it.
                if (iid == 2)
                {
                    if (includeMeta)
                        act.Format = "bool";
                    if (includePerms)
                        act.Permissions = new[] { "pw" };
                    if (includeType)
                        act.Type = "14";
                }
                else if (iid == 3)
                {
                    act.Value = Manufacturer;
                    if (includeMeta)
                        act.Format = "string";
                    if (includePerms)
                        act.Permissions = new[] { "pr" };
                    if (includeType)
                        act.Type = "20";
                }
                else if (iid == 4)
                {
                    act.Value = Model;
                    if (includeMeta)
                        act.Format = "string";
                    if (includePerms)
                        act.Permissions = new[] { "pr" };
                    if (includeType)
                        act.Type = "21";
                }
                else if (iid == 5)
                {
                    act.Value = Name;
                    if (includeMeta)
                        act.Format = "string";
                    if (includePerms)
                        act.Permissions = new[] { "pr" };
                    if (includeType)
                        act.Type = "23";
                }
                else if (iid == 6)
                {
                    act.Value = SerialNumber;
                    if (includeMeta)
                        act.Format = "string";
                    if (includePerms)
                        act.Permissions = new[] { "pr" };
                    if (includeType)
                        act.Type = "30";
                }
                return act;
            }

            // For larger ids, a missing reference gives an int-typed entry whose Status is
            // DoesNotExists (-70409).
            var reference = GetReferenceByIid(iid);
            if (reference == null)
            {
                return new HAPCharacteristicInt
                {
                    Aid = aid,
                    Iid = iid,
                    Status = (int)HAPStatusCodes.DoesNotExists
                };
            }
            return reference.GetCharacteristics(aid,iid, includeMeta, includePerms, includeType);
        }
        #endregion
        #region Utility
        /// <summary>
        /// Builds 12 characters drawn from A–Z and 0–9, using a new Random on each call.
        /// </summary>
        private string GenerateRandomSerial()
        {
            var chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            var stringChars = new char[12];
            var random = new Random();

            for (var i = 0; i < stringChars.Length; i++)
            {
                stringChars[i] = chars[random.Next(chars.Length)];
            }

            return new String(stringChars);
        }
        private ReferenceBase GetReferenceByIid(uint iid)
        {
            // SingleOrDefault throws when two references share an iid; in UpdateValueByIid that
            // exception becomes UnableToCommunicate.
            return ReferenceList.SingleOrDefault(x => x.Iid == iid);
        }
        #endregion
    }
}
