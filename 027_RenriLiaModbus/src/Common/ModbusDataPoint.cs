/*
 * Abstract base for a node that maps one Modbus value. On init it finds its parent Modbus device
 * and slave. Reads and writes go through the device only while that slave is Enabled, and incoming
 * results are decoded by DataToObject and handed to the subclass through DataReceived or DataSent.
 * In demo mode a write skips the bus and is echoed straight back as sent. If enabled, a one-shot
 * timer that is re-armed after each tick re-sends WriteValue every CyclicalSendingDelay minutes
 * while the device is connected, and OnStopAsync tears the timer down.
 */
using BOSCommon.Drivers.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Obsolete;
using RenriLia.Modbus.DPT;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;

namespace RenriLia.Modbus.Common
{
  [Serializable]
  public abstract class ModbusDataPoint : NodeBase
  {
    /// <summary>
    /// Backs ModbusDevice; CyclicalTimerElapsed reads Device directly.
    /// </summary>
    public Modbus Device;
    public ModbusSlave Slave;
    /// <summary>
    /// Null unless OnStartAsync found SendValueCyclically set with a positive delay; OnStopAsync
    /// resets it to null.
    /// </summary>
    private Timer mCyclicalTimer;
    /// <summary>
    /// Filled from a stored SlaveAddress setting by ConvertSettingsBase.
    /// </summary>
    private byte mSlaveAddressOld;
    private ushort mAddress;
    private bool mUseStatusAddress;
    private ushort mStatusAddress;
    /// <summary>
    /// New points read cyclically unless this is turned off.
    /// </summary>
    private bool mReadCyclically = true;
    private bool mSendValueCyclically;
    private int mCyclicalSendingDelay;

    protected ModbusDataPoint()
    {
      // New points default to a one-minute send interval; the deserializing constructor leaves
      // this to the base.
      CyclicalSendingDelay = 1;
    }

