
/*
 * Ping request that carries only its command code, with no payload.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    public class PingWACPReq : WACPMessage
    {
        public PingWACPReq() : base(WACPCommand.E_WACP_PING_REQ)
        { }
    }
}
