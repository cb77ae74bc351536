using System.Linq;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types;


namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    /// <summary>
    /// The WACP DrxSetEasyGain request to a hearing instrument
    /// </summary>
    public class DrxSetEasyGainWACPReq : WACPMessage
    {
        public DrxSetEasyGainWACPReq()
            : base(WACPCommand.E_WACP_DRXSETEASYGAIN_REQ)
        {
            Writers.Add((buffer) =>
            {
                buffer.Add(this.EasyGainValue);
                return buffer;
            });
        }

        public byte EasyGainValue { get; set; }
    }

    /// <summary>
    /// The WACP DrxSetEasyGain conformation from a hearing instrument
    /// </summary>
    public class DrxSetEasyGainWACPCfm : ProcessingStatusCfm
    {
        public DrxSetEasyGainWACPCfm()
            : base(WACPCommand.E_WACP_DRXSETEASYGAIN_CFM)
        {
        }
    }
}
