namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Log
{
  using System;
  using System.Globalization;
  using System.IO;

  using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;

  /// <summary>
  /// Layout is uint32 receiver ID, uint32 seconds since 2000-01-01, then one status byte: 4 + 4 + 1
  /// = 9 bytes, little-endian.
  /// </summary>
  public class MonitoringRecord
  {
    /// <summary>Date reference for Supermario.</summary>
    private static readonly DateTime timeRef = new DateTime(2000, 1, 1);

    /// <summary>Size of 1 record.</summary>
    public const uint RecordSize = 4 + 4 + 1;

    private uint receiverId;
    private DateTime timestamp;
    private RXStatus errorCode;

    /// <summary>Initializes a new instance of the MonitoringRecord class.</summary>
    /// <param name="data">The data array.</param>
    internal MonitoringRecord(byte[] data)
    {
      if (data.Length < RecordSize) throw new ArgumentException("data array too short");

      MemoryStream memStream = new MemoryStream(data, false);
      try
      {
        using (BinaryReader reader = new BinaryReader(memStream))
        {
          // Ownership passes to the reader, which disposes the stream, so finally disposes it only
          // if the reader was never created.
          memStream = null;

          this.receiverId = reader.ReadUInt32();
          // Seconds from 2000-01-01. For example, 86400 gives 2000-01-02.
          this.timestamp = timeRef.AddSeconds(reader.ReadUInt32());
          // The byte is cast directly, so values not defined in RXStatus are kept as numbers.
          this.errorCode = (RXStatus)reader.ReadByte();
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

    /// <summary>
    /// Get the timestamp
    /// </summary>
    public DateTime Timestamp
    {
      get { return this.timestamp; }
    }

    /// <summary>
    /// Get the ReceiverId in uint32
    /// </summary>
    public uint ReceiverId
    {
      get { return this.receiverId; }
    }

    /// <summary>
    /// Get the error code
    /// </summary>
    public RXStatus ErrorCode
    {
      get { return this.errorCode; }
    }

    /// <summary>Returns a System.String that represents the record.</summary>
    public override string ToString()
    {
      return String.Format(
        CultureInfo.InvariantCulture, 
        "ML (time={0:G}, id={1:x}, error={2:G})", 
        this.timestamp, 
        this.receiverId, 
        this.errorCode);
    }
  }
}
