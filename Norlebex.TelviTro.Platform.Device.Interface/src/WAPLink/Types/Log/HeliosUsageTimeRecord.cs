/*
 * Decodes one usage log entry from a little-endian byte buffer into read-only fields and tags it
 * with the record number the caller supplies. The constructor reads everything in one pass through
 * a BinaryReader in a fixed order, so that order is the wire layout; ErrorString and ToString only
 * format the stored values.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Log
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using System.Text;

  public class HeliosUsageTimeRecord
  {
    /// <summary>Date reference for Supermario.</summary>
    private static readonly DateTime timeRef = new DateTime(2000, 1, 1);

    /// <summary>Size of 1 record.</summary>
    public const uint RecordSize = 12;

    private uint logNumber;
    private DateTime timestamp;
    private uint totalUsageTime;
    private byte numberOfResets;
    private uint micMode0UsageTime;
    private uint micMode1UsageTime;
    private uint micMode2UsageTime;
    private uint micMode3UsageTime;
    private uint mtnUsageTime;
    private string[] lastWarnings = new string[32];

    internal HeliosUsageTimeRecord(uint number, byte[] data)
    {
      // Fails fast with ArgumentException when the buffer is shorter than RecordSize; a buffer
      // that passes this check but ends before the last field makes BinaryReader throw
      // EndOfStreamException instead.
      if (data.Length < RecordSize) throw new ArgumentException("data array too short");

      MemoryStream memStream = new MemoryStream(data, false);
      try
      {
        using (BinaryReader reader = new BinaryReader(memStream))
        {
          // Disposing the reader also disposes the stream, so clearing the local keeps the finally
          // block from disposing it twice; if the reader constructor throws, the finally block
          // still releases the stream.
          memStream = null;
          logNumber = number;
          // The stored count is seconds after timeRef, so a value of 3600 gives timeRef plus one
          // hour.
          timestamp = timeRef.AddSeconds(reader.ReadUInt32());
          totalUsageTime = reader.ReadUInt32();
          numberOfResets = reader.ReadByte();
          for (byte j = 0; j < 32; j++)
          {
            // Each warning is a length-prefixed string in BinaryReader format, so these 32 slots
            // take a variable number of bytes.
            lastWarnings[j] = reader.ReadString();
          }
          micMode0UsageTime = reader.ReadUInt32();
          micMode1UsageTime = reader.ReadUInt32();
          micMode2UsageTime = reader.ReadUInt32();
          micMode3UsageTime = reader.ReadUInt32();
          mtnUsageTime = reader.ReadUInt32();
        }
      }
      finally
      {
        if (memStream != null)
        {
          memStream.Dispose();
        }
      }
    }

    public uint LogNumber
    {
      get { return logNumber; }
    }

    public DateTime Timestamp
    {
      get { return this.timestamp; }
    }

    public IEnumerable<string> LastWarnings
    {
      get { return this.lastWarnings; }
    }

    public string ErrorString
    {
      get
      {
        StringBuilder buffer = new StringBuilder();
        // Joins warnings in array order with ", " and skips only nulls; an empty string still
        // counts, so "A", "", "B" gives "A, , B".
        foreach (string i in this.lastWarnings)
        {
          if (i != null)
          {
            if (buffer.Length > 0)
            {
              buffer.Append(", ");
            }
            buffer.Append(String.Format(CultureInfo.InvariantCulture, "{0:G}", i));
          }
        }
        return buffer.ToString();
      }
    }

    public override string ToString()
    {
      return String.Format(
        CultureInfo.InvariantCulture, 
        "UL (number={0:G}, time={1:G}, usageTime={2:G}, nbOfReset={3:G}, micMode0={4:G}, micMode1={5:G}, micMode2={6:G}, micMode3={7:G}, usageTime={8:G} )",
        this.logNumber,
        this.timestamp,
        this.totalUsageTime,
        this.numberOfResets,
        this.micMode0UsageTime,
        this.micMode1UsageTime,
        this.micMode2UsageTime,
        this.micMode3UsageTime,
        this.mtnUsageTime);
    }
  }
}
