
/*
 * Ping confirmation that adds only its command code to ProcessingStatusCfm.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    public class PingWACPCfm : ProcessingStatusCfm
    {
        public PingWACPCfm() : base(WACPCommand.E_WACP_PING_CFM)
        { }
    }
}
