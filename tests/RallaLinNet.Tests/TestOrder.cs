// 007 keeps its state in static singletons (storage, managers, the widget model): its tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
