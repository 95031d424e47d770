using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>The engine stand-in is one static world: its tests run one at a time.</summary>
    [CollectionDefinition("Engine")]
    public class EngineCollection { }
}
