using System;
using System.IO;
using System.Threading;

namespace BOSCommon.Client.Helpers
{
    /// <summary>Waits until a file another process is writing can be opened.</summary>
    public static class WaitFile
    {
        /// <summary>Returns once the file opens for exclusive reading, or after the timeout.</summary>
        public static bool WaitForFile(string path, int timeoutMilliseconds = 5000)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMilliseconds);
            while (true)
            {
                try
                {
                    using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None))
                    {
                        return true;
                    }
                }
                catch (IOException) when (DateTime.UtcNow < end)
                {
                    Thread.Sleep(100);
                }
                catch (IOException)
                {
                    return false;
                }
            }
        }
    }
}
