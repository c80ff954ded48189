/*
 * Contract for a driver bound to one Modbus device: it turns packets into bytes, queues commands,
 * resumes, reports sent items and can wait, with cancellation, until its queue empties.
 */
using RenriLia.Modbus.Driver;
using System.Threading;
using BOSCommon.Drivers.Common;
using RenriLia.Modbus.Common;

namespace RenriLia.Modbus.Driver.Common
{
  using System.Threading.Tasks;

  public interface IModbusDriver : IDriver
  {
    Modbus Modbus { get; }
    byte[] GetBytes(byte[] packet);
    void SendCommand(ModbusQueueItem modbusQueueItem);
    Task ResumeAsync();
    void OnSent(ModbusQueueItem modbusQueueItem);
    Task WaitQueueEmptyAsync(CancellationToken cancelToken);
  }
}
