/*
 * Polls a condition every 100 ms until it holds or a deadline passes.
 */
using System;
using System.Threading.Tasks;

namespace Devices.Scenarios
{
    public static class Wait
    {
        /// <summary>Waits until <paramref name="condition"/> holds.</summary>
        public static async Task UntilAsync(Func<bool> condition, int timeoutMs, string what)
        {
            // A condition that is already true returns at once without delay. Otherwise the
            // TimeoutException comes on the first check after the deadline, up to about 100 ms
            // late.
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                {
                    throw new TimeoutException("Timed out waiting for " + what + ".");
                }

                await Task.Delay(100);
            }
        }
    }
}
