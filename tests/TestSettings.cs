// The blog's tests share one in-memory store for the app's life, as the app does: run tests one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
