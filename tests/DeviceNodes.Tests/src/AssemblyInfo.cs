using Xunit;

// The IRTrans stand-in needs port 21000 and the Computer test sets BOS_WOL_ADDRESS: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
