using Xunit;

namespace Framework.Tests
{
    /// <summary>
    /// Tests that register services in the one static IoC registry run one at a time.
    /// </summary>
    [CollectionDefinition("IoC", DisableParallelization = true)]
    public class IoCCollection
    {
    }
}
