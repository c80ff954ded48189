namespace RenriLia.Zwave.Common
{
    /// <summary>
    /// An event awaited through <see cref="Task"/>: Set completes it, Reset gives a new, pending one.
    /// </summary>
    public class AsyncManualResetEvent
    {
        private volatile TaskCompletionSource<bool> mSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        public Task Task => mSource.Task;

        public void Set()
        {
            mSource.TrySetResult(true);
        }

        public void Reset()
        {
            if (mSource.Task.IsCompleted)
            {
                mSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            }
        }
    }
}
