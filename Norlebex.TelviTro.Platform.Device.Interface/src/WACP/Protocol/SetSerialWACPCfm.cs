/*
 * Processing-status confirmation for the set-serial command, with no fields of its own.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    public class SetSerialWACPCfm : ProcessingStatusCfm
    {
        public SetSerialWACPCfm() : base(WACPCommand.E_WACP_SETSERIAL_CFM)
        {
        }
    }
}
