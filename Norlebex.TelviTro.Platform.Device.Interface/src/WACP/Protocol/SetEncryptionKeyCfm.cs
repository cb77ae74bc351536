/*
 * Processing-status confirmation bound to the set-encryption confirmation command; it adds no
 * fields.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    public class SetEncryptionKeyCfm : ProcessingStatusCfm
    {
        public SetEncryptionKeyCfm() : base(WACPCommand.E_WACP_SET_ENCRYPTION_CFM)
        {
        }
    }
}
