
/*
 * Reboot request that carries only its command code, with no payload.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    public class RebootWACPReq : WACPMessage
    {
        public RebootWACPReq() : base(WACPCommand.E_WACP_REBOOT_REQ)
        { }
    }
}
