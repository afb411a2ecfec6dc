// The game keeps singletons and the messenger in static fields: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
