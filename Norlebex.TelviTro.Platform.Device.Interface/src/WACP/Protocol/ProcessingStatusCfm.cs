/*
 * WACP confirmation carrying one processing status byte right after the command byte, which the
 * base reader consumes first. The status reader needs at least one byte left and passes on the
 * rest.
 */
using System.Linq;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    public class ProcessingStatusCfm : WACPMessage
    {
        public ProcessingStatusCfm(WACPCommand command) : base(command)
        {
            Readers.Add((buffer) =>
            {
                ProcessingStatus = buffer.First();
                return buffer.Skip(1).ToList();
            });
        }

        public byte ProcessingStatus { get; private set; }

        public override string ToString()
        {
            return base.ToString()
                   + string.Format(System.Globalization.CultureInfo.InvariantCulture, ": ProcessingStatus {0:X2}", ProcessingStatus);
        }
    }
}
