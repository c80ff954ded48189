// Stand-in for a serial GSM modem as Messaging's GSMModemDriver talks to it (AT commands in text
// mode). It is no modem: it opens a pseudo-terminal (Linux openpt), whose slave path is the
// "serial port" to set as Messaging's COM Port, answers the AT dialogue, keeps each SMS sent and
// each number dialled, and can report an incoming SMS (+CMTI) that the driver then reads.
// Nothing leaves the machine.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using StandIns;

namespace GSMModemStub
{
    /// <summary>The modem on a pseudo-terminal; usable in-process by tests or from <see cref="Program"/>.</summary>
    public sealed class GSMModemStubServer : IDisposable
    {
        private readonly Dictionary<int, (string Number, string Text)> mStored = new Dictionary<int, (string, string)>();
        private readonly object mWriteLock = new object();
        private readonly PseudoTerminal mPty = new PseudoTerminal();
        private readonly StringBuilder mLine = new StringBuilder();
        private string mSmsNumber;
        private int mNextIndex = 1;
        private volatile bool mDisposed;

        public GSMModemStubServer()
        {
            new Thread(ReadLoop) { IsBackground = true, Name = "GSM modem stand-in" }.Start();
        }

        /// <summary>The serial port the driver opens (e.g. /dev/pts/3).</summary>
        public string SlavePath => mPty.SlavePath;

        /// <summary>SMS the driver sent: number and text.</summary>
        public BlockingCollection<(string Number, string Text)> SentSms { get; } = new BlockingCollection<(string, string)>();

        /// <summary>Numbers the driver dialled.</summary>
        public BlockingCollection<string> Calls { get; } = new BlockingCollection<string>();

        /// <summary>Every command line received, in order.</summary>
        public ConcurrentQueue<string> Commands { get; } = new ConcurrentQueue<string>();

        /// <summary>Stores an incoming SMS and tells the driver about it (+CMTI), as a modem does.</summary>
        public void ReceiveSms(string number, string text)
        {
            int index;
            lock (mStored)
            {
                index = mNextIndex++;
                mStored[index] = (number, text);
            }

            Write("\r\n+CMTI: \"MT\"," + index + "\r\n");
        }

        public void Dispose()
        {
            mDisposed = true;
            mPty.Dispose();
        }

        private void ReadLoop()
        {
            byte[] buffer = new byte[1024];
            while (!mDisposed)
            {
                int read = mPty.Read(buffer);
                if (read <= 0)
                {
                    if (mDisposed)
                    {
                        return;
                    }

                    Thread.Sleep(50);
                    continue;
                }

                foreach (char c in Encoding.ASCII.GetString(buffer, 0, read))
                {
                    OnChar(c);
                }
            }
        }

        private void OnChar(char c)
        {
            if (mSmsNumber != null)
            {
                // SMS text after the "> " prompt, ended by Ctrl+Z.
                if (c == (char)26)
                {
                    SentSms.Add((mSmsNumber, mLine.ToString()));
                    mSmsNumber = null;
                    mLine.Clear();
                    Write("\r\n+CMGS: " + SentSms.Count + "\r\n\r\nOK\r\n");
                }
                else if (mLine.Length > 0 || (c != '\r' && c != '\n'))
                {
                    // (the end of the AT+CMGS line is no part of the text)
                    mLine.Append(c);
                }

                return;
            }

            if (c == '\r' || c == '\n')
            {
                string line = mLine.ToString().Trim();
                mLine.Clear();
                if (line.Length > 0)
                {
                    Commands.Enqueue(line);
                    Answer(line);
                }

                return;
            }

            mLine.Append(c);
        }

        private void Answer(string command)
        {
            string upper = command.ToUpperInvariant();
            if (upper.StartsWith("AT+CMGS=\""))
            {
                mSmsNumber = command.Substring(9).TrimEnd('"');
                Write("> ");
            }
            else if (upper == "AT+CPIN?")
            {
                Write("\r\n+CPIN: READY\r\n\r\nOK\r\n");
            }
            else if (upper == "AT+CSQ")
            {
                Write("\r\n+CSQ: 20,0\r\n\r\nOK\r\n");
            }
            else if (upper == "AT+CSMS?")
            {
                Write("\r\n+CSMS: 0,1,1,1\r\n\r\nOK\r\n");
            }
            else if (upper.StartsWith("AT+CPMS="))
            {
                Write("\r\n+CPMS: 0,10,0,10\r\n\r\nOK\r\n");
            }
            else if (upper.StartsWith("AT+CMGR=") && int.TryParse(command.Substring(8), out int index))
            {
                (string Number, string Text) sms;
                bool found;
                lock (mStored)
                {
                    found = mStored.TryGetValue(index, out sms);
                }

                Write(found
                    ? "\r\n+CMGR: \"REC UNREAD\",\"" + sms.Number + "\",,\"" + DateTime.UtcNow.ToString("yy/MM/dd,HH:mm:ss") + "+00\"\r\n" + sms.Text + "\r\n\r\nOK\r\n"
                    : "\r\n+CMS ERROR: 321\r\n");
            }
            else if (upper.StartsWith("AT+CMGD="))
            {
                lock (mStored)
                {
                    mStored.Remove(int.TryParse(command.Substring(8), out int deleted) ? deleted : -1);
                }

                Write("\r\nOK\r\n");
            }
            else if (upper.StartsWith("ATD"))
            {
                Calls.Add(command.Substring(3).TrimEnd(';'));
                Write("\r\nOK\r\n");
            }
            else
            {
                // ATZ, ATE0, AT&W, AT+CFUN, AT+CMGF, AT+CMEE, AT+CLIP, AT+CNMI, ATH and the "=?" tests.
                Write("\r\nOK\r\n");
            }
        }

        private void Write(string text)
        {
            byte[] data = Encoding.ASCII.GetBytes(text);
            lock (mWriteLock)
            {
                if (!mDisposed)
                {
                    mPty.Write(data);
                }
            }
        }
    }
}
