using System.Linq;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types;


namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    /// <summary>
    /// The WACP Error conformation from a hearing instrument
    /// </summary>
    public class ErrorWACPCfm : ProcessingStatusCfm
    {
        /// <summary>
        /// Adds no fields; all parsing comes from ProcessingStatusCfm.
        /// </summary>
        public ErrorWACPCfm()
            : base(WACPCommand.E_WACP_ERROR_CFM)
        { }
    }
}
