using Xunit;

// The programs keep their settings in static members and files beside the program, and the tests share one
// MariaDB server: test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
