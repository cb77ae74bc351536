/*
 * Builds the monitoring request payload from four writers, appended in the order they are added.
 * The payload is one category byte, two category arrays written in reverse, and a monitoring type
 * byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    public class MonitoringWACPReq : WACPMessage
    {
        public byte CreatorTxCategory { get; set; }
        public byte[] AllowedTxCategory { get; set; }
        public byte[] AllowedRxCategory { get; set; }
        public byte MonitoringType { get; set; }

        public MonitoringWACPReq() : base(WACPCommand.E_WACP_MONITORING_REQ)
        {
            Writers.Add(buffer =>
            {
                buffer.Add(CreatorTxCategory);
                return buffer;
            });

            Writers.Add(buffer =>
            {
                // Take(6) caps the array at six bytes but does not pad it: a four-byte array
                // writes four bytes, reversed, and a null array throws ArgumentNullException.
                buffer.AddRange(AllowedTxCategory.Take(6).Reverse());
                return buffer;
            });

            Writers.Add(buffer =>
            {
                buffer.AddRange(AllowedRxCategory.Take(6).Reverse());
                return buffer;
            });

            Writers.Add(buffer =>
            {
                buffer.Add(MonitoringType);
                return buffer;
            });
        }
    }

}
