/*
 * Node for one network gateway with IR outputs, relays and sensor inputs, bound to a device driver
 * that is created at init. Commands pass to that driver only while the node is connected.
 * AddDevice and OnStateChanged are where reported modules and pushed input states enter the node
 * tree. A separate IR learner driver is not serialized; it is chosen by connection type, connected
 * through hidden node functions, and reported back through OnLearnerConnected and
 * OnLearnerDataReceived. Only one learner exists at a time, because every connect first tears down
 * the previous one.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCommon.Drivers.Common;
using BOSCommon.Drivers.Exceptions;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.GC100.Common;
using RenriLia.GC100.Devices;
using RenriLia.GC100.Driver;
using RenriLia.GC100.Driver.Common;

namespace RenriLia.GC100;

/// <summary>
/// Root node for one GC-100 (or iTach) gateway: it owns the control connection on port 4998, hands
/// state changes to its inputs, adds the modules the gateway reports, and runs the IR learner the
/// configurator's learn form connects.
/// </summary>
[Serializable]
[NodeInfo(DisplayName = "GC100", Icon = "GC100.svg", Info = "Global Caché GC-100 and iTach network adapters: IR outputs, relays and sensor inputs.", Parents = "DorroFen.Devices, DorroFen")]
public class GC100 : NodeBaseDeviceDemo
{
    private string ip;
    /// <summary>
    /// Created in OnInit, so Driver returns null until the node has been initialised.
    /// </summary>
    private GC100Driver mGC100;
    /// <summary>
    /// Learner state is kept out of serialization, so after a load no learner exists and
    /// ConnectLearner must run again.
    /// </summary>
    [NonSerialized]
    private DriverBase mLearner;
    [NonSerialized]
    private bool mLearnerConnected;
    [NonSerialized]
    private string mLearnedCommand = "";

    [NodeSetting(DisplayName = "IP", Validator = "Common.IPAddressValidator", Description = "IP address of the GC-100 device.")]
    public string IP
    {
        set
        {
            ip = value;
            OnPropertyChanged("IP");
        }
        get => ip;
    }

    /// <summary>The learner connection the learn form last used; it reads it back on load.</summary>
    [NodeSetting(DisplayName = "Learner Settings", Hidden = true, Restart = false, Description = "IR learner connection.")]
    public IRLDriverSettings LearnerSettings { get; set; } = new IRLDriverSettings();

    /// <summary>
    /// This value is not persisted, so after a restart it reads false until a learner reports a
    /// connection.
    /// </summary>
    [NodeValue(DisplayName = "Learner Connected", ReadOnly = true, PersistToDatabase = false, Description = "The IR learner is connected.")]
    public bool LearnerConnected
    {
        get => mLearnerConnected;
        set
        {
            mLearnerConnected = value;
            OnPropertyChanged("LearnerConnected");
        }
    }

    [NodeValue(DisplayName = "Learned Command", ReadOnly = true, PersistToDatabase = false, Description = "The last IR code the learner received.")]
    public string LearnedCommand
    {
        get => mLearnedCommand;
        set
        {
            mLearnedCommand = value;
            OnPropertyChanged("LearnedCommand");
        }
    }

    public override IDriver Driver => mGC100;

    public GC100()
    {
    }

    public GC100(SerializationInfo info, StreamingContext ctxt)
        : base(info, ctxt)
    {
    }

    protected override void OnCreate()
    {
        base.OnCreate();
        // A new node starts with an empty address rather than null, and going through IP raises
        // the change notification.
        IP = "";
    }

    protected override void OnInit()
    {
        base.OnInit();
        // The driver is built only after the base has initialised, and it receives this node.
        mGC100 = new GC100Driver(this);
    }

    protected override async Task OnStopAsync()
    {
        // The learner is closed before the base stops, so it does not outlive the node's run.
        await DisconnectLearnerAsync();
        await base.OnStopAsync();
    }

    public void SendCommand(GCQueueItem command)
    {
        // As on the IR gateway of 029: refused while disconnected rather than queued.
        if (Connected)
        {
            mGC100.SendCommand(command);
            return;
        }
        // Host.Path names the refusing node in the exception.
        throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");
    }

    [NodeFunction(DisplayName = "Get Devices", Description = "Adds a node for each IR output, relay and sensor input the GC-100 reports.")]
    public void GetDevices()
    {
        mGC100.GetDevices();
    }

    /// <summary>Adds a module the gateway reported, unless a node of its kind holds that address already.</summary>
    public void AddDevice(GCDeviceBase device)
    {
        // A module counts as present when a direct child of the same runtime type has the same
        // Module and Relay. For example, a second report of a DigitalInput at module 2, relay 3 is
        // dropped.
        if (Host.GetChildren().Select(h => h.NodeObject).OfType<GCDeviceBase>().Any(d => d.GetType() == device.GetType() && d.Module == device.Module && d.Relay == device.Relay))
        {
            return;
        }
        // The subnode is named from type, module and relay, so that input becomes "DigitalInput
        // 2-3".
        Host.AddSubnode(device.GetType().Name + " " + device.Module + "-" + device.Relay, device);
    }

    /// <summary>A statechange the gateway pushed: every input on that connector takes it.</summary>
    public void OnStateChanged(ConnectorAddress address, bool state)
    {
        // Descendants at any depth are searched; when no input matches, the change is dropped.
        foreach (DigitalInput input in Host.GetDescendantsNodeObjectsOfType<DigitalInput>())
        {
            if (input.Module == address.ModuleAddress && input.Relay == address.RelayNumber)
            {
                input.OnStateChanged(state);
            }
        }
    }

    [NodeFunction(Hidden = true)]
    public async Task ConnectLearner(IRLDriverSettings settings)
    {
        // Any previous learner is closed first, so two learners never run side by side.
        await DisconnectLearnerAsync();
        LearnerSettings = settings;
        // Clearing the last code means the form sees only codes learned on this connection.
        LearnedCommand = "";
        // The connection type picks the driver: a serial port on the server, a serial port on a
        // device reached at an IP address and port, or the flex adapter at its own address.
        switch (settings.Connection)
        {
            case IRDriverConnectionType.SerialOnServer:
                mLearner = new IRLSerialDriver(settings.COMPort, this);
                break;
            case IRDriverConnectionType.SerialOnDevice:
                mLearner = new IRLIPDriver(settings.IPAddress, settings.Port, this);
                break;
            case IRDriverConnectionType.ITachFlex:
                mLearner = new IRLITachDriver(settings.IPAddressFlex, this);
                break;
        }
        await mLearner.ConnectAsync();
    }

    [NodeFunction(Hidden = true)]
    public Task DisconnectLearner()
    {
        return DisconnectLearnerAsync();
    }

    [NodeFunction(Hidden = true)]
    public async Task SetLearningTimeout(int time)
    {
        // The delay is stored even with no learner connected, and ConnectLearner replaces it with
        // the settings it is given. Only IP and serial learners get the new value live; the other
        // learner type keeps just the stored value.
        LearnerSettings.Delay = time;
        if (mLearner is IRLIPDriver ipLearner)
        {
            ipLearner.SetTimout(time);
        }
        else if (mLearner is IRLSerialDriver serialLearner)
        {
            await serialLearner.SetTimoutAsync(time);
        }
    }

    public void OnLearnerConnected(bool connected)
    {
        LearnerConnected = connected;
    }

    /// <summary>Lines that hold no IR code arrive as an empty string and leave the last code.</summary>
    public void OnLearnerDataReceived(string code)
    {
        if (!string.IsNullOrEmpty(code))
        {
            LearnedCommand = code;
        }
    }

    private async Task DisconnectLearnerAsync()
    {
        // The field is cleared before the await, so a call arriving meanwhile finds nothing and
        // does not close the same driver twice. A learner assigned during the wait is also left
        // untouched.
        DriverBase learner = mLearner;
        mLearner = null;
        if (learner != null)
        {
            await learner.DisconnectAsync();
        }
    }
}
