/*
 * Defines the capture exchange. The request writes one byte, the page identifier. The confirmation
 * parses a status byte and then, only when that status is zero, the page length, page identifier,
 * page count and page data. Its readers form a chain: each takes bytes from the front of the list
 * it receives and returns the rest for the next. Their order therefore fixes the byte layout.
 */
using System;
using System.Globalization;
using System.Linq;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types;


namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    /// <summary>
    /// The WACP Capture request to a hearing instrument
    /// </summary>
    public class CaptureWACPReq : WACPMessage
    {
        public CaptureWACPReq()
            : base(WACPCommand.E_WACP_CAPTURE_REQ)
        {
            Writers.Add((buffer) =>
            {
                buffer.Add(this.PageIdentifier);
                return buffer;
            });
        }

        public byte PageIdentifier { get; set; }

    }

    /// <summary>
    /// The WACP Capture conformation from a hearing instrument
    /// </summary>
    public class CaptureWACPCfm : WACPMessage
    {
        public CaptureWACPCfm()
            : base(WACPCommand.E_WACP_CAPTURE_CFM)
        {
            Readers.Add((buffer) =>
            {
                // An empty buffer makes First throw, so a confirmation must hold at least the
                // status byte.
                this.ProcessingStatus = buffer.First();
                return buffer.Skip(1).ToList();
            });

            Readers.Add((buffer) =>
            {
                // A nonzero status makes this reader and every later one pass the buffer on
                // untouched. PageLen, PageIdentifier and MaxPages then stay zero and PageData
                // stays null.
                if (this.ProcessingStatus == 0)
                {
                    this.PageLen = buffer.First();
                    return buffer.Skip(1).ToList();
                }
                return buffer;
            });

            Readers.Add((buffer) =>
            {
                if (this.ProcessingStatus == 0)
                {
                    this.PageIdentifier = buffer.First();
                    return buffer.Skip(1).ToList();
                }
                return buffer;
            });

            Readers.Add((buffer) =>
            {
                if (this.ProcessingStatus == 0)
                {
                    this.MaxPages = buffer.First();
                    return buffer.Skip(1).ToList();
                }
                return buffer;
            });

            Readers.Add((buffer) =>
            {
                if (this.ProcessingStatus == 0)
                {
                    // PageLen, read earlier in the chain, sets how many bytes form the page, and
                    // they are stored reversed. With PageLen 3 and remaining bytes 0A 0B 0C 0D,
                    // PageData becomes 0C 0B 0A and 0D is returned. If fewer bytes remain, Take
                    // yields only those.
                    this.PageData = buffer.Take(this.PageLen).Reverse().ToArray();
                    return buffer.Skip(this.PageLen).ToList();
                }
                return buffer;});
        }

        public byte ProcessingStatus { get; private set; }

        public byte PageLen { get; private set; }

        public byte PageIdentifier { get; private set; }

        public byte MaxPages { get; private set; }

        public Byte[] PageData { get; private set; }

        public override string ToString()
        {
            // PageData is shown as comma-separated two-digit hex values, or as the word null when
            // a nonzero status skipped the page reads.
            return base.ToString() + string.Format(CultureInfo.InvariantCulture, ": ProcessingStatus {0:X2}, PageLen {1:X2}, PageIdentifier {2:X2}, MaxPages {3:X2}, PageData {4}"
                , this.ProcessingStatus, this.PageLen, this.PageIdentifier, this.MaxPages, (PageData != null)?string.Join(",", PageData.Select(b => string.Format(CultureInfo.InvariantCulture, "{0:X2}", b)).ToArray()):"null");
        }
    }
}
