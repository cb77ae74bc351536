/*
 * Payload-free message created with the error-confirmation command; reading overwrites that
 * command.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    public class UnknownWACPMessage : WACPMessage
    {
        public UnknownWACPMessage() : base(WACPCommand.E_WACP_ERROR_CFM)
        {
        }
    }
}
