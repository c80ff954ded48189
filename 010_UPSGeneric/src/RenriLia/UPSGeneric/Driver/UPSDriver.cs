/*
 * Watches a UPS over a serial port by reading two input pins, CTS and CD, and never reading or
 * writing data. Connect opens the port at 1200 baud, subscribes to pin-change and error events,
 * and then reports the connection result and the current CTS and CD levels once. After that, a pin
 * change is passed to the owning UPSGeneric node only when the level differs from the cached
 * mCtsHolding or mCDHolding value. Disconnect unsubscribes, closes the port and clears mPort. It
 * also runs after an open failure or a port error, so a later Connect starts fresh.
 */
using System;
using System.IO.Ports;
using BOSCommon.Drivers;


namespace RenriLia.UPSGeneric.Driver;

internal class UPSDriver
{
    #region Members

    public SerialPort mPort;

    private string mCOMPort;
    /// <summary>
    /// Last CTS level sent to the device. Each pin event is compared against it, so a repeated
    /// event with the same level is not forwarded.
    /// </summary>
    private bool mCtsHolding;
    private bool mCDHolding;
    private UPSGeneric mDevice;

    #endregion

    #region Initialization

    public UPSDriver(string portName, UPSGeneric device)
    {
        mCOMPort = portName;
        mDevice = device;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Connect to the UPS device using COM port
    /// </summary>
    public void Connect()
    {
        try
        {
            // Does the COM port exist?
            if (!BOSSerialClient.SerialPortExists(mCOMPort))
            {
                mDevice.OnExceptionRaised(string.Concat("Port '", mCOMPort, "' does not exist."), null);
                return;
            }

            // Try to open the COM port
            mPort = new SerialPort(mCOMPort, 1200, Parity.None, 8, StopBits.One);
            mPort.Handshake = Handshake.RequestToSend;
            mPort.Open();
            // com port is open now.
            mPort.PinChanged += OnSerialPortPINChanged;
            mPort.ErrorReceived += OnPortErrorReceived;
            StatusReport();
        }
        catch (Exception e)
        {
            // Any failure while opening is reported and releases the port.
            mDevice.OnExceptionRaised(string.Concat("Error opening COM port '", mCOMPort, "'."), e);
            Disconnect();
        }
    }

    /// <summary>
    /// Closes the COM port
    /// </summary>
    public void Disconnect()
    {
        try
        {
            if (mPort == null) return;
            mPort.PinChanged -= OnSerialPortPINChanged;
            mPort.ErrorReceived -= OnPortErrorReceived;

            mPort.Close();
            mPort.Dispose();
        }
        catch (Exception e)
        {
            mDevice.OnExceptionRaised("Error closing COM port.", e);
        }
        finally
        {
            // Cleared even when Close or Dispose throws, so a repeated Disconnect returns at the
            // null check.
            mPort = null;
        }
    }

    #endregion

    #region Private Methods

    private void OnPortErrorReceived(object sender, SerialErrorReceivedEventArgs e)
    {
        mDevice.OnExceptionRaised(
            "Port error received. " + e.EventType, null);
        // The port is closed on any reported error, and no further pin changes arrive until
        // Connect is called again.
        Disconnect();
    }

    private void OnSerialPortPINChanged(object sender, SerialPinChangedEventArgs e)
    {
        if (e.EventType == SerialPinChange.CtsChanged)
        {
            if (mPort.CtsHolding != mCtsHolding)
            {
                mCtsHolding = mPort.CtsHolding;
                mDevice.OnCtsChanged(mCtsHolding);
            }
        }

        if (e.EventType == SerialPinChange.CDChanged)
        {
            if (mPort.CDHolding != mCDHolding)
            {
                mCDHolding = mPort.CDHolding;
                mDevice.OnCDChanged(mCDHolding);
            }
        }
    }

    private void StatusReport()
    {
        // A port that opened without throwing but does not report as open counts as a failed
        // connection.
        if (mCOMPort == null || mPort.IsOpen == false)
        {
            mDevice.OnConnected(false);
            return;
        }

        // Seeds both caches before any pin event is compared against them, so the first real
        // change is detected correctly.
        mCtsHolding = mPort.CtsHolding;
        mCDHolding = mPort.CDHolding;
        mDevice.OnConnected(true);
        mDevice.OnCtsChanged(mCtsHolding);
        mDevice.OnCDChanged(mCDHolding);
    }

    #endregion
}
