
/*
 * Factory reset request that carries only its command code and no payload writers.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    public class FactoryResetWACPReq : WACPMessage
    {
        public FactoryResetWACPReq() : base(WACPCommand.E_WACP_FACTORYRESET_REQ)
        { }
    }
}
