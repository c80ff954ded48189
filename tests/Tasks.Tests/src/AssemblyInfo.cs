using Xunit;

// The server's data folder (BOS_DATA_DIR) and BOSServerInstance.Server are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
