
/*
 * Reboot confirmation that adds only its command code to ProcessingStatusCfm.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    public class RebootWACPCfm : ProcessingStatusCfm
    {
        public RebootWACPCfm() : base(WACPCommand.E_WACP_REBOOT_CFM)
        { }
    }
}
