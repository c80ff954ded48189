using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

// The server's data folder (BOS_DATA_DIR), BOSServerInstance.Server and the Windows Forms
// application are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("Config.Tests.ConfiguratorTestsFirst", "Config.Tests")]

namespace Config.Tests
{
    /// <summary>
    /// The configurator's own tests run before the parts' editor tests: after those, Mono's X11 driver at times
    /// waited forever in TreeView's ScrollWindow (ProcessGraphicsExpose) in a later tree test.
    /// </summary>
    public class ConfiguratorTestsFirst : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections.OrderBy(c => c.DisplayName.Contains("ConfiguratorTests") ? 0 : 1).ToList();
        }
    }
}
