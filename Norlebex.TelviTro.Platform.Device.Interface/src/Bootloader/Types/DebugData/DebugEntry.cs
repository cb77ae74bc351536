using System;
using System.Globalization;
using System.Text;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types.DebugData
{
  /// <summary>
  /// <para>This class represents an entry inside the debug storage area.</para>
  /// </summary>
  public class DebugEntry
  {
    /// <summary>
    /// Device timestamps count seconds from 2000-01-01; for example, 86400 becomes 2000-01-02.
    /// </summary>
    private static readonly DateTime timeRef = new DateTime(2000, 1, 1);

    private DebugEntryDesc desc;
    private DateTime timestamp;
    private byte[] data;
    private byte evt;

    /// <summary>
    /// <para>Constructs a new instance of the <see cref="DebugEntry"/> class.</para>
    /// </summary>
    /// <param name="timestamp">Creation date of the debug entry.</param>
    /// <param name="evt">The event resulting in the debug entry.</param>
    /// <param name="data">Data belonging to the debug entry.</param>
    /// <param name="desc">A description of the debug entry.</param>
    public DebugEntry(uint timestamp, byte evt, byte[] data, DebugEntryDesc desc)
    {
      this.timestamp = timeRef.AddSeconds(timestamp);
      this.evt = evt;
      this.data = data;
      this.desc = desc;
    }

    /// <summary>
    /// <para>Gets the event of this debug entry.</para>
    /// </summary>
    public byte Event
    {
      get { return this.evt; }
    }

    /// <summary>
    /// <para>Gets the name of this debug entry.</para>
    /// </summary>
    public string Name
    {
      get { return this.desc != null ? this.desc.Name : "Unknown"; }
    }

    /// <summary>
    /// <para>Gets the description of this debug entry.</para>
    /// </summary>
    public string Description
    {
      get { return this.desc != null ? this.desc.Description : String.Empty; }
    }

    /// <summary>
    /// <para>Gets the timestamp of creation of this debug entry.</para>
    /// </summary>
    public DateTime Timestamp
    {
      get { return this.timestamp; }
    }

    /// <summary>
    /// <para>Gets the size of the debug entry.</para>
    /// </summary>
    public int Size
    {
      // Throws NullReferenceException if the entry was built with null data.
      get { return this.data.Length; }
    }

    /// <summary>
    /// <para>Gets whether this debug entry has custom/highly specialized data.</para>
    /// </summary>
    /// <value>
    /// <c>true</c> if this debug entry has custom/highly specialized data; otherwise, <c>false</c>.
    /// </value>
    public bool HasCustomData
    {
      get { return (desc != null) && (desc.Formatter != null); }
    }

    /// <summary>
    /// <para>Gets generic info/formatting of the data inside the debug entry.</para>
    /// </summary>
    public string GenericData
    {
      get
      {
        StringBuilder builder = new StringBuilder();

        for (int i = 0; i < data.Length; i++)
        {
          // Eight bytes per row with an extra gap after the fourth byte, for example "00-07:  01
          // 02 03 04   05 06 07 08". Every row is labelled as a full eight-byte range, even a
          // short last row.
          int q = i % 8;

          if (q != 0)
          {
            builder.Append(' ');
          }
          else
          {
            builder.AppendFormat("{0:x2}-{1:x2}:  ", i, i + 8 - 1);
          }

          if (q == 4)
          {
            builder.Append("  ");
          }

          builder.AppendFormat("{0:x2}", data[i]);

          if (q == 7)
          {
            builder.AppendLine();
          }
        }
        
        return builder.ToString();
      }
    }

    /// <summary>
    /// <para>Gets data with debug entry-specific formatting of the data inside the debug entry.</para>
    /// </summary>
    public string CustomData
    {
      get
      {
        if (!this.HasCustomData)
        {
          return string.Empty;
        }

        // Throws if a field reaches past the end of data.
        return desc.Formatter.Format(data);
      }
    }

    /// <summary>
    /// <para>Returns a string that represents the current object.</para>
    /// </summary>
    /// <returns>A string that represents the current object.</returns>
    public override string ToString()
    {
      // The event is padded to two digits and the name to 15 characters, so lines line up in a
      // list.
      return String.Format(CultureInfo.InvariantCulture, "DE (time={0}, event={1:d2} ({2,-15}), size={3:d2})", Timestamp, Event, Name, Size);
    }
  }
}
