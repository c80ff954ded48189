using Xunit;

// The server's data folder (BOS_DATA_DIR), BOSServerInstance.Server and the Windows Forms
// application are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
