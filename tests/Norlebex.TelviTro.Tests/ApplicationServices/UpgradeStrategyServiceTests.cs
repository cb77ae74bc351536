/*
 * Runs the upgrade strategy service against FakeDeviceServices, which records each compatibility
 * check and install.
 */
using System;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows;
using Xunit;

namespace Norlebex.TelviTro.Tests.ApplicationServices
{
    public class UpgradeStrategyServiceTests
    {
        [Theory]
        [InlineData(UpgradeStrategy.ToLatestFirmware, "2.0.0", true)]
        [InlineData(UpgradeStrategy.ToCompatibleFirmware, "0.9.0", false)]
        public void StrategyPicksTheFirmwareToInstall(UpgradeStrategy strategy, string installed, bool compatible)
        {
            var devices = new FakeDeviceServices();
            var service = new UpgradeStrategyService(devices);

            // The fake answers compatible only for an upgrade, so ToLatestFirmware gives true and
            // ToCompatibleFirmware false; the install is then expected as the second entry in
            // Calls, e.g. "install 2.0.0" for the latest.
            Assert.Equal(compatible, service.IsCompatible(strategy, devices));
            service.UpdateDevice(strategy, devices, (progress, message) => { });

            Assert.Equal("install " + installed, devices.Calls[1]);
        }

        [Fact]
        public void ProductFirmwareIsNoStrategyAndUnhandledDevicesAreRefused()
        {
            var devices = new FakeDeviceServices { NotHandled = true };
            var service = new UpgradeStrategyService(devices);

            // ProductFw maps to no target firmware: asking for one throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => service.GetTargetFirmware(UpgradeStrategy.ProductFw, devices));
            // NotHandled makes the fake report the device as not handled.
            Assert.False(service.CanHandle(devices));
        }
    }
}
