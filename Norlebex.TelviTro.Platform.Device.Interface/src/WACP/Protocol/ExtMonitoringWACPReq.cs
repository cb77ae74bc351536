using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types;


namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    /// <summary>
    /// The WACP Extended Monitoring request to a hearing instrument
    /// </summary>
    public class ExtMonitoringWACPReq : WACPMessage
    {
        /// <summary>
        /// The request carries no payload; only the command identifies it.
        /// </summary>
        public ExtMonitoringWACPReq()
            : base(WACPCommand.E_WACP_EXTMONITORING_REQ)
        {
        }
    }
}
