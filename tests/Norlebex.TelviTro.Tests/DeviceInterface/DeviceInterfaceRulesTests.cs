/*
 * Pins wire-level rules of the device protocol classes that the device jobs depend on: the WFU
 * frame layout, which confirmation accepts which command byte, WACP byte order, reading a release
 * ini's task list, and matching a HID device identifier. Each test builds its packet, bytes or
 * file by hand and checks the raw bytes or parsed fields directly, with no simulated device or bus
 * involved. RelayReport builds the received relay reports that the confirmation checks read.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol;
using ControlCommand = Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol.ControlCommand;
using Xunit;

namespace Norlebex.TelviTro.Tests.DeviceInterface
{
    /// <summary>
    /// Rules of the device interface that the device jobs rest on.
    /// </summary>
    public class DeviceInterfaceRulesTests
    {
        /// <summary>
        /// Length keeps only its low five bits: 31 passes unchanged, while 33 (binary 100001) keeps
        /// 00001, so frame[1] reads 1.
        /// </summary>
        [Theory]
        [InlineData(31, 31)]
        [InlineData(33, 1)]
        public void WfuFrame_HasTypeCommandAndFiveBitLength(byte length, byte expected)
        {
            var request = new ConnectReq { Length = length };

            byte[] frame = request.GetReportData();

            // A WFU frame is 32 bytes, with 0xF1 first, the length second and the command third.
            Assert.Equal(32, frame.Length);
            Assert.Equal(0xF1, frame[0]);
            Assert.Equal(expected, frame[1]);
            Assert.Equal((byte)ControlCommand.ConnectReq, frame[2]);
        }

        [Theory]
        [InlineData(0x11, true)]
        [InlineData(0x13, false)]
        public void WfuStatusInfoCfm_IsValidOnlyForItsCommand(byte command, bool expected)
        {
            var frame = new byte[32];
            frame[0] = 0xF1;
            // Only the marker and the command byte are set, so the command alone decides IsValid:
            // 0x11 is accepted and 0x13 is not.
            frame[2] = command;

            Assert.Equal(expected, new StatusInfoCfm(frame).IsValid);
        }

        [Fact]
        public void RelayConfirmations_AreValidOnlyForTheirCommand()
        {
            // Only the first report carries its confirmation's own command; a stop command makes
            // each of the other three confirmations invalid.
            Assert.True(new StartRemoteWFUCfm(RelayReport(ProtocolType.WFURelay, (byte)WfuRelayCommand.StartRemoteWfuCfm), false).IsValid);
            Assert.False(new StartRemoteWFUCfm(RelayReport(ProtocolType.WFURelay, (byte)WfuRelayCommand.StopWfuCfm), false).IsValid);
            Assert.False(new RelayWFUCfm(RelayReport(ProtocolType.WFURelay, (byte)WfuRelayCommand.StopWfuCfm), false).IsValid);
            Assert.False(new StartWACPCfm(RelayReport(ProtocolType.WACPRelay, (byte)WacpRelayCommand.StopWacpCfm), false).IsValid);
        }

        [Fact]
        public void WacpRestoreReq_WritesCommandIdLengthAndReversedPage()
        {
            var request = new RestoreWACPReq { PageIdentifier = 7, PageLen = 3, PageData = new byte[] { 1, 2, 3 } };

            List<byte> wire = request.WriteToBuffer(new List<byte>());

            // The command byte 0x25 comes first, then the page id and the length, then the page
            // bytes 1, 2, 3 written in reverse order.
            Assert.Equal(new byte[] { 0x25, 7, 3, 3, 2, 1 }, wire.ToArray());
        }

        [Fact]
        public void WacpMonitoringCfm_ReadsReversedSerialAndBigEndianNumbers()
        {
            var wire = new List<byte> { 0x2A, 0x01 };
            // The serial is stored reversed, so the six zero pad bytes come first and "321A"
            // follows; reading reverses it back, and the trailing zeros are not part of the
            // result.
            wire.AddRange(new byte[] { (byte)'A', (byte)'1', (byte)'2', (byte)'3', 0, 0, 0, 0, 0, 0 }.Reverse());
            // The numbers are big-endian: 00 01 00 02 gives 0x00010002, 00 12 03 05 gives
            // 0x00120305, and the last byte, 0x64, is the link quality.
            wire.AddRange(new byte[] { 0x00, 0x01, 0x00, 0x02, 0x00, 0x12, 0x03, 0x05, 0x64 });
            var cfm = new MonitoringWACPCfm();

            cfm.ReadFromBuffer(wire);

            Assert.Equal("A123", cfm.DisplaySerialNumber);
            Assert.Equal(0x00010002u, cfm.NetworkId);
            Assert.Equal(0x00120305u, cfm.FirmwareVersion);
            Assert.Equal(0x64, cfm.AverageLinkQuality);
        }

        [Fact]
        public void IniFileTaskCollection_ReadsTasksAndSkipsUnparsableOffsets()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string ini = Path.Combine(dir, "Device_release.ini");
            // Task02's offset 99999999999 is above the uint maximum of 4294967295, so that task is
            // skipped. Task03 has no offset line and reads 0.
            File.WriteAllText(ini,
                "[task01]\r\ntype=flashWrite\r\nfile=firmware.bin\r\noffset=49152\r\nsymbol=app\r\nversion=4.1.2\r\n" +
                "[task02]\r\ntype=flashWrite\r\nfile=big.bin\r\noffset=99999999999\r\n" +
                "[task03]\r\ntype=dfuWrite\r\nfile=bt.dfu\r\n");
            try
            {
                List<IniFileTask> tasks = new IniFileTaskCollection(new FileInfo(ini)).ToList();

                Assert.Equal(2, tasks.Count);
                Assert.Equal(new[] { "flashWrite", "firmware.bin", "app", "4.1.2" },
                    new[] { tasks[0].TypeName, tasks[0].FileName, tasks[0].TaskName, tasks[0].VersionName });
                Assert.Equal(49152u, tasks[0].Offset);
                Assert.Equal(new DirectoryInfo(dir).FullName, tasks[0].DirName);
                Assert.Equal("dfuWrite", tasks[1].TypeName);
                Assert.Equal(0u, tasks[1].Offset);
            }
            finally
            {
                // Because this runs in finally, the temporary directory is removed even when an
                // assertion fails.
                Directory.Delete(dir, true);
            }
        }

        [Theory]
        [InlineData("", null, null, true)]
        [InlineData("", "no device", 0, true)]
        [InlineData("", "other", null, false)]
        [InlineData("", null, 0x1234, false)]
        [InlineData(@"\\?\usb#vid_1234", null, null, false)]
        public void HidDeviceIdentifier_MatchesOnlyTheCriteriaSet(string path, string product, int? vendorId, bool expected)
        {
            // A device with an empty path gets an empty product, and any other gets "device"; each
            // row sets only the criteria it names on the identifier.
            var device = new HidDevice(path, path.Length == 0 ? string.Empty : "device");
            var identifier = new HidDeviceIdentifier();
            if (product != null) identifier.Product = product;
            if (vendorId.HasValue) identifier.VendorId = vendorId.Value;

            Assert.Equal(expected, identifier.Match(device));
        }

        /// <summary>
        /// A received relay report: the header's protocol type, then the command byte.
        /// </summary>
        private static byte[] RelayReport(ProtocolType type, byte command)
        {
            // Index 0 is the report id, followed by the header, whose first byte is the protocol
            // type, and then the command byte and one spare byte.
            var report = new byte[1 + Packet.PACKET_HEADER_SIZE + 2];
            report[1] = (byte)type;
            report[1 + Packet.PACKET_HEADER_SIZE] = command;
            return report;
        }
    }
}
