using Xunit;

// The tests share the program's static state and its forms, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
