using Xunit;

// The programs keep their state in static members (one database connection, one profile): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
