/*
 * Runs the upgrade and compatibility wizards through the headless host. Tests plug simulated USB
 * or DM devices, script User to answer each stage, and press the service command. They then check
 * the recorded stages, what the wizard offered or reported, and the firmware the simulated device
 * holds afterward. One test swaps the device services for a fake to force a low-battery failure
 * before anything is installed.
 */
using System.Collections.Generic;
using System.Linq;
using Norlebex.TelviTro.DeviceStandIn;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.TelviTro.Tests.ApplicationServices;
using Xunit;
using IUpgradeWizard = Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.IUpgradeWizard;
using UpgradeStage = Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.EngineStage;

namespace Norlebex.TelviTro.Tests.Jobs
{
    /// <summary>
    /// Upgrading USB and DM devices (upgrade service commands) and the compatibility wizard
    /// (compatibility service command), the wizards driven through their commands.
    /// </summary>
    [Collection("Jobs")]
    public class UpgradeJobsTests
    {
        /// <summary>
        /// Runs once for a USB dongle and once for a DM receiver behind a relay; offered is the
        /// space-joined list of versions shown at SelectFirmware, and its first entry is the
        /// version the device should end on, for example 1.1.0 in the DM case.
        /// </summary>
        [Theory]
        [InlineData(false, "2.2.0")]
        [InlineData(true, "1.1.0 1.0.0")]
        public void UpgradesTheDeviceToTheLatestFirmware(bool dm, string offered)
        {
            using (var host = new JobsHost())
            {
                var dongle = Arm9Accessory.AudioDongle(0x1001, "AD1234", "2.1.0", "Muster", "Erika");
                var receiver = DmReceiver.Receiver(0x4004, "DM7788", "1.0.0", "Bianchi");
                // The cast gives both branches of the conditional the same type, Action, since a
                // method group alone has none.
                host.Plug(dm ? DmRelay.Inspiro(0x3003, "IN4455", receiver).Plug : (System.Action)dongle.Plug);
                var shown = new List<string>();
                host.User.Upgrade = w =>
                {
                    if (w.CurrentStage == UpgradeStage.SelectFirmware) shown.Add(string.Join(" ", w.FirmwaresInfo.Firmwares.Select(f => f.Version)));
                    // At Finish the entry records only whether the install progress went above
                    // zero.
                    if (w.CurrentStage == UpgradeStage.Finish) shown.Add(w.InstallFirmwareProgressInfo.Progress > 0 ? "progress shown" : "no progress");
                    return w.ContinueCommand;
                };
                var upgrade = host.Resolve<IUpgradeService>();

                JobsHost.Press(dm ? upgrade.InitiateUpgradeDmDeviceCommand : upgrade.InitiateUpgradeUsbDeviceCommand);

                Assert.Equal("Prepare DetectDevice SelectFirmware InstallFirmware Finish", string.Join(" ", host.User.Seen));
                // Distinct, because a repeated press on the same stage adds the same entry more
                // than once.
                Assert.Equal(new[] { offered, "progress shown" }, shown.Distinct());
                // ToString(3) formats major.minor.build, so the device's version compares with the
                // first offered string, such as 2.2.0 for the dongle.
                Assert.Equal(offered.Split(' ')[0], (dm ? receiver.FirmwareVersion : dongle.FirmwareVersion).ToString(3));
            }
        }

        [Fact]
        public void LowBatteryStopsTheUpgradeAtTheFailure()
        {
            using (var host = new JobsHost())
            {
                // The fake serves both device interfaces and is registered after construction, so
                // the upgrade uses it instead of the simulated bus.
                var device = new FakeDeviceServices { Battery = 19 };
                host.Container.RegisterSingletonInstance<IDeviceAccessorService>(device);
                host.Container.RegisterSingletonInstance<IDeviceFirmwareService>(device);
                host.User.Upgrade = w => w.CurrentStage == UpgradeStage.DisplayFailure ? w.CancelCommand : w.ContinueCommand;

                JobsHost.Press(host.Resolve<IUpgradeService>().InitiateUpgradeUsbDeviceCommand);

                // The failure comes right after SelectFirmware with no InstallFirmware stage, and
                // the fake recorded no calls.
                Assert.Equal("Prepare DetectDevice SelectFirmware DisplayFailure", string.Join(" ", host.User.Seen));
                Assert.Equal(WorkflowFailures.BatteryTooLowForFirmwareInstallation, ((IUpgradeWizard)host.User.Wizard).FailureInfo.Failure);
                Assert.Empty(device.Calls);
            }
        }

        [Fact]
        public void CompatibilityWizardUpgradesTheConnectedDevicesItCanHandle()
        {
            using (var host = new JobsHost())
            {
                var dongle = Arm9Accessory.AudioDongle(0x1001, "AD1234", "2.1.0", "Muster", "Erika");
                var microphone = HeliosAccessory.TitaniaMicrophone(0x2002, "TM5678", "1.2.0", "Rossi", "Mario");
                host.Plug(dongle.Plug, microphone.Plug);
                bool couldChoose = false;
                host.User.Compatibility = w =>
                {
                    switch (w.CurrentStage)
                    {
                        case EngineStage.Connection:
                            // Null means no press yet; User keeps asking every 100 ms, so the
                            // stage waits until both plugged devices appear in the collection.
                            return w.DeviceCollection.Count == 2 ? w.ContinueConnectionCommand : null;
                        case EngineStage.SelectProducts:
                            // Records whether the stage let the user choose, then picks the
                            // latest-firmware strategy before the ContinueCommand below.
                            couldChoose = w.ConnectionInfo.CanUserSelectStrategy;
                            w.ConnectionInfo.SelectedUpgradeStrategy = UpgradeStrategy.ToLatestFirmware;
                            break;
                        case EngineStage.Finish:
                            // Cancel closes the wizard at Finish instead of continuing.
                            return w.CancelCommand;
                    }
                    return w.ContinueCommand;
                };

                JobsHost.Press(host.Resolve<ICompatibilityService>().StartCompatibilityWorkflowCommand);

                Assert.Equal("RogerUpgraderIntroduction Connection SelectProducts Programming Finish", string.Join(" ", host.User.Seen));
                Assert.True(couldChoose);
                var wizard = (ICompatibilityWizard)host.User.Wizard;
                // The serial-and-version strings are sorted, so the check does not depend on the
                // collection's order.
                Assert.Equal(new[] { "AD1234 2.2.0", "TM5678 1.3.0" },
                    wizard.DeviceCollection.Where(d => d.UpgradeInfo.DeviceUpgradeState == DeviceUpgradeState.Updated).Select(d => d.DeviceData.SerialNumber + " " + d.UpgradeInfo.NewFirmwareVersion).OrderBy(d => d));
                Assert.Equal(ProgrammingState.Finished, wizard.ProgrammingInfo.ProgrammingState);
                // The simulated devices themselves now hold the new versions.
                Assert.Equal(new[] { new System.Version(2, 2, 0), new System.Version(1, 3, 0) }, new[] { dongle.FirmwareVersion, microphone.FirmwareVersion });
            }
        }
    }
}
