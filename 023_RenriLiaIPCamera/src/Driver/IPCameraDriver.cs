/*
 * Connects an IP camera node to its two optional back ends, an ONVIF client for motion events and
 * PTZ and a JPEG decoder for snapshots, and turns their callbacks into state changes on the owning
 * camera. BeginConnect starts only the back ends whose addresses are set. DisconnectAsync tears
 * both down and resets the device to no motion and dropped. Configure runs a separate short-lived
 * ONVIF probe that writes the discovered URIs and capability flags back onto the device.
 */
namespace RenriLia.IPCamera.Driver;

using RenriLia.IPCamera.Common;
using RenriLia.IPCamera.Driver.ONVIF;
using BOSCommon.Drivers.Common;
using BOSCommon.Log.Common;
using BOSCommon.Log.Data;
using global::RenriLia.IPCamera;

public class IPCameraDriver: IDriver
{
    private readonly IPCamera _device;
    private JpegDecoder _jpegDecoder;
    private ONVIFClient _onvifClient;
    
    public IPCameraDriver(IPCamera ipCamera)
    {
        _device = ipCamera;
    }

    /// <summary>
    /// Returns at once. The connection work runs on a thread-pool task, so the returned task
    /// completes before the back ends are started.
    /// </summary>
    public Task ConnectAsync()
    {
        Task.Run(BeginConnect);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Each back end is independent. A camera with only an ONVIF address gets motion and PTZ but no
    /// snapshots, and one with neither address starts nothing.
    /// </summary>
    void BeginConnect()
    {
        if(!string.IsNullOrEmpty(_device.OnvifServiceAddress))
        {
            _onvifClient = new ONVIFClient(_device);
            _onvifClient.MotionDetected += CameraMotionDetected;
            _onvifClient.WriteDebug +=  WriteDebug;
            _onvifClient.Start();
        }

        if(!string.IsNullOrEmpty(_device.JPEGSource))
        {
            _jpegDecoder = new JpegDecoder(_device);
            _jpegDecoder.DecoderConnected +=  DecoderConnected;
            _jpegDecoder.WriteDebug += WriteDebug;
            _jpegDecoder.Connect();
        }
    }

    /// <summary>
    /// Handlers are detached before Stop and Disconnect, so an event raised while shutting down is
    /// not forwarded to the device.
    /// </summary>
    public Task DisconnectAsync()
    {
        if(_onvifClient != null)
        {
            _onvifClient.MotionDetected -= CameraMotionDetected;
            _onvifClient.WriteDebug -=  WriteDebug;
        }
        _onvifClient?.Stop();
        _onvifClient = null;

        if(_jpegDecoder != null)
        {
            _jpegDecoder.DecoderConnected -=  DecoderConnected;
            _jpegDecoder.WriteDebug -= WriteDebug;
        }
        _jpegDecoder?.Disconnect();
        _jpegDecoder = null;

        _device.SetMotion(false);
        _device.ConnectionDropped();

        return Task.CompletedTask;
    }


    /// <summary>
    /// The probe checks run in a fixed order, and the first failure posts a warning and returns.
    /// SupportsONVIF is copied before the checks, so it is recorded even when probing fails.
    /// </summary>
    public void Configure()
    {
        var onvif = new ONVIFClient(_device);
        onvif.WriteDebug += WriteDebug;
        onvif.Init();
        _device.SupportsONVIF = onvif.SupportsONVIF;

        if(onvif.NoCapabilities)
        {
            _device.Host.Message(MessageType.Warning, "Error getting capabilities.");
            return;
        }

        if(!onvif.SupportsONVIF)
        {
            _device.Host.Message(MessageType.Warning, "Camera does not support ONVIF.");
            return;
        }

        if(onvif.WrongCredentials)
        {
            _device.Host.Message(MessageType.Warning, "Wrong Credentials");
            return;
        }

        if(onvif.NoMediaToken)
        {
            _device.Host.Message(MessageType.Warning, "No Media Token");
            return;
        }

        _device.JPEGSource = onvif.SnapshotUri?.Replace(_device.IP, "%ip");
        _device.MPEGSourceStream = onvif.StreamingUri?.Replace(_device.IP, "%u:%p@%ip");
        _device.SupportsEvents = onvif.SupportsEvents;
        _device.SupportsPTZ = onvif.SupportsPTZ;

        _device.EnableCamera();

        onvif.WriteDebug -= WriteDebug;
        onvif.Stop();
    }

    public async Task RefreshSnapshotAsync()
    {
        if(_jpegDecoder is not null)
            await _jpegDecoder.RequestSnapshotAsync();
    }

    /// <summary>
    /// TouchActive is called before the cached image is read. Both calls yield nothing when no
    /// decoder was started.
    /// </summary>
    public byte[]? GetSnapshot()
    {
        _jpegDecoder?.TouchActive();
        return _jpegDecoder?.GetSnapshot();
    }

    #region PTZ

    public void PTZMoveLeft()
    {
        _onvifClient.PTZMoveLeft();
    }

    public void PTZMoveRight()
    {
        _onvifClient.PTZMoveRight();
    }

    public void PTZMoveUp()
    {
        _onvifClient.PTZMoveUp();
    }

    public void PTZMoveDown()
    {
        _onvifClient.PTZMoveDown();
    }

    public void PTZZoomIn()
    {
        _onvifClient.PTZZoomIn();
    }

    public void PTZZoomOut()
    {
        _onvifClient.PTZZoomOut();
    }

    public void PTZStopMoving()
    {
        _onvifClient.PTZStopMoving();
    }

    public void PTZGoToPreset(string presetToken)
    {
        _onvifClient.PTZGoToPreset(presetToken);
    }

    public List<Preset> PTZGetPresets()
    {
        return _onvifClient.PTZGetPresets();
    }

    #endregion

    #region Callbacks

    void WriteDebug(DebugLogSourceType type, string msg)
    {
        _device.WriteDebug(type, msg);
    }

    /// <summary>
    /// The decoder reports the connection state. ONVIF events only drive motion.
    /// </summary>
    void DecoderConnected(bool value)
    {
        if(value)
            _device.ConnectionEstablished();
        else
            _device.ConnectionDropped();
    }

    void CameraMotionDetected(bool value)
    {
        _device.SetMotion(value);
    }

    #endregion
}
