/*
 * Defines the resistor-load setting. The request payload is two bytes, the resistor load value
 * followed by the easy gain offset. The confirmation adds nothing beyond its ProcessingStatusCfm
 * base.
 */
using System;
using System.Linq;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types;


namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    /// <summary>
    /// The WACP DrxSetRLoad request to a hearing instrument
    /// </summary>
    public class DrxSetRLoadWACPReq : WACPMessage
    {
        public DrxSetRLoadWACPReq()
            : base(WACPCommand.E_WACP_DRXSETRLOAD_REQ)
        {
            Writers.Add((buffer) =>
            {
                buffer.Add(this.ResistorLoadValue);
                return buffer;
            });

            // Registered second, so the offset is written after the load byte; swapping the two
            // writers swaps the bytes on the wire.
            Writers.Add((buffer) =>
            {
                buffer.Add(this.EasyGainOffset);
                return buffer;
            });
        }

        public Byte ResistorLoadValue { get; set; }

        public Byte EasyGainOffset { get; set; }
    }

    /// <summary>
    /// The WACP DrxSetRLoad confirmation from a hearing instrument
    /// </summary>
    public class DrxSetRLoadWACPCfm : ProcessingStatusCfm
    {
        public  DrxSetRLoadWACPCfm()
            : base(WACPCommand.E_WACP_DRXSETRLOAD_CFM)
        {
        }
    }
}
