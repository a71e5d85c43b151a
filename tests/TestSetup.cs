using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

// The app keeps its state in statics (AppData, App, CommData, Truck), as in its phone process:
// tests run one at a time, and the test classes always in the same order, so that each run
// starts the app the same way: the classes that drive CommData or the app directly first, then
// those that start the app through the launcher.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("FennoVan.Tests.ByName", "FennoVan.Tests")]

namespace FennoVan.Tests
{
    public class ByName : ITestCollectionOrderer
    {
        static readonly string[] Order = { "CoreTests", "BaseTests", "CommTests", "PageTests", "ServicesTests", "StartTests", "RemoteTests" };

        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections.OrderBy(collection => Array.FindIndex(Order, name => collection.DisplayName.EndsWith("." + name) || collection.DisplayName.EndsWith(" " + name)));
        }
    }
}
