using Xunit;

// Each test starts a server on the process-wide BOS_DATA_DIR and BOSServerInstance: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
