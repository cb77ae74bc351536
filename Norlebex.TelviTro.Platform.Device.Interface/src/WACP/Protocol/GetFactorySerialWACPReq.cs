
/*
 * Factory serial request that carries only its command code and adds no payload writers.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    public class GetFactorySerialWACPReq : WACPMessage
    {
        public GetFactorySerialWACPReq() : base(WACPCommand.E_WACP_GETFACTORYSERIAL_REQ)
        {

        }
    }
}
