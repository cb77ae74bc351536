/*
 * Drives the read-data workflows end to end against simulated USB and DM devices. Each test builds
 * a JobsHost, plugs accessories, scripts User.ReadData to pick a command for each wizard stage,
 * presses the service's initiate command, and then checks the stages User recorded and what the
 * wizard or device ended with. The last test plugs nothing and lets the emulated device services
 * answer instead.
 */
using System.Collections.Generic;
using Norlebex.TelviTro.DeviceStandIn;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows;
using Xunit;

namespace Norlebex.TelviTro.Tests.Jobs
{
    /// <summary>
    /// Reading USB and DM devices and renaming their clients from the read data service's commands,
    /// the wizard driven through its commands.
    /// </summary>
    [Collection("Jobs")]
    public class ReadDataJobsTests
    {
        [Fact]
        public void ReadsTheUsbDeviceAndWritesTheClientNamesTheUserEdits()
        {
            using (var host = new JobsHost())
            {
                host.Plug(Arm9Accessory.AudioDongle(0x1001, "AD1234", "2.1.0", "Muster", "Erika").Plug);
                var shown = new List<string>();
                // The script edits once: on the first DisplayData the original surname leads to
                // EditUserCommand, after the rename the new name leads to ContinueCommand, and
                // every other stage continues.
                host.User.ReadData = w =>
                {
                    switch (w.CurrentStage)
                    {
                        case EngineStage.DisplayData:
                            shown.Add(string.Join(" ", w.DeviceData.SerialNumber, w.DeviceData.FirmwareVersion, w.DeviceData.ClientName, w.DeviceData.ClientFirstname));
                            return w.DeviceData.ClientName == "Muster" ? w.EditUserCommand : w.ContinueCommand;
                        case EngineStage.EditUserName:
                            w.DeviceData.ClientName = "Smith";
                            w.DeviceData.ClientFirstname = "John";
                            return w.ContinueCommand;
                    }
                    return w.ContinueCommand;
                };

                JobsHost.Press(host.Resolve<IReadDataService>().InitiateReadDataFromUsbDeviceWorkflowCommand);

                // The edit takes the wizard back through Detect, ReadData and DisplayData, so the
                // second display shows the new names read back from the device.
                Assert.Equal("Prepare Detect ReadData DisplayData EditUserName EditUserNameProgress Detect ReadData DisplayData", string.Join(" ", host.User.Seen));
                // A set, because User repeats a press while a stage has not moved on, and the
                // DisplayData branch may then add the same line more than once.
                Assert.Equal(new[] { "AD1234 2.1.0 Muster Erika", "AD1234 2.1.0 Smith John" }, new HashSet<string>(shown));
            }
        }

        [Fact]
        public void TwoUsbDevicesStopAtTheFailure()
        {
            using (var host = new JobsHost())
            {
                host.Plug(Arm9Accessory.AudioDongle(0x1001, "AD1234", "2.1.0", "Muster", "Erika").Plug,
                    HeliosAccessory.TitaniaMicrophone(0x2002, "TM5678", "1.2.0", "Rossi", "Mario").Plug);
                // Cancel on the failure stage ends the wizard; every other stage continues.
                host.User.ReadData = w => w.CurrentStage == EngineStage.DisplayFailure ? w.CancelCommand : w.ContinueCommand;

                JobsHost.Press(host.Resolve<IReadDataService>().InitiateReadDataFromUsbDeviceWorkflowCommand);

                // With two devices on the bus, detection goes straight to DisplayFailure and no
                // ReadData stage is entered.
                Assert.Equal("Prepare Detect DisplayFailure", string.Join(" ", host.User.Seen));
                Assert.Equal(WorkflowFailures.MultipleDevicesDetected, ((IReadDataWizard)host.User.Wizard).FailureInfo.Failure);
            }
        }

        [Fact]
        public void RenamesTheDmReceiverOnlyWithANameItCanHold()
        {
            using (var host = new JobsHost())
            {
                // The receiver is reached only through the relay's plug, and the test keeps a
                // reference to it to check its stored name at the end.
                var receiver = DmReceiver.Receiver(0x4004, "DM7788", "1.0.0", "Bianchi");
                host.Plug(DmRelay.Inspiro(0x3003, "IN4455", receiver).Plug);
                var shown = new List<string>();
                host.User.ReadData = w =>
                {
                    switch (w.CurrentStage)
                    {
                        case EngineStage.DisplayData:
                            shown.Add(w.DeviceData.SerialNumber + " " + w.DeviceData.ClientName);
                            return w.DeviceData.ClientName == "Bianchi" ? w.EditUserCommand : w.ContinueCommand;
                        case EngineStage.EditUserName:
                            // The long name is tried first by calling Execute directly; if
                            // ContinueCommand is then disabled, the name falls back to the shorter
                            // one, and the ContinueCommand returned below is pressed for whichever
                            // name is left. The assertions expect the fallback.
                            w.DeviceData.ClientName = "Bianchi-Verdi-Rossi";
                            w.ContinueCommand.Execute(null);
                            w.DeviceData.ClientName = w.ContinueCommand.CanExecute(null) ? w.DeviceData.ClientName : "Verdi";
                            break;
                    }
                    return w.ContinueCommand;
                };

                JobsHost.Press(host.Resolve<IReadDataService>().InitiateReadDataFromDmDeviceWorkflowCommand);

                Assert.Equal("Prepare Detect ReadData DisplayData EditUserName EditUserNameProgress Detect ReadData DisplayData", string.Join(" ", host.User.Seen));
                Assert.Equal(new[] { "DM7788 Bianchi", "DM7788 Verdi" }, new HashSet<string>(shown));
                Assert.Equal("Verdi", receiver.Name);
            }
        }

        [Fact]
        public void EmulatedDevicesAnswerTheReadDataFromDmJob()
        {
            // With emulated device services nothing is plugged, and User's default script
            // continues at every stage.
            using (var host = new JobsHost(emulateDeviceServices: true))
            {
                JobsHost.Press(host.Resolve<IReadDataService>().InitiateReadDataFromDmDeviceWorkflowCommand);

                Assert.Equal("Prepare Detect ReadData DisplayData", string.Join(" ", host.User.Seen));
                var wizard = (IReadDataWizard)host.User.Wizard;
                // These values come from the emulated services, not from the simulated bus.
                Assert.Equal("0-8569-1", wizard.DeviceData.SerialNumber);
                Assert.True(wizard.DetectInfo.IsRelayDetected);
            }
        }
    }
}
