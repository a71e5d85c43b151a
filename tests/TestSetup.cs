using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

// The app keeps its state in statics (AppData, App, CommData, Truck): tests run one at a time, and
// the test classes always in the same order (by name), so each run starts the app the same way.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("FennoVan.Tests.ByName", "FennoVan.Tests")]

namespace FennoVan.Tests
{
    public class ByName : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections.OrderBy(collection => collection.DisplayName);
        }
    }
}
