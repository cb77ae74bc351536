/*
 * Defines the resistor-load query. The request carries no payload. After whatever its
 * ProcessingStatusCfm base reads, the confirmation takes two single bytes in order: the resistor
 * load value, then the easy gain offset.
 */
using System;
using System.Linq;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types;


namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    /// <summary>
    /// The WACP DrxGetRLoad request to a hearing instrument
    /// </summary>
    public class DrxGetRLoadWACPReq : WACPMessage
    {
        public DrxGetRLoadWACPReq()
            : base(WACPCommand.E_WACP_DRXGETRLOAD_REQ)
        {
        }
    }

    /// <summary>
    /// The WACP DrxGetRLoad conformation from a hearing instrument
    /// </summary>
    public class DrxGetRLoadWACPCfm : ProcessingStatusCfm
    {
        public DrxGetRLoadWACPCfm()
            : base(WACPCommand.E_WACP_DRXGETRLOAD_CFM)
        {
            Readers.Add((buffer) =>
            {
                this.ResistorLoadValue = buffer.First();
                return buffer.Skip(1).ToList();
            });


            // Runs after the resistor load reader, so the offset is the first byte of the
            // remainder that reader returns.
            Readers.Add((buffer) =>
            {
                this.EasyGainOffset = buffer.First();
                return buffer.Skip(1).ToList();
            });
        }


        public Byte ResistorLoadValue { get; private set; }

        public Byte EasyGainOffset { get; private set; }

    }
}
