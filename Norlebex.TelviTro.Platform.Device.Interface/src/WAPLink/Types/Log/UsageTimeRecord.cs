/*
 * Decodes one 12-byte usage log entry into a timestamp, an audio input, a mode, a noise level and
 * five error codes, and tags it with the caller's record number. The constructor reads all fields
 * in wire order through a BinaryReader; the properties and ErrorString only expose or format what
 * was read.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Log
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using System.Text;

  using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;

  public class UsageTimeRecord
  {
    /// <summary>Date reference for Supermario.</summary>
    private static readonly DateTime timeRef = new DateTime(2000, 01, 01);

    /// <summary>Size of 1 record.</summary>
    public const uint RecordSize = 12;

    private uint logNumber;
    private DateTime timestamp;
    private AudioInput usedAudioInput;
    private FMMode mode;
    private byte averageNoiseLevel;
    /// <summary>
    /// Always five slots, filled in order from the last five bytes of the record.
    /// </summary>
    private ErrorCode[] errors = new ErrorCode[5];
    
    /// <summary>Initializes a new instance of the UsageTimeRecord class.</summary>
    /// <param name="number">Record number.</param>
    /// <param name="data">The data array.</param>
    internal UsageTimeRecord(uint number, byte[] data)
    {
      // The layout is a 4-byte timestamp plus 1 + 1 + 1 + 5 single bytes, which totals RecordSize
      // 12; shorter buffers throw ArgumentException, and bytes past the twelfth are ignored.
      if (data.Length < RecordSize) throw new ArgumentException("data array too short");

      MemoryStream memStream = new MemoryStream(data, false);
      try
      {
        using (BinaryReader reader = new BinaryReader(memStream))
        {
          // The using block disposes the stream through the reader, so nulling the local stops the
          // finally block from disposing it again; the finally block still releases the stream if
          // the reader constructor throws.
          memStream = null;
          logNumber = number;
          // Seconds after timeRef; for example 86400 gives timeRef plus one day.
          timestamp = timeRef.AddSeconds(reader.ReadUInt32());
          // Casting a byte to an enum keeps values the enum does not define as plain numbers
          // instead of failing.
          usedAudioInput = (AudioInput)reader.ReadByte();
          mode = (FMMode)reader.ReadByte();
          averageNoiseLevel = reader.ReadByte();
          errors[0] = (ErrorCode)reader.ReadByte();
          errors[1] = (ErrorCode)reader.ReadByte();
          errors[2] = (ErrorCode)reader.ReadByte();
          errors[3] = (ErrorCode)reader.ReadByte();
          errors[4] = (ErrorCode)reader.ReadByte();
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
      get { return this.logNumber; }
    }

    public DateTime Timestamp
    {
      get { return this.timestamp; }
    }

    public AudioInput UsedAudioInput
    {
      get { return this.usedAudioInput; }
    }

    public FMMode Mode
    {
      get { return this.mode; }
    }

    public byte AverageNoiseLevel
    {
      get { return averageNoiseLevel; }
    }

    public IEnumerable<ErrorCode> Errors
    {
      // Returns the array itself rather than a copy.
      get { return errors; }
    }

    public string ErrorString
    {
      get
      {
        StringBuilder buffer = new StringBuilder();
        foreach (ErrorCode error in this.errors)
        {
          // Slots equal to ErrorCode.None are skipped, so the codes X, None, Y, None, None give
          // "X, Y", and five None values give an empty string.
          if (error != ErrorCode.None)
          {
            if (buffer.Length > 0)
            {
              buffer.Append(", ");
            }
            buffer.Append(String.Format(CultureInfo.InvariantCulture, "{0:G}", error));
          }
        }
        return buffer.ToString();
      }
    }

    public override string ToString()
    {
      return String.Format(
        CultureInfo.InvariantCulture,
        "UL (number={0:G}, time={1:G}, audio={2:G}, mode={3:G}, noise={4})",
        this.logNumber,
        this.timestamp,
        this.usedAudioInput,
        this.mode,
        this.averageNoiseLevel);
    }
  }
}
