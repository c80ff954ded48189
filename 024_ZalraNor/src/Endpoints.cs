/*
 * Hosts a pairing server and a Bonjour advertisement for this node, and keeps the pairing state
 * (users, key, pairing ID, configuration number, failed attempts) as node settings. OnStartAsync
 * builds the server and then Bonjour, but only when Enabled is true. OnStopAsync closes and nulls
 * both, so the members that use them make null-conditional calls while the node is stopped. The
 * user methods edit the Users list in place and raise the change notification by hand.
 * GetAccessories joins this node's own accessory with the data of every descendant HAPDevice, and
 * GetNextAid and GetDeviceByAid search those same devices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using ZalraNor.Common;
using ZalraNor.Driver;
using ZalraNor.Devices.Base;
using ZalraNor.HAP.Service;
using ZalraNor.HAP;



namespace ZalraNor;

[NodeInfo(DisplayName = "Endpoints", Icon = "HomeKit.svg", Info = "HomeKit endpoints node.", Parents = "ZalraNor.HomeKit, ZalraNor")]
[Serializable]
public class Endpoints : NodeBase
{
    public Endpoints()
    {
    }

    public Endpoints(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <summary>
    /// Sets first-time defaults: an empty user list, an empty password and key, a fresh random
    /// pairing ID, configuration number 1 and a 1000 ms event interval.
    /// </summary>
    protected override void OnCreate()
    {
        base.OnCreate();

        Users = new List<User>();
        Password = "";
        AccessoryLTSK = "";
        AccessoryPairingID = GenerateRandomMac();
        ConfigurationNumber = 1;
        EventsIntervalInMs = 1000;
    }

    /// <summary>
    /// Both stay null until OnStartAsync runs with Enabled true, and are null again after
    /// OnStopAsync.
    /// </summary>
    private HAPServer mHAPServer;
    private Bonjour mBonjour;

    private bool mEnabled;
    private int mPort;
    private uint mEventsIntervalInMs;
    private bool mPaired;
    private int mFailedAuthAttempts;
    private string mPassword;
    private string mAccessoryLTSK;
    private string mAccessoryPairingID;
    private ushort mConfigurationNumber;
    private List<User> mUsers;

    [NodeSetting] public bool Enabled { set { mEnabled = value; OnPropertyChanged(nameof(Enabled)); } get => mEnabled; }

    [NodeSetting] public int Port { set { mPort = value; OnPropertyChanged(nameof(Port)); } get => mPort; }

    /// <summary>
    /// The setter accepts any value; the 1000 minimum is applied only when
    /// GetDelayBetweenEventsInMs reads it.
    /// </summary>
    [NodeSetting(DisplayName = "Events Interval In Milliseconds", Description = "An interval in which characteristics changes are sent to (Apple) controller. During this time, the events are coalesced. Minimum value is 1000.")]
    public uint EventsIntervalInMs
    {
        set { mEventsIntervalInMs = value; OnPropertyChanged(nameof(EventsIntervalInMs)); }
        get => mEventsIntervalInMs;
    }

    [NodeSetting(ReadOnly = true)] public bool Paired { set { mPaired = value; OnPropertyChanged(nameof(Paired)); } get => mPaired; }

    [NodeSetting(DisplayName = "Failed Authentication Attempts", ReadOnly = true)]
    public int FailedAuthAttempts { set { mFailedAuthAttempts = value; OnPropertyChanged(nameof(FailedAuthAttempts)); } get => mFailedAuthAttempts; }

    [NodeSetting(ReadOnly = true)] public string Password { set { mPassword = value; OnPropertyChanged(nameof(Password)); } get => mPassword; }

    [NodeSetting(ReadOnly = true, Category = "Server")]
    public string AccessoryLTSK
    {
        set { mAccessoryLTSK = value; OnPropertyChanged(nameof(AccessoryLTSK)); }
        get => mAccessoryLTSK;
    }

    [NodeSetting(ReadOnly = true, Category = "Server")]
    public string AccessoryPairingID
    {
        set { mAccessoryPairingID = value; OnPropertyChanged(nameof(AccessoryPairingID)); }
        get => mAccessoryPairingID;
    }

    [NodeSetting(ReadOnly = true, Category = "Configuration Number")]
    public ushort ConfigurationNumber
    {
        set { mConfigurationNumber = value; OnPropertyChanged(nameof(ConfigurationNumber)); }
        get => mConfigurationNumber;
    }

    /// <summary>
    /// AddUser, UpdateUser and RemoveUser change this list in place rather than through the setter,
    /// so each of them raises the notification itself.
    /// </summary>
    [NodeSetting(ReadOnly = true, Hidden = true)] public List<User> Users { set { mUsers = value; OnPropertyChanged(nameof(Users)); } get => mUsers; }


    /// <summary>
    /// Calls mBonjour without a null check, so it needs the node started with Enabled true;
    /// otherwise it throws NullReferenceException.
    /// </summary>
    [NodeFunction(DisplayName = "Restart Bonjour", Description = "Bonjour will stop, increase its configuration number and start again. This is needed when changes are made, such as adding/removing/changing device. It will let the (Apple) controller know that there were changes.")]
    public void RestartBonjour()
    {
        mBonjour.IncreaseConfigurationNumber();
        this.WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Information, $"Bonjour restarted with configuration number {ConfigurationNumber}");
    }

    [NodeFunction(Description = "Completely reset HAP server by removing all pairing data and generate new pairing id. This is needed when you want to include it again into the (Apple) controller.")]
    public void Reset()
    {
        // All pairing data is cleared before the server is stopped and started again; the
        // null-conditional calls turn the restart and the Bonjour update into no-ops when the node
        // is not running.
        FailedAuthAttempts = 0;
        Paired = false;
        Users.Clear();
        Password = "";
        AccessoryLTSK = "";
        AccessoryPairingID = GenerateRandomMac();
        ConfigurationNumber = 1;
        mHAPServer?.StopServer();
        mHAPServer?.StartServer();
        mBonjour?.IncreaseConfigurationNumber();
    }

    protected override async Task OnStartAsync()
    {
        await base.OnStartAsync();
        // When disabled, neither the server nor Bonjour is created and both fields stay null.
        if (!Enabled)
            return;

        mHAPServer = new HAPServer(this, Port);
        mHAPServer.StartServer();
        // A Port of 0 is replaced by the port the started server reports, so the setting holds its
        // final value before Bonjour is created.
        if (Port == 0)
            Port = mHAPServer.Port;

        mBonjour = new Bonjour(this);
        mBonjour.Advertise();
    }

    protected override async Task OnStopAsync()
    {
        await base.OnStopAsync();

        // Bonjour is closed before the server stops, and both fields are nulled so that a later
        // start builds new instances.
        mBonjour?.Close();
        mBonjour = null;
        mHAPServer?.StopServer();
        mHAPServer = null;
    }

    public void SetPaired(bool paired)
    {
        Paired = paired;
    }

    /// <summary>
    /// Add new user or update existing
    /// </summary>
    public void AddUser(string devicePairingID, string deviceLTPK, bool isAdmin, byte permissions)
    {
        // SingleOrDefault throws InvalidOperationException if two users share the same pairing ID.
        var user = Users.SingleOrDefault(x => x.DevicePairingID == devicePairingID);

        if (user == null) // new
        {
            var userData = new User()
            {
                DevicePairingID = devicePairingID,
                DeviceLTPK = deviceLTPK,
                Admin = isAdmin,
                Permissions = permissions
            };

            Users.Add(userData);
        }
        else // existing
        {
            // An existing user keeps its Admin flag and Permissions; only the LTPK is replaced,
            // and only when it differs.
            if (user.DeviceLTPK != deviceLTPK)
                user.DeviceLTPK = deviceLTPK;
        }

        // Raised even when nothing changed, e.g. when an existing user is added again with the
        // same LTPK.
        ForcePropertyChange(nameof(Users));
    }

    /// <summary>
    /// Update user. Only non-null values are updated.
    /// </summary>
    public void UpdateUser(string devicePairingId, string deviceLTPK = null, bool? isAdmin = null,
        byte? permissions = null)
    {
        var user = Users.SingleOrDefault(x => x.DevicePairingID == devicePairingId);
        // An unknown pairing ID is ignored, and no property change is raised.
        if (user == null)
            return;

        if (deviceLTPK != null)
            user.DeviceLTPK = deviceLTPK;

        if (isAdmin != null)
            user.Admin = isAdmin.Value;

        if (permissions != null)
            user.Permissions = permissions.Value;

        ForcePropertyChange(nameof(Users));
    }

    public void RemoveUser(string devicePairingId)
    {
        // A property change is raised here, as in AddUser and UpdateUser, so the removal is saved.
        var user = Users.SingleOrDefault(x => x.DevicePairingID == devicePairingId);
        if (user != null)
        {
            Users.Remove(user);
            ForcePropertyChange(nameof(Users));
        }
    }

    public User GetUserByPairingId(string devicePairingId)
    {
        return Users.SingleOrDefault(x => x.DevicePairingID == devicePairingId);
    }

    public void SetAccessoryLTSK(byte[] ltsk)
    {
        // Hex-encodes the key as uppercase pairs with the separators removed, e.g. bytes {0x0A,
        // 0xFF, 0x3C} give "0AFF3C"; an empty array gives an empty string.
        AccessoryLTSK = BitConverter.ToString(ltsk).Replace("-", string.Empty);
    }

    /// <summary>
    /// Get last AID used in devices in case of a new device is being created
    /// </summary>
    public uint GetNextAid()
    {
        List<HAPDevice> devices = Host.GetDescendantsNodeObjectsOfType<HAPDevice>().ToList();

        // With zero or one device the result is 2; otherwise it is the highest aid plus one, e.g.
        // aids 2, 3 and 7 give 8.
        if (devices.Count <= 1)
            return 2;

        return devices.Max(x => x.Aid) + 1;
    }

    public HAPDevice GetDeviceByAid(uint aid)
    {
        // Returns null when no descendant device has the aid, and throws when two share it.
        return Host.GetDescendantsNodeObjectsOfType<HAPDevice>().SingleOrDefault(x => x.Aid == aid);
    }

    public void ReportCharacteristicsChange(uint aid, uint iid, object value)
    {
        mHAPServer?.ListCharacteristicChange(aid, iid, value);
    }

    public HAPCharacteristic GetCharacteristics(uint aid, uint iid, bool includeMeta, bool includePerms, bool includeType)
    {
        // The result starts with status DoesNotExists and is switched to 0 only when a
        // characteristic with the iid is found.
        var result = new HAPCharacteristic
        {
            Aid = aid,
            Iid = iid,
            Status = (int)Driver.Enums.HAPStatusCodes.DoesNotExists
        };

        var accessory = GetAccessory();

        // If several services hold the iid, the values from the last one found remain in the
        // result.
        foreach (var service in accessory.Services)
        {
            var characteristics = service.Characteristics.SingleOrDefault(x => x.Iid == iid);
            if (characteristics != null)
            {
                // When a match is found the value is copied; format, permissions and type are
                // filled in only when their flag asks for them.
                result.Value = characteristics.Value;

                if (includeMeta)
                    result.Format = characteristics.Format;
                if (includePerms)
                    result.Permissions = characteristics.Permissions;
                if (includeType)
                    result.Type = characteristics.Type;

                result.Status = 0; // ok
            }
        }

        return result;
    }

    public Accessories GetAccessories()
    {
        var accessories = new Accessories();

        // This node's own accessory comes first, followed by each descendant device's accessory;
        // devices that return null are left out.
        accessories.AccessoriesList.Add(GetAccessory());

        var devices = Host.GetDescendantsNodeObjectsOfType<HAPDevice>().ToList();
        foreach (var device in devices)
        {
            var accessory = device.GetAccessoryData();
            if (accessory != null)
                accessories.AccessoriesList.Add(accessory);
        }

        return accessories;
    }

    public uint GetDelayBetweenEventsInMs()
    {
        // Clamps the interval and stores it: 250 is saved as 1000, which raises a property change,
        // while 1500 is returned unchanged.
        if (EventsIntervalInMs < 1000)
            EventsIntervalInMs = 1000;

        return EventsIntervalInMs;
    }

    private Accessory GetAccessory()
    {
        // Both services are built anew on each call, with the host node's name as one of the
        // information values.
        var accessoryInformationService =
            new AccessoryInformationService("RenriLia", "BOS", Host.Name, "B054", "4.0.0");

        var hapProtocolInformationService = new HAPProtocolInformationService(8, "4.0.0");

        return new Accessory(1) { Services = { accessoryInformationService, hapProtocolInformationService } };
    }

    private string GenerateRandomMac()
    {
        // Six random bytes are formatted as uppercase hex pairs, e.g. {0x3F, 0xA0, 0x01, 0x7B,
        // 0xC2, 0x0D} gives "3F:A0:01:7B:C2:0D"; TrimEnd drops the colon left after the last pair.
        var ran = new Random();
        var buf = new byte[6];
        ran.NextBytes(buf);
        return string.Concat(buf.Select(x => $"{x:X2}:").ToArray()).TrimEnd(':');
    }
}
