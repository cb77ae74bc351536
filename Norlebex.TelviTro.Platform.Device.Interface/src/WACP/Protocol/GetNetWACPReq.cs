
/*
 * Network settings request that carries only its command code; no writers add payload bytes.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    using System.Net.NetworkInformation;

    public class GetNetWACPReq : WACPMessage
    {
        public GetNetWACPReq() : base(WACPCommand.E_WACP_GETNET_REQ)
        {

        }
    }
}
