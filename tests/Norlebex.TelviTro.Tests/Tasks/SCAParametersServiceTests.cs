using System;
using System.Collections.Generic;
using System.Linq;
using Norlebex.TelviTro.DeviceStandIn;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.TelviTro.Tests.Devices;
using Xunit;

namespace Norlebex.TelviTro.Tests.Tasks
{
    /// <summary>
    /// SCAParametersService on a USB device the real device services detect on the simulated bus.
    /// </summary>
    [Collection("Devices")]
    public class SCAParametersServiceTests
    {
        private const ushort CovertType = 1072, ClientNameItem = 0x0814;

        [Fact]
        public void ReadsTheParametersOfARogerCovertAndWritesTheClientNameAndTheDemonstrationMode()
        {
            using (DeviceJobsHost host = new DeviceJobsHost())
            {
                HeliosAccessory covert = new HeliosAccessory(CovertType, 0x0206, 0x0F07, "Roger Covert C", 0x4004, "RC1234", new Version(1, 1, 0));
                // the reset of the charge cycles is write-only: it is read as its description's value
                object[] values = { "Roger Covert C", "RC1234", "Muster", "Erika", false, (ushort)12, false };
                // Indexes pair with values by position, and the read result is expected in this
                // same order.
                ushort[] indexes = { 0x0800, 0x0802, 0x0814, 0x0815, 0x08C7, 0x08DF, 0x08E0 };
                for (int i = 0; i < indexes.Length; i++)
                {
                    covert.SetItem(indexes[i], values[i]);
                }
                covert.Plug();
                // Single makes the test fail unless exactly one device is detected.
                IDevice device = host.DetectUsbDevices(1).Single();
                SCAParametersService service = new SCAParametersService();

                IList<ISCADevData> parameters = service.SCA_ReadParametersFromUSBDevice(device);
                // Trailing NUL characters are trimmed from string values before comparing, so
                // padded text still matches.
                Assert.Equal(values, parameters.Select(p => p.paramValue is string text ? text.TrimEnd('\0') : p.paramValue));
                // Only the first two items and item 0x08DF are expected to be read-only.
                Assert.Equal(new[] { true, true, false, false, false, true, false }, parameters.Select(p => p.paramIsReadOnly));

                parameters.Single(p => p.paramIndex == ClientNameItem).paramValue = "Smith";
                service.SCA_WriteParametersToUSBDevice(device, parameters);
                // The stored item is compared with an encoding built by the same encoder, from the
                // device type, 0, 1, the item index and the new value.
                Assert.Equal(WapLinkInterface.EncodeItem(CovertType, 0, 1, ClientNameItem, "Smith"), covert.Items[ClientNameItem]);

                ushort demoMode = service.SCA_getMicDemoModeIndex();
                service.SCA_WriteIndividualSpecialParameterToUSBDevice(device, demoMode, true);
                Assert.Equal(WapLinkInterface.EncodeItem(CovertType, 0, 1, demoMode, true), covert.Items[demoMode]);
            }
        }

        [Fact]
        public void RefusesADeviceTypeSCADoesNotSupport()
        {
            using (DeviceJobsHost host = new DeviceJobsHost())
            {
                Arm9Accessory.AudioDongle(0x1001, "AD1234", "2.1.0", "Muster", "Erika").Plug();
                IDevice device = host.DetectUsbDevices(1).Single();

                SCAException refused = Assert.Throws<SCAException>(() => new SCAParametersService().SCA_ReadParametersFromUSBDevice(device));
                Assert.Equal(SCAException.Failure.WRONGDEVICETYPE, refused.Reason);
            }
        }
    }
}
