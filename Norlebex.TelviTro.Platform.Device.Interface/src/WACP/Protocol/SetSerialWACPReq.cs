/*
 * WACP request that writes the displayed serial number as a fixed 10-byte ASCII field after the
 * command byte, with the character order reversed on the wire.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    public class SetSerialWACPReq : WACPMessage
    {
        private const int SERIAL_NR_MAX_LENGTH = 10;

        public SetSerialWACPReq() : base(WACPCommand.E_WACP_SETSERIAL_REQ)
        {
            Writers.Add(
                (buffer) =>
                {
                    var enc = new System.Text.ASCIIEncoding();
                    
                    // DisplayedSerialNumber must be set first. A serial of ten or more characters
                    // keeps the first ten, reversed. Shorter ones are zero-padded in front: 'AB12'
                    // gives six zeros, then '2', '1', 'B', 'A'. Characters outside ASCII encode as
                    // '?'.
                    if (DisplayedSerialNumber.Length >= SERIAL_NR_MAX_LENGTH)
                    {
                        buffer.AddRange(enc.GetBytes(DisplayedSerialNumber)     // String Object as a Byte Array
                                              .ToList()                         // Convert to a list
                                              .Take(SERIAL_NR_MAX_LENGTH)       // Take only the needed Bytes
                                              .Reverse());                      // Reverse
                    }
                    else
                    {
                        for (int i = DisplayedSerialNumber.Length; i < SERIAL_NR_MAX_LENGTH; i++)
                        {
                            buffer.Add(0);
                        }
                        buffer.AddRange(enc.GetBytes(DisplayedSerialNumber).Reverse());
                        
                    }

                    return buffer;
                });
        }

        public string DisplayedSerialNumber { get; set; }

    }
}
