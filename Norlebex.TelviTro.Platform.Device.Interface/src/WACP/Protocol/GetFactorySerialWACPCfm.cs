/*
 * Extends ProcessingStatusCfm with one reader that decodes the factory serial number.
 */
using System.Linq;
using System.Text;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    using System.Globalization;

    public class GetFactorySerialWACPCfm : ProcessingStatusCfm
    {
        public string FactorySerialNumber { get; private set; }

        public GetFactorySerialWACPCfm() : base(WACPCommand.E_WACP_GETFACTORYSERIAL_CFM)
        {
            Readers.Add(
                buffer =>
                {
                    var enc = new ASCIIEncoding();
                    // Reads a fixed 10-byte field in wire order, not reversed, and cuts it at the
                    // first zero, so 41 42 00 gives a two-character serial. All 10 bytes are
                    // consumed either way.
                    FactorySerialNumber = enc.GetString(buffer.Take(10).TakeWhile(b => b != 0).ToArray());
                    return buffer.Skip(10).ToList();
                });
        }

        public override string ToString()
        {
            // Prints <null> when no serial has been parsed.
            return base.ToString() +
                string.Format(CultureInfo.InvariantCulture, " FactorySerialNumber {0}",
                (FactorySerialNumber != null) ? FactorySerialNumber : "<null>");
        }
    }
}
