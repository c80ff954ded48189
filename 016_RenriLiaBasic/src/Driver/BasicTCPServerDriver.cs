/*
 * Listens on the device's TCPServerPort and forwards whatever each connected client sends to the
 * device. ConnectAsync and DisconnectAsync start and stop the listener and report the device
 * connected or dropped. Each client connection runs its own read loop in BeginWebReceive.
 * SendCommand ignores the items it is given.
 */
using BOSCommon.Drivers.Common;
using RenriLia.Basic.Driver.Common;
using System;
using System.Threading.Tasks;
using System.Net;
using System.Net.Sockets;

namespace RenriLia.Basic.Driver
{
    internal class BasicTCPServerDriver : BOSCommon.Drivers.BOSTcpServer, Common.IBasicDriver
    {
        private readonly BasicDevice mDevice;
        /// <summary>
        /// Sets the 64 KiB read buffer size; each receive loop reads into its own buffer of this size
        /// and copies each read out before forwarding.
        /// </summary>
        private readonly byte[] mBuffer = new Byte[65536];

        public BasicTCPServerDriver(BasicDevice device) : base(device, device.TCPServerPort)
        {
            mDevice = device;
        }

        public void SendCommand(BasicQueueItem data)
        {
        }

        public Task ConnectAsync()
        {
            StartServer();

            // The device is reported connected once the listener is started, whether or not any
            // client has connected.
            mDevice.ConnectionEstablished();
            return Task.CompletedTask;
        }

        public Task DisconnectAsync()
        {
            StopServer();

            mDevice.ConnectionDropped();
            return Task.CompletedTask;
        }

        public override void BeginWebReceive(NetworkStream stream, IPAddress address)
        {
            base.BeginWebReceive(stream, address);

            var buffer = new byte[mBuffer.Length];

            try
            {
                while (true)
                {
                    // Read blocks until data arrives; a return of zero means the client closed the
                    // connection, which ends the loop.
                    var readBytes = stream.Read(buffer, 0, buffer.Length);

                    if (readBytes <= 0)
                    {
                        break;
                    }
                        

                    // Trims to the bytes actually read; for example, a 5-byte read yields a 5-byte
                    // array rather than the full 65536-byte buffer.
                    var data = new byte[readBytes];
                    Array.Copy(buffer, data, readBytes);

                    mDevice.OnMessageReceived(data);
                }
            }
            catch (Exception e)
            {
                // A read failure, such as a reset connection, ends this client's loop and is only
                // printed to the console.
                Console.WriteLine(e);
                    
            }
        }
    }
}