    protected ModbusDataPoint(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <summary>
    /// Taken from the nearest ModbusSlave parent; 1 when there is none.
    /// </summary>
    public byte SlaveAddress => (byte)(Host.GetParentObject(typeof(ModbusSlave)) is ModbusSlave slave
        ? slave.SlaveAddress
        : 1);

    /// <summary>
    /// False when no ModbusSlave parent exists; this gates Read, WriteData, OnDataReceived and
    /// OnDataSent.
    /// </summary>
    public bool Enabled => Host.GetParentObject(typeof(ModbusSlave)) is ModbusSlave slave && slave.Enabled;

    [NodeSetting(Hidden = true)]
    public byte SlaveAddressOld
    {
      get => mSlaveAddressOld;
      set
      {
        mSlaveAddressOld = value;
        OnPropertyChanged(nameof(SlaveAddressOld));
      }
    }

    [NodeSetting(
        "Address",
        "The address of the Modbus variable.",
        Category = "\tAddress"
    )]
    public ushort Address
    {
      get => mAddress;
      set
      {
        mAddress = value;
        // ReadAddress is derived from Address, so its change is raised too.
        OnPropertyChanged(nameof(ReadAddress));
        OnPropertyChanged(nameof(Address));
      }
    }

    [NodeSetting(
        "Use Status Address",
        "Use status address for reading.",
        Category = "Status"
    )]
    public bool UseStatusAddress
    {
      get => mUseStatusAddress;
      set
      {
        mUseStatusAddress = value;
        OnPropertyChanged(nameof(ReadAddress));
        OnPropertyChanged(nameof(UseStatusAddress));
      }
    }

    [NodeSetting(
        "Status Address",
        "The address of the Modbus variable.",
        Category = "Status",
        FilterPropertyName = nameof(UseStatusAddress),
        FilterPropertyValue = true
    )]
    public ushort StatusAddress
    {
      get => mStatusAddress;
      set
      {
        mStatusAddress = value;
        OnPropertyChanged(nameof(ReadAddress));
        OnPropertyChanged(nameof(StatusAddress));
      }
    }

    /// <summary>
    /// Example: with UseStatusAddress true, Address 100 and StatusAddress 200, reads use 200.
    /// </summary>
    public ushort ReadAddress => UseStatusAddress == false ? Address : StatusAddress;

    [NodeSetting("Read Cyclically", "Read data cyclically.", Category = "Status")]
    public bool ReadCyclically
    {
      get => mReadCyclically;
      set
      {
        mReadCyclically = value;
        OnPropertyChanged(nameof(ReadCyclically));
      }
    }

    [NodeSetting(
        "Send Value Cyclically",
        "Send current object's value cyclically.",
        Category = "Action"
    )]
    public bool SendValueCyclically
    {
      get => mSendValueCyclically;
      set
      {
        mSendValueCyclically = value;
        OnPropertyChanged(nameof(SendValueCyclically));
      }
    }

    [NodeSetting(
        "Cyclical Sending Delay",
        "Interval (in minutes) for cyclical value sending.",
        Category = "Action",
        FilterPropertyName = nameof(SendValueCyclically),
        FilterPropertyValue = true
    )]
    public int CyclicalSendingDelay
    {
      get => mCyclicalSendingDelay;
      set
      {
        mCyclicalSendingDelay = value;
        OnPropertyChanged(nameof(CyclicalSendingDelay));
      }
    }


    [NodeFunction("Read value")]
      public void ReadValue()
      {
          Read();
      }

    [NodeFunction("Write Current Value", Description = "Writes current value to Modbus.")]
    public void WriteCurrentValue()
    {
      // Sends the subclass's WriteValue, the same value the cyclical timer sends.
      WriteData(WriteValue);
    }


    public Modbus ModbusDevice
    {
      get => Device;
      set
      {
        Device = value;
        OnPropertyChanged(nameof(ModbusDevice));
      }
    }

    protected override void OnInit()
    {
      base.OnInit();

      // Resolved once here; Read and WriteData dereference ModbusDevice later, so both need a
      // Modbus parent to have been found.
      ModbusDevice = (Modbus)Host.GetParentObject(typeof(Modbus));
      Slave = (ModbusSlave)Host.GetParentObject(typeof(ModbusSlave));
    }

    protected override async Task OnStartAsync()
    {
      await base.OnStartAsync();

      // A delay of 0 or less disables cyclical sending even when SendValueCyclically is set.
      if (SendValueCyclically && CyclicalSendingDelay > 0)
      {
        // AutoReset is off because CyclicalTimerElapsed stops and restarts the timer itself. The
        // interval is in milliseconds: a delay of 5 gives 5 × 60000 = 300000.
        mCyclicalTimer = new Timer
        {
          AutoReset = false,
          Interval = CyclicalSendingDelay * 60000
        };
        mCyclicalTimer.Elapsed += CyclicalTimerElapsed;
        mCyclicalTimer.Start();
      }
    }

    protected override async Task OnStopAsync()
    {
      await base.OnStopAsync();

      // The handler is unhooked before disposing, and the field is cleared so the next start
      // builds a fresh timer.
      if (mCyclicalTimer != null)
      {
        mCyclicalTimer.Elapsed -= CyclicalTimerElapsed;
        mCyclicalTimer.Stop();
        mCyclicalTimer.Dispose();
        mCyclicalTimer = null;
      }
    }

    /// <summary>
    /// Coils and Inputs yield the first bool of the array; an empty array throws
    /// IndexOutOfRangeException. Both register tables decode the same way through ModbusWord, using
    /// this device's word, byte and endian settings. Any other table value gives null.
    /// </summary>
    public object DataToObject(ModbusTableEnum type, ModbusDataFormatEnum format, object result)
    {
      switch (type)
      {
        case ModbusTableEnum.Coils:
          var c = (bool[])result;
          return c[0];

        case ModbusTableEnum.Inputs:
          var i = (bool[])result;
          return i[0];

        case ModbusTableEnum.HoldingRegisters:
          {
            var registers = (int[])result;
            return ModbusWord.GetValueFromWords(ModbusDevice, registers, format);
          }
        case ModbusTableEnum.InputRegisters:
          {
            var registers = (int[])result;
            return ModbusWord.GetValueFromWords(ModbusDevice, registers, format);
          }

        default:
          return null;
      }
    }

    /// <summary>
    /// Called by OnDataSent with the value just written; subclasses store it as their current
    /// value.
    /// </summary>
    internal abstract void DataSent(object valueObject);

    internal abstract void DataReceived(object value);

    public abstract void ApplyImportSettings(ImportObject obj);

    public abstract ModbusTableEnum TableType { get; }

    /// <summary>
    /// The table reads come from; it may differ from TableType when a status table is used.
    /// </summary>
    public abstract ModbusTableEnum ReadTableType { get; }

    public abstract ModbusDataFormatEnum Format { get; }

    public abstract object ValueObject { get; }

    /// <summary>
    /// The value written by WriteCurrentValue and by each cyclical tick.
    /// </summary>
    public abstract object WriteValue { get; }

    /// <summary>
    /// Results that arrive while the slave is disabled are dropped.
    /// </summary>
    public void OnDataReceived(object value)
    {
      if (Enabled)
      {
        DataReceived(value);
      }
    }

    public void OnDataSent(object valueObject)
    {
      if (Enabled)
      {
        DataSent(valueObject);
      }
    }

    public void Read()
      {
          if (Enabled)
          {
              ModbusDevice.Read(this);
          }
      }

      public void WriteData(object value)
    {
      if (Enabled)
      {
        // Demo mode never touches the bus: the value goes straight to OnDataSent, as if the device
        // had confirmed the write.
        if (ModbusDevice.DemoMode)
        {
          OnDataSent(value);
        }
        else
        {
          ModbusDevice.Write(this, value);
        }
      }
    }

    /// <summary>
    /// Count of 16-bit registers the Format occupies: one for 16-bit and boolean formats, two for
    /// 32-bit, four for 64-bit. Undefined keeps the default of 1.
    /// </summary>
    public int GetDataLength()
    {
      var length = 1;

      switch (Format)
      {
        case ModbusDataFormatEnum.Boolean1Bit:
          length = 1;
          break;

        case ModbusDataFormatEnum.IEEE32Bit:
          length = 2;
          break;

        case ModbusDataFormatEnum.Unsigned16Bit:
          length = 1;
          break;

        case ModbusDataFormatEnum.Signed16Bit:
          length = 1;
          break;

        case ModbusDataFormatEnum.Signed32Bit:
          length = 2;
          break;

        case ModbusDataFormatEnum.Unsigned32Bit:
          length = 2;
          break;

        case ModbusDataFormatEnum.Unsigned64Bit:
          length = 4;
          break;

        case ModbusDataFormatEnum.Signed64Bit:
          length = 4;
          break;

        case ModbusDataFormatEnum.ASCII:
          // The cast assumes this point is a DPTString; on any other type it throws
          // InvalidCastException.
          length = ((DPTString)this).NumberOfRegisters;
          break;

          case ModbusDataFormatEnum.IEEE64Bit:
            length = 4;
            break;
      }

      return length;
    }

    /// <summary>
    /// Keeps a stored SlaveAddress value under the hidden SlaveAddressOld setting by appending an
    /// entry for the first match. The list is changed in place and then returned.
    /// </summary>
    protected List<NodeSettingData> ConvertSettingsBase(List<NodeSettingData> input)
    {
      var old = input.FirstOrDefault(x => x.Name == nameof(SlaveAddress));

      if (old != null)
      {
        input.Add(new(nameof(SlaveAddressOld), old.Value));
      }

      return input;
    }

    #region Cyclical timer

    /// <summary>
    /// The timer is stopped during the send and started again afterwards, so each interval counts
    /// from the end of the previous tick. While the device is disconnected the send is skipped, but
    /// the timer keeps running.
    /// </summary>
    private void CyclicalTimerElapsed(object sender, ElapsedEventArgs e)
    {
      mCyclicalTimer.Stop();

      if (Device.Connected)
      {
        WriteData(WriteValue);
      }

      mCyclicalTimer.Start();
    }

    #endregion
  }
}
