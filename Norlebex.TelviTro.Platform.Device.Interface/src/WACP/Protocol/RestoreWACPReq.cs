/*
 * Builds the restore request payload: the page identifier byte, the page length byte, then the
 * page data in reverse byte order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    public class RestoreWACPReq : WACPMessage
    {
        public byte PageIdentifier { get; set; }
        public byte PageLen { get; set; }
        public byte[] PageData { get; set; }

        public RestoreWACPReq() : base(WACPCommand.E_WACP_RESTORE_REQ)
        {
            Writers.Add(
                buffer =>
                {
                    buffer.Add(PageIdentifier);
                    return buffer;
                });

            Writers.Add(
                buffer =>
                {
                    // PageLen is written as set and is not derived from PageData; the two are
                    // written independently.
                    buffer.Add(PageLen);
                    return buffer;
                });

            Writers.Add(
                buffer =>
                {
                    // The whole of PageData is reversed, so 01 02 03 goes out as 03 02 01. A null
                    // array throws.
                    buffer.AddRange(PageData.Reverse());
                    return buffer;
                });
        }
    }
}
