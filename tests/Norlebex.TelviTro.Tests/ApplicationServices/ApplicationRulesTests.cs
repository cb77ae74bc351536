/*
 * Checks the byte limit on DM client names and that a running state lasts only while the scope it
 * hands out stays open.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Dm;
using Xunit;

namespace Norlebex.TelviTro.Tests.ApplicationServices
{
    public class ApplicationRulesTests
    {
        [Theory]
        [InlineData("Sixteen chars ok", true)]
        [InlineData("Seventeen chars!!", false)]
        [InlineData("Müllerstraße 123", false)]
        public void DmClientNameIsLimitedToSixteenUtf8Bytes(string name, bool valid)
        {
            // All rows have 16 or 17 characters; in "Müllerstraße 123" the ü and ß take two UTF-8
            // bytes each, so its 16 characters make 18 bytes and it fails.
            Assert.Equal(valid, DmClientNameValidator.IsValid(name));
        }

        [Fact]
        public void RunningStateLastsForTheMarkedScope()
        {
            var state = new RunningState();
            var notifications = 0;
            state.IsRunningChanged += () => notifications++;

            using (state.MarkAsRunning())
            {
                Assert.True(state.IsRunning);
            }

            Assert.False(state.IsRunning);
            // One notification on entering the scope and one on leaving it.
            Assert.Equal(2, notifications);
        }
    }
}
