/*
 * Loads a text overlay description, checks it against the device, and uploads overlay code on
 * demand. The constructor parses the file at once: first a CRC line that must match the checksum
 * the device reports, then function symbol lines that become test, manufacturing or debug function
 * objects, then per-overlay hex dumps that become byte arrays with a load address. Functions call
 * UploadOverlay before executing. It writes the overlay's bytes in report-sized chunks, flushes
 * caches and remembers the overlay number, so a repeat call with the same number sends nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Protocol;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Types
{
    public class Overlay
    {
        /// <summary>
        /// Matches four line kinds in multiline mode: the hex CRC, a function symbol with its
        /// 8-digit address and overlay section, a section dump header, and a dump line with an
        /// address and one to four 8-digit words. Whitespace in the pattern itself is ignored.
        /// </summary>
        static Regex regex = new Regex(@"
            ^CRC:\s(?<crc>[0-9A-F]{1,8})$
            |
            ^F:\s(?<function>\w+)\s(?:\w+)\s(?<address>[0-9a-f]{8})\s\.overlay_(?<overlay>[0-9a-fA-F]+)$
            |
            ^Hex\sdump\sof\ssection\s'\.overlay_(?<overlay>[0-9a-fA-F]+)':$
            |
            ^\s{2}0x(?<address>[0-9a-f]{8})(?:\s(?<code>[0-9a-f]{8})){1,4}.+$",
            RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);
        uint crc;
        List<IOverlayFunction> functions = new List<IOverlayFunction>();
        Dictionary<byte, OverlayCode> overlays = new Dictionary<byte, OverlayCode>();
        private HidDevice hidDevice;
        /// <summary>
        /// Number of the overlay last uploaded, or -1 before any upload; -1 never equals a byte, so
        /// the first call always uploads.
        /// </summary>
        private int lastOverlay = -1;

        public Overlay(HidDevice hidDevice, string fileName)
        {
            this.hidDevice = hidDevice;
            LoadFile(fileName);
        }

        /// <summary>
        /// Gets the enumeration of the functions defined in the overlay file.
        /// </summary>
        public IEnumerable<IOverlayFunction> Functions
        {
            get { return functions; }
        }

        /// <summary>
        /// Gets the checksum of the overlay file. This value can be compared against the checksum 
        /// of the firmware.
        /// </summary>
        public uint Crc
        {
            get { return crc; }
        }

        /// <summary>
        /// Gets the number of overlays defined in the overlay file.
        /// </summary>
        public int Count
        {
            get { return overlays.Count; }
        }

        internal HidDevice HidDevice
        {
            get { return hidDevice; }
        }

        internal void UploadOverlay(byte overlayNum)
        {
            if (lastOverlay != overlayNum)
            {
                OverlayCode overlayCode;

                if(!overlays.TryGetValue(overlayNum, out overlayCode))
                {
                    throw new OverlayException(string.Format(CultureInfo.InvariantCulture, "Code for overlay {0} not defined", overlayNum));
                }
                var code = overlayCode.Code;
                var address = overlayCode.Address;

                var req = new UploadOverlayReq(hidDevice);

                // The payload starts one byte past the request's data offset, and each chunk is
                // the report length minus this header. For example, a 64-byte report with a
                // 12-byte header carries 52 bytes, so 120 code bytes go out as 52, 52 and 16.
                var headerSize = UploadOverlayReq.DataOffset + 1;
                var maxPayloadSize = hidDevice.Capabilities.OutputReportByteLength - headerSize;
                var remainingOverlaySize = (uint)code.Length;
                uint copiedBytes = 0;

                while (remainingOverlaySize > 0)
                {
                    var chunkSize = maxPayloadSize > remainingOverlaySize ? remainingOverlaySize : maxPayloadSize;

                    // The address advances by each chunk size, so consecutive chunks land back to
                    // back in target memory, starting at the dump's first address.
                    req.Address = address;
                    req.Size = chunkSize;
                    Array.Copy(code, copiedBytes, req.GetReportData(), headerSize, chunkSize);

                    if (!hidDevice.Write(req.GetReportData()))
                    {
                        throw new OverlayException("Error while uploading overlay code.");
                    }

                    copiedBytes += chunkSize;
                    address += chunkSize;
                    remainingOverlaySize -= chunkSize;
                }

                // execute flush caches command
                hidDevice.Write(new FlushCachesReq(hidDevice).GetReportData());

                // Set only after every chunk has been written, so an upload that throws is retried
                // in full on the next call.
                lastOverlay = overlayNum;
            }
        }

        private void LoadFile(string fileName)
        {
            Match match = null;

            using (StreamReader reader = File.OpenText(fileName))
            {
                // The whole file is matched once; NextMatch then walks the successive matching
                // lines, and lines matching no alternative are skipped.
                match = regex.Match(reader.ReadToEnd());
            }                

            // The first matching line must be the CRC line; a file whose first match is a function
            // or dump line is rejected.
            if(!match.Success || !match.Groups["crc"].Success)
            {
                throw new OverlayException("Checksum not found.");
            }
            else
            {
                crc = Convert.ToUInt32(match.Groups["crc"].Value, 16);
            }

            match = match.NextMatch();

            // read CRC from the device
            try
            {
                // The device checksum is read before any function is parsed, so a mismatched file
                // yields no object at all. ReadTimeout is reset to 0 afterwards, while
                // WriteTimeout stays at 3000.
                hidDevice.WriteTimeout = 3000;

                if (!hidDevice.Write(new ReadChecksumReq(hidDevice).GetReportData()))
                {
                    throw new OverlayException("Unable to read target checksum.");
                }

                hidDevice.ReadTimeout = 3000;

                var cfm = new ReadChecksumCfm(hidDevice.Read());

                if(!cfm.IsValid)
                {
                    throw new OverlayException("Overlay not supported by target image.");
                }

                if(cfm.Checksum != crc)
                {
                    throw new OverlayException("Overlay file does not match firmware.");
                }
            }
            finally
            {
                hidDevice.ReadTimeout = 0;
            }

            while (match.Success && match.Groups["function"].Success)
            {
                var function = match.Groups["function"].Value;
                var address = Convert.ToUInt32(match.Groups["address"].Value, 16);
                var overlayNum = Convert.ToByte(match.Groups["overlay"].Value, 16);

                // The prefix selects the function kind and is stripped: 'mnf_calibrate' becomes an
                // MnfFunction named 'calibrate', and names with no known prefix are dropped.
                // Overlay numbers are hex, so '.overlay_1f' gives 31, and values above ff throw.
                if (function.StartsWith("test_", StringComparison.Ordinal))
                {
                    functions.Add(new TestFunction(this, function.Substring(5), overlayNum, address));
                }
                else if (function.StartsWith("mnf_", StringComparison.Ordinal))
                {
                    functions.Add(new MnfFunction(this, function.Substring(4), overlayNum, address));
                }
                else if (function.StartsWith("dbg_", StringComparison.Ordinal))
                {
                    functions.Add(new DbgFunction(this, function.Substring(4), overlayNum, address));    
                }

                match = match.NextMatch();
            }

            while (match.Success && match.Groups["overlay"].Success)
            {
                var overlayNum = Convert.ToByte(match.Groups["overlay"].Value, 16);
                match = match.NextMatch();

                var codeBuffer = new List<string>();
                // uint.MaxValue marks the address as not yet set. The first dump line's address
                // becomes the load address and later line addresses are ignored, so dump lines
                // must be contiguous. A header with no dump lines keeps MaxValue and an empty
                // buffer.
                uint address = uint.MaxValue;

                while (match.Success && match.Groups["code"].Success)
                {
                    if(address == uint.MaxValue)
                    {
                        address = Convert.ToUInt32(match.Groups["address"].Value, 16);
                    }

                    foreach (var code in match.Groups["code"].Captures)
                    {
                        codeBuffer.Add(code.ToString());
                    }

                    match = match.NextMatch();
                }

                var buffer = new byte[codeBuffer.Count * 4];

                var index = 0;
                foreach(var word in codeBuffer)
                {
                    // Each 8-digit word becomes four bytes, most significant first: '12345678'
                    // gives 12 34 56 78.
                    var val = Convert.ToUInt32(word, 16);
                    buffer[index++] = (byte)(val >> 24);
                    buffer[index++] = (byte)(val >> 16);
                    buffer[index++] = (byte)(val >> 8);
                    buffer[index++] = (byte)val;
                }

                // Dictionary.Add throws on a repeated overlay number.
                overlays.Add(overlayNum, new OverlayCode(address, buffer));
            }
        }


        /// <summary>
        /// Pairs an overlay's load address with its code bytes.
        /// </summary>
        class OverlayCode
        {
            uint address;
            byte[] code;

            public OverlayCode(uint address, byte[] code)
            {
                this.address = address;
                this.code = code;
            }

            public uint Address
            {
                get { return address; }
            }

            public byte[] Code
            {
                get { return code; }
            }
        }
    }
}
