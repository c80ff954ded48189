using System;
using System.Threading.Tasks;

namespace BOSCommon.References
{
    /// <summary>Runs referenced functions without making the caller (a voice-assistant command) wait for them.</summary>
    public static class FunctionReferenceExtensions
    {
        /// <summary>
        /// Starts the referenced function (no arguments) on a worker thread and returns at once; an
        /// empty reference does nothing and a failure is logged on the function's node.
        /// </summary>
        public static void ExecuteFunctionNewThread(this FunctionReference reference)
        {
            if (reference == null || reference.Empty)
            {
                return;
            }
            Task.Run(() =>
            {
                try
                {
                    reference.ExecuteFunction(null);
                }
                catch (Exception ex)
                {
                    (reference.ReferencedHost ?? reference.Host)?.Exception("Could not run " + reference.FunctionName + ".", ex);
                }
            });
        }
    }
}
