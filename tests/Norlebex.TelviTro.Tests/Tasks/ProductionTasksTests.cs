/*
 * Runs the platform's production tasks through a TaskHost against simulated ARM9 accessories: a
 * Dynamic SoundField Link with configuration items and a Bluetooth chip, and an Audio Dongle. Each
 * test creates a host in a using block and plugs in or connects a device. It then sets task
 * parameters or pre-answers dialogs, runs the task with TaskHost.Run, and checks the final status
 * together with what ended up on the simulated device or in the host. Items are compared as raw
 * bytes encoded by the same WapLinkInterface call the Link uses. The "Devices" collection keeps
 * these tests from running in parallel with other tests in that collection.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using Norlebex.TelviTro.DeviceStandIn;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Channels;
using Norlebex.TelviTro.Platform.Tasks;
using Norlebex.TelviTro.Platform.Tasks.GUIControls.ControlProperties;
using Norlebex.TelviTro.Tests.Devices;
using Xunit;
using PlatformTask = Norlebex.TelviTro.Platform.Tasks.Task;
using TaskStatus = Norlebex.TelviTro.Platform.Tasks.Task.TaskStatus;

namespace Norlebex.TelviTro.Tests.Tasks
{
    /// <summary>
    /// The platform's production tasks as a task host runs them (headless and, where a task has one, with
    /// its WinForms dialogs under Xvfb), on the simulated accessories: a Dynamic SoundField Link
    /// (configuration items, Bluetooth chip) and an Audio Dongle (ARM9 bootloader).
    /// </summary>
    [Collection("Devices")]
    public class ProductionTasksTests
    {
        /// <summary>
        /// Item indexes of the Link's configuration, used both to read link.Items and to encode the
        /// expected bytes.
        /// </summary>
        private const ushort LinkType = 0x1025;
        private const ushort SerialItem = 1, DeviceModeItem = 4, MenuLevelItem = 5, CurrentChannelItem = 6, FirstChannelItem = 16;

        private static Arm9Accessory Link(string serialNumber = "DL1234", string firmwareVersion = "1.0.0")
        {
            // Id 0x3003 is what DetectDevice is expected to bind, and "DL1234" is the default
            // displayed serial that later tests expect on the device.
            return Arm9Accessory.DynamicSoundFieldLink(0x3003, serialNumber, firmwareVersion, "1.2.0");
        }

        private static Arm9Accessory Dongle()
        {
            // The dongle's id 0x1001 is 4097 in decimal, which is the value the error log CSV
            // lines carry; its firmware 2.1.0 is what several tests expect to be left unchanged.
            return Arm9Accessory.AudioDongle(0x1001, "AD1234", "2.1.0", "Muster", "Erika");
        }

        private static byte[] Item(ushort index, object value)
        {
            // Encodes a value exactly as the Link stores an item of LinkType, so an assertion can
            // compare the byte arrays directly.
            return WapLinkInterface.EncodeItem(LinkType, 1, 1, index, value);
        }

        [Fact]
        public void DetectDeviceWaitsForTheAcceptedTypeAndBindsIt()
        {
            using (TaskHost host = new TaskHost())
            {
                // Only a DynSL device is accepted, so plugging in the dongle first must leave the
                // task running.
                DetectDevice detect = new DetectDevice(host.Headless, "link", ElrotoDeviceType.DynSL, false);
                Assert.True(detect.Init());
                Assert.True(detect.Start());
                Dongle().Plug();
                // First wait until the host sees the dongle, then give detection 300 ms to react
                // to it; the task must still be Running after that.
                DeviceJobsHost.WaitFor(() => host.Devices.Count == 1);
                Thread.Sleep(300);
                Assert.Equal(TaskStatus.Running, detect.Status);

                Link().Plug();
                DeviceJobsHost.WaitFor(() => detect.Status != TaskStatus.Running);
                Assert.Equal(TaskStatus.Completed, detect.Status);
                // The id is compared as a uint (0x3003u), because an int 0x3003 boxed as object
                // would not be equal to it.
                Assert.Equal(new object[] { 0x3003u, ElrotoDeviceType.DynSL }, new object[] { host.Id, host.Device.Type });
            }
        }

        [Theory]
        [InlineData(false, false, "Validation successful")]
        [InlineData(true, false, "Image file not valid: app.bin")]
        [InlineData(true, true, "Image file not valid: app.bin")]
        public void ValidationChecksTheImagesTheIniFileLists(bool brokenImage, bool picked, string statusString)
        {
            using (TaskHost host = new TaskHost())
            {
                // The third argument makes app.bin invalid, so the broken rows end in Error on the
                // first task of the ini file.
                host.Image("app.bin", "DynSLSc application 1.1.0\n", brokenImage);
                FileInfo bluetooth = host.Image("bt.dfu", "bluetooth 1.3.0\n");
                // The ini lists a flashWrite task for app.bin and a dfuWrite task for bt.dfu, and
                // both images are checked.
                FileInfo ini = host.Text("link.ini", "[task01]\ntype=flashWrite\nfile=app.bin\noffset=65536\nversion=1.1.0\n"
                    + "[task02]\ntype=dfuWrite\nfile=bt.dfu\noffset=0\nversion=1.3.0\n");
                // picked: no ini file is set, and the user picks it in the initialization file picker
                GUIControlsSettings settings = new GUIControlsSettings { FirmwareFileName = ini.FullName, FirmwareFileNameHist = new StringCollection() };
                // The settings are passed only to the dialog constructor; the headless rows get
                // the ini path through SetIniFile instead.
                Validation validation = picked ? new Validation(host, ref settings) : new Validation(host.Headless);
                if (!picked)
                {
                    validation.SetIniFile(ini.FullName);
                }

                Assert.Equal(brokenImage ? TaskStatus.Error : TaskStatus.Completed, TaskHost.Run(validation));
                Assert.Equal(statusString, validation.StatusString);
                // On success the host's FirmwareImage is expected to be the ini file itself, not
                // app.bin, and DFUImage to be bt.dfu; after a failed validation both stay null.
                Assert.Equal(brokenImage ? null : ini.FullName, host.FirmwareImage?.FullName);
                Assert.Equal(brokenImage ? null : bluetooth.FullName, host.DFUImage?.FullName);
            }
        }

        /// <summary>
        /// The release Validation accepted, into the bootloader of an Audio Dongle and of a Dynamic
        /// SoundField Link (whose flash takes whole 256-byte pages).
        /// </summary>
        [Theory]
        [InlineData(false, "AudioDongleSc application 2.3.0")]
        [InlineData(true, "DynSLSc application 1.1.0")]
        public void UpdateFirmwareDownloadsTheValidatedImageThroughTheBootloader(bool link, string image)
        {
            using (TaskHost host = new TaskHost())
            {
                Arm9Accessory accessory = link ? Link() : Dongle();
                // The second argument connects the accessory in bootloader mode, where
                // UpdateFirmware downloads the image.
                host.Connect(accessory, true);
                host.Image("app.bin", image + "\n");
                Validation validation = new Validation(host.Headless);
                // This ini has no version key, so the version checked afterwards must come from
                // the image content.
                validation.SetIniFile(host.Text("app.ini", "[task01]\ntype=flashWrite\nfile=app.bin\noffset=65536\n").FullName);

                Assert.Equal(TaskStatus.Completed, TaskHost.Run(validation));
                Assert.Equal(TaskStatus.Completed, TaskHost.Run(new UpdateFirmware(host.Headless)));
                // Example: "DynSLSc application 1.1.0" split on spaces ends in "1.1.0", which must
                // equal the firmware version the device reports after the download.
                Assert.Equal(image.Split(' ').Last(), accessory.FirmwareVersion.ToString());
            }
        }

        [Theory]
        [InlineData(false, "1.3.0", "1.3.0", "Bluetooth firmware updated")]
        [InlineData(false, "1.2.0", "1.2.0", "Bluetooth firmware update skipped")]
        [InlineData(true, null, "1.3.0", "Bluetooth firmware updated")]
        public void UpdateBluetoothFirmwareDownloadsANewerImage(bool withGui, string embeddedVersion, string expectedVersion, string statusString)
        {
            using (TaskHost host = new TaskHost())
            {
                Arm9Accessory link = Link(firmwareVersion: null);
                host.Connect(link, true);
                // the last 16 bytes of a .dfu image (suffix ending in the CRC) are not sent
                FileInfo image = host.Image("bt.dfu", "bluetooth 1.3.0\nDFU-SUFFIX..");
                // The headless rows take the image and version from the host's embedded firmware
                // fields; the dialog row has no embedded version and gets the file from the
                // settings.
                host.UseEmbeddedFirmwares = !withGui;
                host.DFUImage = image;
                // With embedded version 1.2.0 the update is expected to be skipped and the chip to
                // keep 1.2.0; with 1.3.0 the image is downloaded and the chip reports 1.3.0.
                host.DFUVersion = embeddedVersion;
                GUIControlsSettings settings = new GUIControlsSettings { BtFirmwareFileName = image.FullName, BtFirmwareFileNameHist = new StringCollection() };
                UpdateBluetoothFirmware task = withGui ? new UpdateBluetoothFirmware(host, ref settings) : new UpdateBluetoothFirmware(host.Headless);

                Assert.Equal(TaskStatus.Completed, TaskHost.Run(task));
                Assert.Equal(statusString, task.StatusString);
                Assert.Equal(Version.Parse(expectedVersion), link.Bluetooth.FirmwareVersion);
            }
        }

        [Theory]
        [InlineData(false, "DL1234", "DL1234", TaskStatus.Completed)]
        [InlineData(false, "4711_0815", "AB9999", TaskStatus.Completed)]
        [InlineData(true, "DL1234", "DL1234", TaskStatus.Completed)]
        [InlineData(true, "4711_0815", "4711_0815", TaskStatus.Warning)]
        public void CheckSerialNumberReadsTheDisplayedSerialNumber(bool withGui, string onDevice, string expected, TaskStatus status)
        {
            using (TaskHost host = new TaskHost())
            {
                host.Connect(Link(onDevice));
                // AB9999 is the serial number parameter that the headless task is expected to use
                // when the device's serial is not accepted.
                host.TParams.checkserialnumber_params = new CheckSerialNumber_params { _serialnum = "AB9999" };

                // Rows: DL1234 is kept either way. For "4711_0815" the headless task completes
                // with AB9999 taken from the parameters, while the dialog task keeps "4711_0815"
                // and ends in Warning.
                Assert.Equal(status, TaskHost.Run(withGui ? new CheckSerialNumber(host) : new CheckSerialNumber(host.Headless)));
                Assert.Equal(expected, host.SerialNumber);
            }
        }

        [Theory]
        [InlineData("DL5678", TaskStatus.Completed, "DL5678")]
        [InlineData("4711_0815", TaskStatus.Error, "DL1234")]
        public void RestoreSerialNumberWritesTheSerialNumberOfTheEnvironment(string serialNumber, TaskStatus status, string onDevice)
        {
            using (TaskHost host = new TaskHost())
            {
                Arm9Accessory link = Link();
                host.Connect(link);
                // "4711_0815" is expected to be refused with Error, so the device keeps its
                // original DL1234.
                host.SerialNumber = serialNumber;

                Assert.Equal(status, TaskHost.Run(new RestoreSerialNumber(host.Headless)));
                Assert.Equal(Item(SerialItem, onDevice), link.Items[SerialItem]);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void OverwriteDisplayedSNWithFactorySNCopiesTheFactorySerialNumber(bool withGui)
        {
            using (TaskHost host = new TaskHost())
            {
                Arm9Accessory link = Link();
                host.Connect(link);

                Assert.Equal(TaskStatus.Completed, TaskHost.Run(withGui ? new OverwriteDisplayedSNWithFactorySN(host) : new OverwriteDisplayedSNWithFactorySN(host.Headless)));
                // The simulated Link is expected to hold "FDL1234" as its factory serial, which
                // the task copies over the displayed serial item.
                Assert.Equal(Item(SerialItem, "FDL1234"), link.Items[SerialItem]);
            }
        }

        [Fact]
        public void SetBasicModeWritesMenuLevelZero()
        {
            using (TaskHost host = new TaskHost())
            {
                Arm9Accessory link = Link();
                host.Connect(link);

                Assert.Equal(TaskStatus.Completed, TaskHost.Run(new SetBasicMode(host.Headless)));
                // Basic mode is a single byte 0 in the menu level item.
                Assert.Equal(new byte[] { 0 }, link.Items[MenuLevelItem]);
            }
        }

        [Theory]
        [InlineData(false, (byte)0)]
        [InlineData(true, (byte)1)]
        public void SetFMDMWritesTheModeChosen(bool withGui, byte mode)
        {
            using (TaskHost host = new TaskHost())
            {
                Arm9Accessory link = Link();
                host.Connect(link);
                // The headless task writes this mode parameter; the dialog row gets mode 1 from
                // answering "&DM only" instead.
                host.TParams.setfmdm_params = new SetFMDM_params { _mode = mode };
                if (withGui)
                {
                    // The answer is registered before the task runs, so the "Select mode" dialog
                    // is closed with that button without a user.
                    TaskHost.Answer("Select mode", "&DM only");
                }

                Assert.Equal(TaskStatus.Completed, TaskHost.Run(withGui ? new SetFMDM(host) : new SetFMDM(host.Headless)));
                Assert.Equal(new[] { mode }, link.Items[DeviceModeItem]);
            }
        }

        [Theory]
        [InlineData(false, "N01;N80", TaskStatus.Completed)]
        [InlineData(true, null, TaskStatus.Completed)]
        [InlineData(false, "N01;X99", TaskStatus.Error)]
        public void SetChannelsWritesTheChannelsAndSelectsTheFirst(bool withGui, string channels, TaskStatus status)
        {
            using (TaskHost host = new TaskHost())
            {
                Arm9Accessory link = Link();
                host.Connect(link);
                // The dialog row has no channel parameter, hence the null-conditional Split.
                host.TParams.setchannels_params = new SetChannels_params { _selectedchannels = channels?.Split(';') };
                if (withGui)
                {
                    TaskHost.Answer("Select band", "&H band");
                }

                Assert.Equal(status, TaskHost.Run(withGui ? new SetChannels(host) : new SetChannels(host.Headless)));
                // For "N01;X99" only N01 is expected to have been written before the unknown X99
                // stops the task, so one item is checked; on success both are, and the dialog row
                // checks every channel of the H band.
                string[] written = withGui ? SetChannels.channelNamesH : channels.Split(';').Take(status == TaskStatus.Completed ? 2 : 1).ToArray();
                for (int i = 0; i < written.Length; i++)
                {
                    // Channel i is stored at item 16 + i, encoded from the ChannelProvider entry
                    // whose ChannelString matches the name.
                    Assert.Equal(Item((ushort)(FirstChannelItem + i), ChannelProvider.Channels.Single(c => c.ChannelString == written[i])), link.Items[(ushort)(FirstChannelItem + i)]);
                }
                // Success selects channel 0, the first one written; the Error row expects 5
                // instead, so no first channel is selected there.
                Assert.Equal(new[] { status == TaskStatus.Completed ? (byte)0 : (byte)5 }, link.Items[CurrentChannelItem]);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ReadErrorLogAppendsTheLoggedErrorsToErrorsCsv(bool withGui)
        {
            using (TaskHost host = new TaskHost())
            {
                Arm9Accessory dongle = Dongle();
                // Two logged errors: codes 0x11 and 0x12 (17 and 18), the second with two
                // parameters; unused parameter fields are expected as zeros in the CSV.
                dongle.LogError(0x11, 7);
                dongle.LogError(0x12, 8, 9);
                host.Connect(dongle, true);
                // errors.csv lies next to the task assembly and can already hold lines from
                // earlier runs, so only the lines after the counted ones are compared.
                string csv = Path.Combine(Path.GetDirectoryName(typeof(ReadErrorLog).Assembly.Location), "errors.csv");
                int before = File.Exists(csv) ? File.ReadAllLines(csv).Length : 0;
                if (withGui)
                {
                    TaskHost.Answer("Errors Detected", "OK");
                }

                ReadErrorLog task = withGui ? new ReadErrorLog(host) : new ReadErrorLog(host.Headless);
                Assert.Equal(TaskStatus.Completed, TaskHost.Run(task));
                Assert.Equal("2 errors found", task.StatusString);
                // The first field of each line is skipped, and the next nine are compared: source,
                // device id 4097, code, then the parameters padded with zeros.
                Assert.Equal(new[] { "Bootloader;4097;17;7;0;0;0;0;0", "Bootloader;4097;18;8;9;0;0;0;0" },
                    File.ReadAllLines(csv).Skip(before).Select(l => string.Join(";", l.Split(';').Skip(1).Take(9))));
            }
        }

        [Fact]
        public void EraseMemoryAreaErasesTheFirmwareArea()
        {
            using (TaskHost host = new TaskHost())
            {
                Arm9Accessory dongle = Dongle();
                host.Connect(dongle, true);

                Assert.Equal(TaskStatus.Completed, TaskHost.Run(new EraseMemoryArea(host.Headless, "firmware", MemoryAreaType.Firmware)));
                // After the firmware area is erased, the dongle is expected to report no firmware
                // version.
                Assert.Null(dongle.FirmwareVersion);
            }
        }

        [Theory]
        [InlineData(false, RebootType.Bootloader, true)]
        [InlineData(true, RebootType.Application, false)]
        public void RebootDeviceRestartsTheDeviceInTheModeAsked(bool inBootloader, RebootType mode, bool toBootloader)
        {
            using (TaskHost host = new TaskHost())
            {
                Arm9Accessory dongle = Dongle();
                host.Connect(dongle, inBootloader);

                Assert.Equal(TaskStatus.Completed, TaskHost.Run(new RebootDevice(host.Headless, mode)));
                // The reboot only counts once the host sees the dongle again in the requested
                // mode.
                DeviceJobsHost.WaitFor(() => host.Shown(dongle, toBootloader) != null);
            }
        }

        [Fact]
        public void FinishedReportsTheFirmwareVersion()
        {
            using (TaskHost host = new TaskHost())
            using (StringWriter console = new StringWriter())
            {
                // Console.Out is kept and restored in the finally block, so later code does not
                // write into the StringWriter disposed at the end of this test.
                TextWriter output = Console.Out;
                host.Connect(Dongle());
                Console.SetOut(console);
                try
                {
                    Assert.Equal(TaskStatus.Completed, TaskHost.Run(new Finished(host.Headless)));
                }
                finally
                {
                    Console.SetOut(output);
                }

                // Firmware 2.1.0 is expected to print as "v2.1.000", with the last part padded to
                // three digits.
                Assert.Contains("firmware version: v2.1.000", console.ToString());
            }
        }

        /// <summary>
        /// The harmless mistakes: no device, or a device that is not of the kind the task works on.
        /// </summary>
        [Theory]
        [InlineData("UpdateFirmware", true)]
        [InlineData("UpdateBluetoothFirmware", true)]
        [InlineData("ReadErrorLog", true)]
        [InlineData("EraseMemoryArea", true)]
        [InlineData("SetBasicMode", true)]
        [InlineData("RestoreSerialNumber", false)]
        [InlineData("SetChannels", false)]
        [InlineData("RebootDevice", false)]
        public void TasksEndInErrorWithoutADeviceOfTheirKind(string taskName, bool withDongle)
        {
            using (TaskHost host = new TaskHost())
            {
                Arm9Accessory dongle = Dongle();
                // The rows with a dongle run Link-only tasks against a device of the wrong kind;
                // the other rows run with no device at all.
                if (withDongle)
                {
                    host.Connect(dongle);
                }
                // A valid serial, a firmware ini and embedded firmwares are set, so the missing
                // device or wrong kind of device is what leads to Error.
                host.SerialNumber = "DL5678";
                host.FirmwareImage = host.Text("app.ini", "[task01]\ntype=flashWrite\nfile=app.ini\noffset=65536\n");
                host.UseEmbeddedFirmwares = true;
                PlatformTask task = taskName == "UpdateFirmware" ? new UpdateFirmware(host.Headless)
                    : taskName == "UpdateBluetoothFirmware" ? new UpdateBluetoothFirmware(host.Headless)
                    : taskName == "ReadErrorLog" ? new ReadErrorLog(host.Headless)
                    : taskName == "EraseMemoryArea" ? new EraseMemoryArea(host.Headless, "firmware", MemoryAreaType.Firmware)
                    : taskName == "SetBasicMode" ? new SetBasicMode(host.Headless)
                    : taskName == "RestoreSerialNumber" ? new RestoreSerialNumber(host.Headless)
                    : taskName == "SetChannels" ? new SetChannels(host.Headless)
                    : (PlatformTask)new RebootDevice(host.Headless, RebootType.Bootloader);

                Assert.Equal(TaskStatus.Error, TaskHost.Run(task));
                // The dongle's firmware must still be 2.1.0, whether or not it was connected.
                Assert.Equal(new Version(2, 1, 0), dongle.FirmwareVersion);
            }
        }
    }
}
