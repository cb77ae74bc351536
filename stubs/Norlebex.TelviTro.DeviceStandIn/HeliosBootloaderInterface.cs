// Stand-in for the Helios bootloader of an accessory (report id 1): it tells its version, device type and
// unique id, and reboots; the firmware itself comes through the Helios helper (HeliosHelperLink).
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol.Helios;

namespace Norlebex.TelviTro.DeviceStandIn
{
    public class HeliosBootloaderInterface : SimulatedHidDevice
    {
        private const byte ReportId = 1;

        private readonly HeliosAccessory accessory;

        public HeliosBootloaderInterface(HeliosAccessory accessory, ushort productId)
            : base(productId, accessory.Product + " Bootloader", string.Empty)
        {
            this.accessory = accessory;
        }

        protected internal override void Receive(byte[] report)
        {
            switch (Decode(new GetVersionReq(Codec), report, p => p.GetReportData()).Command)
            {
                case BootloaderCommand.GetVersionReq:
                    {
                        byte[] data = new byte[ReportLength];
                        data[0] = ReportId;
                        GetVersionCfm cfm = new GetVersionCfm(data);
                        cfm.Command = BootloaderCommand.GetVersionCfm;
                        cfm.Status = 0;
                        cfm.Version = 1;
                        cfm.DeviceType = accessory.AccessoryType;
                        // the unique id is the internal id the application reports
                        cfm.DeviceUID = accessory.InternalId;
                        Answer(cfm.GetReportData());
                    }
                    break;
                case BootloaderCommand.RebootPrmReq:
                    // every mode starts the application
                    accessory.Reboot(false);
                    break;
            }
        }
    }
}
