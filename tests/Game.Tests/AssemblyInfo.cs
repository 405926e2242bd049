// The engine stand-in runs one world on one thread: tests that make objects run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
