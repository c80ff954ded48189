using BOSCommon.References;

namespace ObdaLio.Common
{
    /// <summary>
    /// Makes FunctionReference.ExecuteFunctionNewThread reachable from the interfaces that name
    /// the reference type fully (BOSCommon.References.FunctionReference) without its using.
    /// </summary>
    public static class FunctionReferenceExtensions
    {
        /// <summary>Starts the referenced function on a worker thread; see BOSCommon.References.FunctionReferenceExtensions.</summary>
        public static void ExecuteFunctionNewThread(this FunctionReference reference)
        {
            BOSCommon.References.FunctionReferenceExtensions.ExecuteFunctionNewThread(reference);
        }
    }
}
