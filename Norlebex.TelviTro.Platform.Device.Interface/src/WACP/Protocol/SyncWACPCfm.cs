/*
 * WACP sync confirmation: after the command byte come a processing status byte, a hardware version
 * byte and up to 16 bytes of product name. Writer and reader steps are registered in matching
 * pairs, so writing and reading walk the same layout. ProductName is kept as reversed ASCII bytes
 * and reversed back on read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    public class SyncWACPCfm : WACPMessage
    {
        public SyncWACPCfm() : base(WACPCommand.E_WACP_SYNC_CFM)
        {
            Writers.Add(
                (buffer) =>
                {
                    buffer.Add(ProcessingStatus);
                    return buffer;
                });

            Readers.Add((buffer) =>
            {
                ProcessingStatus = buffer.First();
                return buffer.Skip(1).ToList();
            });

            Writers.Add(
                (buffer) =>
                {
                    buffer.Add(HardwareVersion);
                    return buffer;
                });

            Readers.Add((buffer) =>
            {
                HardwareVersion = buffer.First();
                return buffer.Skip(1).ToList();
            });

            Writers.Add(
                (buffer) =>
                {
                    // The name bytes are reversed before this Take, so a name over 16 characters
                    // keeps its last 16. A short name is written unpadded: 'ABC' goes out as 'C',
                    // 'B', 'A'. ProductName must be set before writing.
                    buffer.AddRange(ProductNameArray.Take(16));
                    return buffer;
                });
            Readers.Add((buffer) =>
            {
                // Takes up to 16 bytes, or fewer if the buffer is shorter; any zero bytes come
                // back as NUL characters in ProductName.
                ProductNameArray = buffer.Take(16).ToArray();
                return buffer.Skip(16).ToList();
            });

        }

        private byte[] ProductNameArray;

        public string ProductName
        {
            get
            {
                return ByteArrayToString(ProductNameArray);
            }
            set
            {
                ProductNameArray = StringToByteArray(value);
            }
        }
        public byte HardwareVersion { get; set; }

        public byte ProcessingStatus { get; set; }

        private byte[] StringToByteArray(string str)
        {
            var enc = new System.Text.ASCIIEncoding();
            return enc.GetBytes(str).Reverse().ToArray();
        }

        private string ByteArrayToString(byte[] arr)
        {
            var enc = new System.Text.ASCIIEncoding();
            return enc.GetString(arr.Reverse().ToArray());
        }


        public override string ToString()
        {
            return base.ToString()
                + string.Format(System.Globalization.CultureInfo.InvariantCulture, ": ProcessingStatus {0:X2}, HardwareVersion {1:X2}, ProductName \"{2}\"",
                ProcessingStatus, HardwareVersion, ProductName);
        }
    }
}
