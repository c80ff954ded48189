using System;
using System.IO;
using System.IO.Ports;
using System.Threading;

namespace RenriLia.TEMPer.Driver
{
    /// <summary>
    /// The serial TEMPer thermometer: a USB serial adapter whose modem lines are an I2C bus to an
    /// LM75-type sensor (address 0x9E): DTR drives SDA, RTS drives SCL, CTS reads SDA back; the
    /// lines also power the sensor. Each use opens the port, powers the sensor, sets it to 12-bit
    /// resolution and closes the port again, so a dropped instance leaves no port open.
    /// Creating an instance fails (IOException) when the port can't be opened or no sensor answers.
    /// </summary>
    public class TEMPerInterface
    {
        private const byte SensorWrite = 0x9E;
        private const byte SensorRead = 0x9F;
        private const byte TemperatureRegister = 0x00;
        private const byte ConfigurationRegister = 0x01;
        private const byte Resolution12Bit = 0x60;

        private readonly string mComPort;
        private SerialPort mPort;

        public TEMPerInterface(string comPort)
        {
            mComPort = comPort;
            Session(() => 0.0);
        }

        /// <summary>Reads the temperature in °C.</summary>
        public double ReadTEMP()
        {
            return Session(() =>
            {
                // A 12-bit conversion takes up to 320 ms after power-up.
                Thread.Sleep(350);
                Start();
                Write(SensorWrite);
                Write(TemperatureRegister);
                Start();
                Write(SensorRead);
                byte msb = Read(true);
                byte lsb = Read(false);
                Stop();
                return ToCelsius(msb, lsb);
            });
        }

        /// <summary>
        /// The temperature register: a signed 12-bit value, left-aligned in two bytes, in steps of
        /// 0.0625 °C (0x19 0x40 is 25.25 °C, 0xFF 0x00 is -1 °C).
        /// </summary>
        public static double ToCelsius(byte msb, byte lsb)
        {
            return ((short)((msb << 8) | lsb) >> 4) * 0.0625;
        }

        private double Session(Func<double> job)
        {
            lock (this)
            {
                mPort = new SerialPort(mComPort, 9600);
                try
                {
                    mPort.Open();
                    // Both lines high: the sensor is powered and the bus is idle.
                    mPort.DtrEnable = true;
                    mPort.RtsEnable = true;
                    Thread.Sleep(50);
                    Start();
                    Write(SensorWrite);
                    Write(ConfigurationRegister);
                    Write(Resolution12Bit);
                    Stop();
                    return job();
                }
                finally
                {
                    mPort.Close();
                    mPort = null;
                }
            }
        }

        private void Sda(bool high)
        {
            mPort.DtrEnable = high;
            Thread.Sleep(1);
        }

        private void Scl(bool high)
        {
            mPort.RtsEnable = high;
            Thread.Sleep(1);
        }

        private void Start()
        {
            Sda(true);
            Scl(true);
            Sda(false);
            Scl(false);
        }

        private void Stop()
        {
            Sda(false);
            Scl(true);
            Sda(true);
        }

        /// <summary>Sends a byte, most significant bit first; the sensor acknowledges by pulling SDA low.</summary>
        private void Write(byte value)
        {
            for (int bit = 7; bit >= 0; bit--)
            {
                Sda((value & (1 << bit)) != 0);
                Scl(true);
                Scl(false);
            }

            Sda(true);
            Scl(true);
            bool ack = !mPort.CtsHolding;
            Scl(false);
            if (!ack)
            {
                Stop();
                throw new IOException("No TEMPer sensor answers on " + mComPort + ".");
            }
        }

        /// <summary>Reads a byte, most significant bit first, and acknowledges it when more follow.</summary>
        private byte Read(bool ack)
        {
            int value = 0;
            Sda(true);
            for (int bit = 0; bit < 8; bit++)
            {
                Scl(true);
                value = (value << 1) | (mPort.CtsHolding ? 1 : 0);
                Scl(false);
            }

            Sda(!ack);
            Scl(true);
            Scl(false);
            Sda(true);
            return (byte)value;
        }
    }
}
