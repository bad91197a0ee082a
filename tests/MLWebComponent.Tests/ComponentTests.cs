using Xunit;

namespace TELRIVIA.MLWebComponent.Tests
{
    public class ComponentTests
    {
        [Fact]
        public void Smoke() { Assert.True(true); }
    }
}
