/*
 * Parses the extended monitoring confirmation: a status byte, a TLV type byte and a three-byte
 * presence bitmap, followed by optional fields. Each optional field is read only when its own bit
 * in that bitmap is set. Each reader registered in the constructor takes its bytes from the front
 * of the buffer it is given and returns the rest, so the order of the Add calls fixes the byte
 * layout being parsed. Every optional reader depends on TlvBitmap having been filled by the third
 * reader, and the last reader derives ServiceMode from the parsed Configuration. ToString renders
 * the parsed values as hex for logging.
 */
using System;
using System.Linq;
using System.Text;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    using System.Globalization;

    public class ExtMonitoringWACPCfm : WACPMessage
    {
        public byte Status { get; private set; }
        public byte TlvType { get; private set; }
        /// <summary>
        /// Kept in wire order. Bits of byte 0 select ProductName through Configuration, bits of
        /// byte 1 select ParameterRelevanceBitmap through EasyGainOffset, and bit 0x01 of byte 2
        /// selects Weight.
        /// </summary>
        public byte[] TlvBitmap { get; private set; }
        /// <summary>
        /// Stays null when bit 0x01 of TlvBitmap[0] is clear, and ToString then prints null;
        /// CustomerName behaves the same with bit 0x10.
        /// </summary>
        public string ProductName { get; private set; }
        public byte HardwareVersion { get; private set; }
        public uint ChipVersion { get; private set; }
        public UInt16 TotalUsageTime { get; private set; }
        public string CustomerName { get; private set; }

        /// <summary>
        /// These three arrays, and LastError, become empty rather than null when their bit is
        /// clear, so ToString can join them without a null check.
        /// </summary>
        public byte[] ConfigRelevanceBitmap { get; private set; }
        public byte[] ConfigWriteAccessBitmap { get; private set; }
        public byte[] Configuration { get; private set; }

        public byte ParameterRelevanceBitmap { get; private set; }
        public byte ParameterWriteAccessBitmap { get; private set; }
        public byte LoadResistor { get; private set; }
        public byte EasyGain { get; private set; }
        public byte BatteryStatusReserved { get; private set; }
        public byte ErrorCount { get; private set; }
        public byte[] LastError { get; private set; }
        public byte EasyGainOffset { get; private set; }
        public byte Weight { get; private set; }

        /// <summary>
        /// Not read from a field of its own; it is derived from Configuration by the last reader.
        /// </summary>
        public bool ServiceMode { get; private set; }


        public ExtMonitoringWACPCfm() : base(WACPCommand.E_WACP_EXTMONITORING_CFM)
        {
            // Both encoders are created once and captured by the reader lambdas: ProductName is
            // decoded as ASCII and CustomerName as UTF-8.
            var enc = new ASCIIEncoding();
            var encUTF8 = new UTF8Encoding();

            Readers.Add(
                buffer =>
                {
                    // Throws InvalidOperationException on an empty buffer, because First has no
                    // element to return; the other single-byte readers behave the same.
                    Status = buffer.First();
                    return buffer.Skip(1).ToList();
                });

            Readers.Add(
                buffer =>
                {
                    TlvType = buffer.First();
                    return buffer.Skip(1).ToList();

                });

            Readers.Add(
                buffer =>
                {
                    // Not reversed, unlike the later multi-byte fields. If fewer than three bytes
                    // remain, the array is shorter and the index reads in later readers throw
                    // IndexOutOfRangeException.
                    TlvBitmap = buffer.Take(3).ToArray();
                    return buffer.Skip(3).ToList();
                });

            Readers.Add(
                buffer =>
                {
                    if ((TlvBitmap[0] & 0x01) == 0x01)
                    {
                        // The 16-byte field is reversed and then cut at the first zero, so the
                        // text is expected at the end of the field in reverse order. For example,
                        // a field ending 00 43 42 41 reverses to 41 42 43 00 and decodes as ABC.
                        // If the last byte of the field is zero, the name is empty.
                        ProductName = enc.GetString(buffer.Take(16).Reverse().TakeWhile(b => b != 0).ToArray());
                        return buffer.Skip(16).ToList();
                    }
                    return buffer;
                });

            Readers.Add(
                buffer =>
                {
                    if ((TlvBitmap[0] & 0x02) == 0x02)
                    {
                        HardwareVersion = buffer.First();
                        return buffer.Skip(1).ToList();
                    }
                    return buffer;
                });

            Readers.Add(
                buffer =>
                {
                    if ((TlvBitmap[0] & 0x04) == 0x04)
                    {
                        // Reversing before BitConverter makes the wire order big-endian on a
                        // little-endian host, so 01 02 03 04 gives 0x01020304. Fewer than four
                        // remaining bytes make ToUInt32 throw.
                        ChipVersion = BitConverter.ToUInt32(buffer.Take(4).Reverse().ToArray(), 0);
                        return buffer.Skip(4).ToList();
                    }
                    return buffer;
                });

            Readers.Add(
                buffer =>
                {
                    if ((TlvBitmap[0] & 0x08) == 0x08)
                    {
                        // Same byte order as ChipVersion: wire bytes 12 34 give 0x1234.
                        TotalUsageTime = BitConverter.ToUInt16(buffer.Take(2).Reverse().ToArray(), 0);
                        return buffer.Skip(2).ToList();
                    }
                    return buffer;
                });

            Readers.Add(
                buffer =>
                {
                    if ((TlvBitmap[0] & 0x10) == 0x10)
                    {
                        // Uses the same reverse-and-cut scheme as ProductName, but decodes as
                        // UTF-8.
                        CustomerName = encUTF8.GetString(buffer.Take(16).Reverse().TakeWhile(b => b != 0).ToArray());
                        return buffer.Skip(16).ToList();
                    }
                    return buffer;
                });

            Readers.Add(
                buffer =>
                {
                    if ((TlvBitmap[0] & 0x20) == 0x20)
                    {
                        // Stored reversed, so element 0 holds the last of the three wire bytes.
                        ConfigRelevanceBitmap = buffer.Take(3).Reverse().ToArray();
                        return buffer.Skip(3).ToList();
                    }
                    ConfigRelevanceBitmap = new byte[0];
                    return buffer;
                });

            Readers.Add(
                buffer =>
                {
                    if ((TlvBitmap[0] & 0x40) == 0x40)
                    {
                        ConfigWriteAccessBitmap = buffer.Take(3).Reverse().ToArray();
                        return buffer.Skip(3).ToList();
                    }
                    ConfigWriteAccessBitmap = new byte[0];
                    return buffer;
                });

            Readers.Add(
                buffer =>
                {
                    if ((TlvBitmap[0] & 0x80) == 0x80)
                    {
                        // Reversed like the two bitmaps above, so Configuration[0] is the last
                        // configuration byte on the wire, which the service-mode reader inspects.
                        Configuration = buffer.Take(3).Reverse().ToArray();
                        return buffer.Skip(3).ToList();
                    }
                    Configuration = new byte[0];
                    return buffer;
                });

            Readers.Add(
                buffer =>
                {
                    // Bits of TlvBitmap[1] select single-byte fields in the order below, except
                    // 0x40, which selects the three-byte LastError.
                    if ((TlvBitmap[1] & 0x01) == 0x01)
                    {
                        ParameterRelevanceBitmap = buffer.First();
                        return buffer.Skip(1).ToList();
                    }
                    return buffer;
                });

            Readers.Add(
                buffer =>
                {
                    if ((TlvBitmap[1] & 0x02) == 0x02)
                    {
                        ParameterWriteAccessBitmap = buffer.First();
                        return buffer.Skip(1).ToList();
                    }
                    return buffer;
                });

            Readers.Add(
                buffer =>
                {
                    if ((TlvBitmap[1] & 0x04) == 0x04)
                    {
                        LoadResistor = buffer.First();
                        return buffer.Skip(1).ToList();
                    }
                    return buffer;
                });

            Readers.Add(
                buffer =>
                {
                    if ((TlvBitmap[1] & 0x08) == 0x08)
                    {
                        EasyGain = buffer.First();
                        return buffer.Skip(1).ToList();
                    }
                    return buffer;
                });

            Readers.Add(
                buffer =>
                {
                    if ((TlvBitmap[1] & 0x10) == 0x10)
                    {
                        BatteryStatusReserved = buffer.First();
                        return buffer.Skip(1).ToList();
                    }
                    return buffer;
                });

            Readers.Add(
                buffer =>
                {
                    if ((TlvBitmap[1] & 0x20) == 0x20)
                    {
                        ErrorCount = buffer.First();
                        return buffer.Skip(1).ToList();
                    }
                    return buffer;
                });

            Readers.Add(
                buffer =>
                {
                    if ((TlvBitmap[1] & 0x40) == 0x40)
                    {
                        // Kept in wire order, unlike the reversed configuration arrays.
                        LastError = buffer.Take(3).ToArray();
                        return buffer.Skip(3).ToList();
                    }
                    LastError = new byte[0];
                    return buffer;
                });

            Readers.Add(
                buffer =>
                {
                    if ((TlvBitmap[1] & 0x80) == 0x80)
                    {
                        EasyGainOffset = buffer.First();
                        return buffer.Skip(1).ToList();
                    }
                    return buffer;
                });

            Readers.Add(
                buffer =>
                {
                    // Only bit 0x01 of TlvBitmap[2] is tested; the other bits of that byte consume
                    // nothing.
                    if ((TlvBitmap[2] & 0x01) == 0x01)
                    {
                        Weight = buffer.First();
                        return buffer.Skip(1).ToList();
                    }
                    return buffer;
                });

            Readers.Add(
                buffer =>
                {
                    // special case: service mode is read from Configuration when both ConfigRelevanceBitmap
                    // and Configuration are present
                    if ((TlvBitmap[0] & 0xA0) == 0xA0)
                    {
                        // Mask 0xA0 needs both 0x20 and 0x80 set: TlvBitmap[0] of 0xA1 passes, but
                        // 0x80 alone does not. The top bit of Configuration[0] decides the mode,
                        // so wire configuration bytes 00 00 80 give true.
                        if ((Configuration[0] & 0x80) == 0x80)
                        {
                            ServiceMode = true;
                        }
                        else
                        {
                            ServiceMode = false;
                        }
                        // In this branch the reader consumes one further byte after the fields
                        // parsed above. Otherwise the buffer is returned unchanged.
                        return buffer.Skip(1).ToList();

                    }
                    // Set explicitly so a message without both flags reports false.
                    ServiceMode = false;
                    return buffer;
                });
        }

        /// <summary>
        /// Byte arrays are joined as space-separated two-digit hex. Calling this before the readers
        /// have run throws ArgumentNullException from Select on the still-null arrays.
        /// </summary>
        public override string ToString()
        {
            return
                base.ToString() +
                string.Format(CultureInfo.InvariantCulture,
                    ": Status {0:X2}, TlvType {1:X2}, TlvBitmap ({2}), ProductName \"{3}\", HardwareVersion {4:X2}, ChipVersion {5:X8}, TotalUsageTime {6:X4}, CustomerName \"{7}\" , ConfigRelevanceBitmap ({8}), ConfigWriteAccessBitmap ({9}), Configuration ({10}), ParameterRelevanceBitmap {11:X2}, ParameterWriteAccessBitmap {12:X2} LoadResistor {13:X2}, EasyGain {14:X2}, BatteryStatusReserved {15:X2}, ErrorCount {16:X2}, LastError ({17})",
                    Status,
                    TlvType,
                    string.Join(" ", TlvBitmap.Select(b => string.Format(CultureInfo.InvariantCulture, "{0:X2}", b)).ToArray()),
                    (ProductName == null) ? "null" : ProductName,
                    HardwareVersion,
                    ChipVersion,
                    TotalUsageTime,
                    (CustomerName == null) ? "null" : CustomerName,
                    string.Join(" ", ConfigRelevanceBitmap.Select(b => string.Format(CultureInfo.InvariantCulture, "{0:X2}", b)).ToArray()),
                    string.Join(" ", ConfigWriteAccessBitmap.Select(b => string.Format(CultureInfo.InvariantCulture, "{0:X2}", b)).ToArray()),
                    string.Join(" ", Configuration.Select(b => string.Format(CultureInfo.InvariantCulture, "{0:X2}", b)).ToArray()),
                    ParameterRelevanceBitmap,
                    ParameterWriteAccessBitmap,
                    LoadResistor,
                    EasyGain,
                    BatteryStatusReserved,
                    ErrorCount,
                    string.Join(" ", LastError.Select(b => string.Format(CultureInfo.InvariantCulture, "{0:X2}", b)).ToArray()));
        }
    }
}
