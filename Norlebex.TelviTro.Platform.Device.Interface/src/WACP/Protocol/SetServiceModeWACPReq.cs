/*
 * Writes the command byte followed by one ServiceModeState byte. It registers no reader of its
 * own, so reading decodes only the command byte.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    public class SetServiceModeWACPReq : WACPMessage
    {
        public SetServiceModeWACPReq() : base(WACPCommand.E_WACP_SETSERVICEMODE_REQ)
        {
            Writers.Add(
                (buffer) =>
                {
                    buffer.Add(ServiceModeState);
                    return buffer;
                });
        }

        public byte ServiceModeState { get; set; }

    }
}
