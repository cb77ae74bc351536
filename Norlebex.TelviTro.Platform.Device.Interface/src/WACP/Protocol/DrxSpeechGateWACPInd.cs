/*
 * Defines the speech-gate indication, whose payload is one byte: the SpeechGateStatus value,
 * appended by the single writer that the constructor registers.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types;


namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    /// <summary>
    /// The WACP DrxSpeechGateWACP indication
    /// </summary>
    public class DrxSpeechGateWACPInd : WACPMessage
    {
        public DrxSpeechGateWACPInd()
            : base(WACPCommand.E_WACP_DRXSPEECHGATE_IND)
        {
            Writers.Add((buffer) =>
            {
                buffer.Add(this.SpeechGateStatus);
                return buffer;
            });
        }

        public byte SpeechGateStatus { get; set; }
    }
}
