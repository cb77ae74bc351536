/*
 * Builds a set-config request whose payload is three single bytes, and parses the matching
 * confirmation from three single bytes. The request's writers each append one byte to the outgoing
 * buffer. The confirmation's readers each take one byte from the front of the incoming buffer and
 * pass the rest on. ToString prints the parsed fields as hex.
 */
using System;
using System.Globalization;
using System.Linq;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types;


namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    /// <summary>
    /// The WACP DrxSetConfig request to a hearing instrument
    /// </summary>
    public class DrxSetConfigWACPReq : WACPMessage
    {
        /// <summary>
        /// The payload is three bytes in this order: identifier, bit position, bit value.
        /// </summary>
        public DrxSetConfigWACPReq()
            : base(WACPCommand.E_WACP_DRXSETCONFIG_REQ)
        {
            // Each writer appends one byte and returns the same buffer, so the order they are
            // added is the byte order on the wire. Reordering these three changes the layout.
            Writers.Add((buffer) =>
            {
                buffer.Add(this.ConfigurationIdentifier);
                return buffer;
            });

            Writers.Add((buffer) =>
            {
                buffer.Add(this.BitPosition);
                return buffer;
            });

            Writers.Add((buffer) =>
            {
                buffer.Add(this.BitValue);
                return buffer;
            });
        }

        /// <summary>
        /// None of the three values is range-checked; any byte value is written as is, including a
        /// BitValue other than 0 or 1.
        /// </summary>
        public Byte ConfigurationIdentifier { get; set; }

        public Byte BitPosition { get; set; }

        public Byte BitValue { get; set; }
    }

    /// <summary>
    /// The WACP DrxSetConfig confirmation from a hearing instrument
    /// </summary>
    public class DrxSetConfigWACPCfm : WACPMessage
    {
        /// <summary>
        /// Unlike ProcessingStatusCfm, the identifier comes before the processing status here.
        /// </summary>
        public DrxSetConfigWACPCfm() : base(WACPCommand.E_WACP_DRXSETCONFIG_CFM)
        {
            // Each reader takes the first byte and returns the remaining bytes as a new list for
            // the next reader. First() throws on an empty buffer, so a confirmation shorter than
            // three bytes fails here instead of leaving default values.
            Readers.Add((buffer) =>
            {
                this.ConfigurationIdentifier = buffer.First();
                return buffer.Skip(1).ToList();
            });

            Readers.Add((buffer) =>
            {
                this.ProcessingStatus = buffer.First();
                return buffer.Skip(1).ToList();
            });

            // This reads the third byte; any bytes after it stay in the returned list.
            Readers.Add((buffer) =>
            {

                this.ExtraProcessingStatus = buffer.First();
                return buffer.Skip(1).ToList();
            });
        }

        public byte ConfigurationIdentifier { get; private set; }
        public byte ProcessingStatus { get; private set; }

        public byte ExtraProcessingStatus { get; private set; }

        public override string ToString()
        {
            // X2 pads each byte to two hex digits, so 5 prints as 05. The invariant culture keeps
            // the text the same on every host.
            return base.ToString() + string.Format(CultureInfo.InvariantCulture, ": ConfigurationIdentifier {0:X2}, ProcessingStatus {1:X2}, ExtraProcessingStatus {2:X2}"
                , ConfigurationIdentifier, this.ProcessingStatus, this.ExtraProcessingStatus);
        }
    }
}
