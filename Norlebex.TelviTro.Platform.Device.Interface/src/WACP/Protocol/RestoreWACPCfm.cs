
/*
 * Restore confirmation that adds only its command code to ProcessingStatusCfm.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    public class RestoreWACPCfm : ProcessingStatusCfm
    {
        public RestoreWACPCfm() : base(WACPCommand.E_WACP_RESTORE_CFM)
        { }
    }
}
