using System;
using System.IO;
using System.Threading.Tasks;
using BOSCommon.Log.Common;
using BOSCommon.Log.Data;

namespace BOSCommon.Log
{
    /// <summary>
    /// The server's five logs (devices, admin, users, monitor, debug), kept as files in one folder.
    /// The server makes one at start and hands IBOSServer's log calls to it.
    /// </summary>
    public class LogStore
    {
        public LogStore(string folder, int maxRows = 10000)
        {
            Directory.CreateDirectory(folder);
            Devices = new LogTable<DevicesLog>(Path.Combine(folder, DevicesLog.TableName + ".log"), maxRows);
            Admin = new LogTable<AdminLog>(Path.Combine(folder, AdminLog.TableName + ".log"), maxRows);
            Users = new LogTable<UsersLog>(Path.Combine(folder, UsersLog.TableName + ".log"), maxRows);
            Monitor = new LogTable<MonitorLog>(Path.Combine(folder, MonitorLog.TableName + ".log"), maxRows);
            Debug = new LogTable<DebugLog>(Path.Combine(folder, DebugLog.TableName + ".log"), maxRows);
        }

        /// <summary>Raised after a devices-log line is stored (the server passes it on to the Building node).</summary>
        public event Action<DevicesLog> DeviceMessageAdded;

        public LogTable<DevicesLog> Devices { get; }

        public LogTable<AdminLog> Admin { get; }

        public LogTable<UsersLog> Users { get; }

        public LogTable<MonitorLog> Monitor { get; }

        public LogTable<DebugLog> Debug { get; }

        public DevicesLog LogDeviceMessage(MessageType type, string assembly, string device, string message, Exception exception = null)
        {
            string text = exception == null ? message : message + " " + exception;
            DevicesLog row = Devices.Add(new DevicesLog(type, assembly, device, text));
            DeviceMessageAdded?.Invoke(row);
            return row;
        }

        /// <summary>Writes a debug line unless debugging is off (<see cref="DebugLog.DebugEnabled"/>).</summary>
        public void WriteDebug(DebugLogSourceType source, string path, string message)
        {
            if (DebugLog.DebugEnabled)
            {
                Debug.Add(new DebugLog { Source = source, Path = path, Message = message });
            }
        }

        /// <summary>Writes a value change unless monitoring is off (<see cref="MonitorLog.LoggingEnabled"/>).</summary>
        public void WriteMonitor(string path, string value, string user)
        {
            if (MonitorLog.LoggingEnabled)
            {
                Monitor.Add(new MonitorLog { Path = path, Value = value, User = user });
            }
        }

        /// <summary>Empties one log, named by its table name ("Devices", "Admin", "Users", "Monitor", "Debug").</summary>
        public Task ClearAsync(string table)
        {
            switch (table)
            {
                case DevicesLog.TableName: return Devices.ClearAsync();
                case AdminLog.TableName: return Admin.ClearAsync();
                case UsersLog.TableName: return Users.ClearAsync();
                case MonitorLog.TableName: return Monitor.ClearAsync();
                case DebugLog.TableName: return Debug.ClearAsync();
                default: throw new ArgumentException("Unknown log: " + table, nameof(table));
            }
        }
    }
}
