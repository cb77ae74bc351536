
/*
 * Factory reset confirmation; it adds only its command code to ProcessingStatusCfm.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    public class FactoryResetWACPCfm : ProcessingStatusCfm
    {
        public FactoryResetWACPCfm() : base(WACPCommand.E_WACP_FACTORYRESET_CFM)
        { }
    }
}
