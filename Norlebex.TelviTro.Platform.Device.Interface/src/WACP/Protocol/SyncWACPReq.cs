/*
 * WACP sync request laid out after the command byte as flags, transmit category, six
 * allowed-transmit bytes, six allowed-receive bytes, then a 4-byte network id. Each field has a
 * writer and a matching reader added in the same order, so a read restores what a write produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    public class SyncWACPReq : WACPMessage
    {
        public SyncWACPReq() : base(WACPCommand.E_WACP_SYNC_REQ)
        {
            // Both category arrays start as six zeros, so a write works without setting them; an
            // assigned array shorter than six writes fewer bytes.
            NetworkCreatorAllowedTxCategory = new byte[6];
            NetworkCreatorAllowedRxCategory = new byte[6];
            
            Writers.Add(
                (buffer) =>
                {
                    buffer.Add(Flags);
                    return buffer;
                });

            Readers.Add((buffer) =>
            {
                Flags = buffer.First();
                return buffer.Skip(1).ToList();
            });

            Writers.Add(
                (buffer) =>
                {
                    buffer.Add(NetworkCreatorTxCategory);
                    return buffer;
                });

            Readers.Add((buffer) =>
            {
                NetworkCreatorTxCategory = buffer.First();
                return buffer.Skip(1).ToList();
            });

            Writers.Add(
                (buffer) =>
                {
                    // The array is written last element first: {1,2,3,4,5,6} goes out as 6 5 4 3 2
                    // 1, and the reader reverses it back.
                    buffer.AddRange(NetworkCreatorAllowedTxCategory.Take(6).Reverse());
                    return buffer;
                });

            Readers.Add((buffer) =>
            {
                NetworkCreatorAllowedTxCategory = buffer.Take(6).Reverse().ToArray();
                return buffer.Skip(6).ToList();
            });

            Writers.Add(
                (buffer) =>
                {
                    buffer.AddRange(NetworkCreatorAllowedRxCategory.Take(6).Reverse());
                    return buffer;
                });

            Readers.Add((buffer) =>
            {
                NetworkCreatorAllowedRxCategory = buffer.Take(6).Reverse().ToArray();
                return buffer.Skip(6).ToList();
            });

            Writers.Add(
                (buffer) =>
                {
                    // BitConverter uses machine byte order; on a little-endian host the reversal
                    // sends the most significant byte first, so 0x01020304 goes out as 01 02 03
                    // 04.
                    buffer.AddRange(BitConverter.GetBytes(NetworkId).Reverse());
                    return buffer;
                });

            Readers.Add((buffer) =>
            {
                NetworkId = BitConverter.ToUInt32(buffer.Take(4).Reverse().ToArray(), 0);
                return buffer.Skip(4).ToList();
            });
        }

        public byte Flags { get; set; }
        
        public byte NetworkCreatorTxCategory { get; set; }

        public byte[] NetworkCreatorAllowedTxCategory { get; set; }

        public byte[] NetworkCreatorAllowedRxCategory { get; set; }

        public UInt32 NetworkId { get; set; }
    }
}
