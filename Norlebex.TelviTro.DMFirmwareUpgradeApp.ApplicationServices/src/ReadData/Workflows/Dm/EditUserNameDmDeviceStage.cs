/*
 * DM variant of the user-name editing stage; it allows continuing only while DmClientNameValidator
 * accepts the context's client name.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Usb;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Dm
{
    public class EditUserNameDmDeviceStage : EditUserNameStage
    {
        public override bool CanContinue(IEngineContext context) => DmClientNameValidator.IsValid(context.ClientName);
    }
}
