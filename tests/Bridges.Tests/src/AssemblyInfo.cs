using Xunit;

// The server's data folder (BOS_DATA_DIR), the cloud address (BOS_CLOUD_URL) and
// BOSServerInstance.Server are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
