using Xunit;

// The app keeps its state in statics (AppData, App, CommData, Truck): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
