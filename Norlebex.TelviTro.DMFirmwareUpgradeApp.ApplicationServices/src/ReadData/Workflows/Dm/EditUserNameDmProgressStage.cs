/*
 * DM variant of the user-name progress stage. It writes names through the device accessor's
 * DM-specific call and passes only the client name, so the first name it receives is not sent.
 */
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.General.Core.Logging;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Dm
{
    public class EditUserNameDmProgressStage : EditUserNameProgressStage
    {
        private readonly IDeviceAccessorService _deviceAccessorService;

        public EditUserNameDmProgressStage(IDeviceAccessorService deviceAccessorService)
        {
            _deviceAccessorService = deviceAccessorService;
        }

        protected override bool WriteNamesToDevice(IDevice device, string clientName, string clientFirstname) =>
            _deviceAccessorService.WriteNamesToDMDevice(device, clientName);
    }

}
