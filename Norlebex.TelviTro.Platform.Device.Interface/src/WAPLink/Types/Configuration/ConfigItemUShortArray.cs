/*
 * Stores a fixed-length array of 16-bit values and converts it between a bracketed display string,
 * little-endian bytes and comma-separated XML text. The array's length starts from the
 * descriptor's Length.
 */
using System;
using System.Linq;
using System.Text;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration
{
    /// <summary>
    /// Configuration item that holds an array of unsigned 16-bit-values.
    /// </summary>
    public class ConfigItemUShortArray : ConfigItem
    {
        private UInt16[] configValue;

        internal ConfigItemUShortArray(ConfigItemDesc desc)
            : base(desc)
        {
            configValue = new UInt16[desc.Length];
        }

        public override string StringValue
        {
            get
            {
                // The capacity assumes at most 5 digits per value plus the opening bracket; for
                // example, {1,300} gives "[1,300]".
                StringBuilder sb = new StringBuilder("[", 5 * configValue.Length + 1);
                bool first = true;
                foreach (UInt16 i in configValue)
                {
                    if (first == true) { first = false; }
                    else { sb.Append(','); }
                    sb.Append(i);
                }
                sb.Append(']');
                return sb.ToString();
            }
        }

        public override object Value
        {
            // The getter returns the stored array itself, so edits by the caller change the item.
            // The setter throws InvalidCastException for anything but a UInt16 array and does not
            // check its length.
            get
            {
                return (UInt16[])configValue;
            }
            set
            {
                configValue = (UInt16[])value;
            }
        }

        public override byte[] Data
        {
            get
            {
                byte[] data = new byte[configValue.Length * 2];
                int j = 0;
                // Writes the low byte first: 0x1234 becomes 0x34, then 0x12.
                for (int i = 0; i < data.Length; i += 2)
                {
                    data[i] = (byte)configValue[j];
                    data[i + 1] = (byte)(configValue[j] >> 8);
                    j++;
                }
                return data;
            }
            set
            {
                int i = 0;
                int j = 0;
                // Consumes two bytes for each element of the current array; a shorter input throws
                // IndexOutOfRangeException, and extra bytes are ignored.
                while (i < configValue.Length)
                {
                    configValue[i] = (UInt16)(value[j] | (value[j + 1] << 8) );
                    i++;
                    j+=2;
                }
            }
        }

        public override string XmlString
        {
            get
            {
                StringBuilder sb = new StringBuilder(5 * configValue.Length - 1);
                bool first = true;
                foreach (UInt16 i in configValue)
                {
                    if (first == true) { first = false; }
                    else { sb.Append(','); }
                    sb.Append(i);
                }
                return sb.ToString();
            }
            set
            {
                // The count must equal Length, or InvalidCastException is thrown. Entries are
                // trimmed, so "1, 2,3" gives {1,2,3}. Because the array is replaced before
                // parsing, a bad entry throws with the earlier entries stored and the later ones
                // left at zero.
                string[] values = value.Split(',');
                if (values.Length != Length)
                { throw new InvalidCastException("array length mismatch"); }
                configValue = new UInt16[Length];
                for (int i = 0; i < values.Length; i++)
                {
                    configValue[i] = Convert.ToUInt16(values[i].Trim());
                }
            }
        }


    }
}
