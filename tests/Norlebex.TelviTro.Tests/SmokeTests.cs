using Xunit;
namespace Norlebex.TelviTro.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Runs() { Assert.True(true); }
    }
}
