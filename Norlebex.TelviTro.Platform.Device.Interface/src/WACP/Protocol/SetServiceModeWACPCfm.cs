/*
 * Processing-status confirmation for the set-service-mode command; it adds no fields of its own.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    public class SetServiceModeWACPCfm : ProcessingStatusCfm
    {
        public SetServiceModeWACPCfm() : base(WACPCommand.E_WACP_SETSERVICEMODE_CFM)
        {
        }
    }
}
