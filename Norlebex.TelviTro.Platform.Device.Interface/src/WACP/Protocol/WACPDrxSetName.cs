using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types;


namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    /// <summary>
    /// The WACP DrxSetName request to a hearing instrument
    /// </summary>
    public class DrxSetNameWACPReq : WACPMessage
    {
        public DrxSetNameWACPReq()
            : base(WACPCommand.E_WACP_DRXSETNAME_REQ)
        {
            Writers.Add((buffer) =>
            {
                UTF8Encoding enc = new UTF8Encoding();

                // The length is measured in encoded bytes, not characters, so multi-byte
                // characters count more than once, and a null name throws.
                if (enc.GetBytes(this.CustomerName).Length >= 16)
                {
                    // in case the customer name is exactly 16 bytes long or longer, cut the name down to 16 bytes and copy it reverse without a null terminator
                    buffer.AddRange(enc.GetBytes(this.CustomerName).ToList().Take(16).Reverse());
                }
                else
                {
                    // Shorter names are padded with zeros to 16 bytes. The zeros come first, so
                    // after the reversal they end the name; "Bob" becomes 13 zeros then
                    // 'b','o','B'.
                    for (int i = enc.GetBytes(this.CustomerName).Length; i < 16; i++)
                    {
                        buffer.Add(0);
                    }

                    buffer.AddRange(enc.GetBytes(this.CustomerName).Reverse());
                }

                return buffer;
            });
        }

        public string CustomerName { get; set; }
    }

    /// <summary>
    /// The WACP DrxSetName conformation from a hearing instrument
    /// </summary>
    public class DrxSetNameWACPCfm : ProcessingStatusCfm
    {
        public DrxSetNameWACPCfm()
            : base(WACPCommand.E_WACP_DRXSETNAME_CFM)
        {
        }
    }
}
