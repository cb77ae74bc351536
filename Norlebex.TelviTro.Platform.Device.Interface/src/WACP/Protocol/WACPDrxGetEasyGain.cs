using System;
using System.Linq;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types;


namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    /// <summary>
    /// The WACP DrxGetEasyGain request to a hearing instrument
    /// </summary>
    public class DrxGetEasyGainWACPReq : WACPMessage
    {
        public DrxGetEasyGainWACPReq()
            : base(WACPCommand.E_WACP_DRXGETEASYGAIN_REQ)
        {
        }
    }

    /// <summary>
    /// The WACP DrxGetEasyGain conformation from a hearing instrument
    /// </summary>
    public class DrxGetEasyGainWACPCfm : ProcessingStatusCfm
    {
        /// <summary>
        /// The base class reads its own fields first; this gain byte follows them.
        /// </summary>
        public DrxGetEasyGainWACPCfm()
            : base(WACPCommand.E_WACP_DRXGETEASYGAIN_CFM)
        {
            Readers.Add((buffer) =>
            {
                this.EasyGainValue = buffer.First();
                return buffer.Skip(1).ToList();
            });
        }

        public Byte EasyGainValue { get; private set; }

    }
}
