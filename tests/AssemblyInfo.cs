using Xunit;

// The engine stand-in and the service registry are static: one game runs at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
