/*
 * Builds the request that sets an encryption key: a flags byte followed by the key bytes in
 * reverse order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    public class SetEncryptionKeyReq : WACPMessage
    {
        /// <summary>
        /// Write-only from outside the class; only the writers below read the getter.
        /// </summary>
        public byte[] EncryptionKey { private get; set; }
        public byte Flags { private get; set; }

        public SetEncryptionKeyReq() : base(WACPCommand.E_WACP_SET_ENCRYPTION_REQ)
        {
            Writers.Add(
                buffer =>
                {
                    buffer.Add(Flags);
                    return buffer;
                });

            Writers.Add(
                buffer =>
                {
                    // The whole key is reversed with no length check, so the key's length sets the
                    // payload size.
                    buffer.AddRange(EncryptionKey.Reverse());
                    return buffer;
                });
        }
    }
}
