using Xunit;

// Console output is redirected by some tests and controls must not be created in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
