using System;
using System.Collections.Generic;
using System.Text;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types.DebugData
{
  /// <summary>
  /// <para>This class represents a formatter for a debug entry inside the storage area.</para>
  /// </summary>
  public class DebugEntryFormatter : IFormatProvider, ICustomFormatter
  {
    private IList<Field> fields = new List<Field>();

    /// <summary>
    /// Gets or sets the custom formatter string.
    /// </summary>
    /// <value>
    /// The custom formatter string.
    /// </value>
    public string CustomFormat
    {
      get;
      set;
    }

    /// <summary>
    /// <para>
    /// <para>Gets the list of formatter fields.</para>
    /// </para>
    /// </summary>
    /// <value>
    /// <para>
    /// <para>The list of formatter fields.</para>
    /// </para>
    /// </value>
    public IList<Field> Fields
    {
      get { return this.fields; }
    }

    /// <summary>
    /// Returning itself for ICustomFormatter makes string.Format send every argument through the
    /// Format method below.
    /// </summary>
    object System.IFormatProvider.GetFormat(Type formatType)
    {
      if (formatType != typeof(ICustomFormatter))
      {
        return null;
      }
      else
      {
        return this;
      }
    }

    /// <summary>
    /// Arrays are printed as "[a,b,c]", with the format string applied to each element, for example
    /// "[0a,ff]" for "x2". Scalars fall back to IFormattable and then to ToString.
    /// </summary>
    string System.ICustomFormatter.Format(string format, object arg, IFormatProvider formatProvider)
    {
      byte[] ba = arg as byte[];

      if (ba != null)
      {
        StringBuilder result = new StringBuilder("[");

        for (int i = 0; i < ba.Length; i++)
        {
          if (i != 0)
          {
            result.Append(',');
          }

          result.Append(ba[i].ToString(format, formatProvider));
        }

        result.Append(']');

        return result.ToString();
      }

      ushort[] sa = arg as ushort[];

      if (sa != null)
      {
        StringBuilder result = new StringBuilder("[");

        for (int i = 0; i < sa.Length; i++)
        {
          if (i != 0)
          {
            result.Append(',');
          }

          result.Append(sa[i].ToString(format, formatProvider));
        }

        result.Append(']');

        return result.ToString();
      }

      uint[] ia = arg as uint[];

      if (ia != null)
      {
        StringBuilder result = new StringBuilder("[");

        for (int i = 0; i < ia.Length; i++)
        {
          if (i != 0)
          {
            result.Append(',');
          }

          result.Append(ia[i].ToString(format, formatProvider));
        }

        result.Append(']');

        return result.ToString();
      }

      bool[] ba2 = arg as bool[];

      if (ba2 != null)
      {
        StringBuilder result = new StringBuilder("[");

        for (int i = 0; i < ba2.Length; i++)
        {
          if (i != 0)
          {
            result.Append(',');
          }

          result.Append(ba2[i].ToString(formatProvider));
        }

        result.Append(']');

        return result.ToString();
      }

      IFormattable f = arg as IFormattable;

      if (f != null)
      {
        return f.ToString(format, formatProvider);
      }

      if (arg != null)
      {
        return arg.ToString();
      }

      return null;
    }

    /// <summary>
    /// <para>Formats the data by applying the formatter definitions to it.</para>
    /// </summary>
    /// <param name="data">The data which should be formatted.</param>
    /// <returns>The formatted data.</returns>
    public string Format(byte[] data)
    {
      // Argument i matches field i, so the placeholders in CustomFormat follow the order in which
      // the fields were defined.
      object[] args = new object[this.fields.Count];

      for (int i = 0; i < this.fields.Count; i++)
      {
        Field f = this.fields[i];

        switch (f.Type)
        {
          case FieldType.INT8U:

            if (f.Count == 1)
            {
              args[i] = data[f.Offset];
            }
            else
            {
              byte[] v = new byte[f.Count];

              for (int j = 0; j < f.Count; j++)
              {
                v[j] = data[f.Offset + j];
              }

              args[i] = v;
            }

            break;

          case FieldType.INT16U:

            if (f.Count == 1)
            {
              // Values are read little-endian; bytes 34 12 give 0x1234.
              args[i] = (ushort)(data[f.Offset] | (data[f.Offset + 1] << 8));
            }
            else
            {
              ushort[] v = new ushort[f.Count];

              for (int j = 0; j < f.Count; j++)
              {
                v[j] = (ushort)(data[f.Offset + j * 2] | (data[f.Offset + j * 2 + 1] << 8));
              }

              args[i] = v;
            }

            break;

          case FieldType.INT32U:

            if (f.Count == 1)
            {
              args[i] = (uint)(data[f.Offset] | (data[f.Offset + 1] << 8) | (data[f.Offset + 2] << 16) | (data[f.Offset + 3] << 24));
            }
            else
            {
              uint[] v = new uint[f.Count];

              for (int j = 0; j < f.Count; j++)
              {
                v[j] = (uint)(data[f.Offset + j * 4] | (data[f.Offset + j * 4 + 1] << 8) | (data[f.Offset + j * 4 + 2] << 16) | (data[f.Offset + j * 4 + 3] << 24));
              }

              args[i] = v;
            }

            break;

          case FieldType.BOOL:

            if (f.Count == 1)
            {
              args[i] = (data[f.Offset] != 0);
            }
            else
            {
              bool[] v = new bool[f.Count];

              for (int j = 0; j < f.Count; j++)
              {
                v[j] = (data[f.Offset + j] != 0);
              }

              args[i] = v;
            }

            break;

          case FieldType.STRING:
            {
              // Reads up to Count bytes, or fewer when a zero byte comes first; the zero byte is
              // not included.
              int length = 0;

              for (; length < f.Count; length++)
              {
                if (data[f.Offset + length] == 0)
                {
                  break;
                }
              }

              args[i] = System.Text.Encoding.ASCII.GetString(data, f.Offset, length);
            }
            break;

          case FieldType.UCSTRING:
            {
              int length = 0;

              // Stops at the first 16-bit zero char; the length is counted in bytes, so the most
              // it reads is Count*2 bytes.
              for (; length < f.Count * 2; length += 2)
              {
                if ((data[f.Offset + length] == 0) && (data[f.Offset + length + 1] == 0))
                {
                  break;
                }
              }

              args[i] = System.Text.Encoding.Unicode.GetString(data, f.Offset, length);
            }
            break;
        }
      }

      // A mismatch between the placeholders and the field count throws FormatException.
      return string.Format(this, this.CustomFormat, args);
    }

    /// <summary>
    /// <para>This class represents a formatter definition.</para>
    /// </summary>
    public class Field
    {
      /// <summary>
      /// <para>Gets or sets the starting byte of the data where the field is found.</para>
      /// </summary>
      public byte Offset
      {
        get;
        set;
      }

      /// <summary>
      /// <para>Gets or sets the number of items of the specified type.</para>
      /// </summary>
      public byte Count
      {
        get;
        set;
      }

      /// <summary>
      /// <para>Gets or sets the type of the items.</para>
      /// </summary>
      public FieldType Type
      {
        get;
        set;
      }

      /// <summary>
      /// <para>Gets the length (in bytes) of this field.</para>
      /// </summary>
      public byte Length
      {
        get
        {
          switch (Type)
          {
            // Unknown types have length 0, so a following field without an offset starts at the
            // same offset.
            default: return 0;

            case FieldType.INT8U:
            case FieldType.BOOL:
            case FieldType.STRING:
              return Count;

            case FieldType.INT16U:
            case FieldType.UCSTRING:
              // The byte cast wraps for large counts; for example, a count of 200 with 2 bytes
              // each gives 144.
              return (byte)(Count * 2);

            case FieldType.INT32U:
              return (byte)(Count * 4);
          }
        }
      }
    }

    /// <summary>
    /// <para>This enumeration represents a field type of the debug entry data.</para>
    /// </summary>
    public enum FieldType : byte
    {
      /// <summary>
      /// <para>Unsigned 8 bit integer.</para>
      /// </summary>
      INT8U = 0,

      /// <summary>
      /// <para>Unsigned 16 bit integer.</para>
      /// </summary>
      INT16U = 1,

      /// <summary>
      /// <para>Unsigned 32 bit integer.</para>
      /// </summary>
      INT32U = 2,

      /// <summary>
      /// <para>Boolean value.</para>
      /// </summary>
      BOOL = 3,

      /// <summary>
      /// <para>ASCII string.</para>
      /// </summary>
      STRING = 4,

      /// <summary>
      /// <para>Unicode string.</para>
      /// </summary>
      UCSTRING = 5
    }
  }
}
