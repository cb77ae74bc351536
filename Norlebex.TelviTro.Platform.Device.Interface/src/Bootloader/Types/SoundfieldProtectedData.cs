using System;
using System.IO;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types
{
  /// <summary>
  /// <para>This class represents the Protected Data used by the Soundfield Remote.</para>
  /// </summary>
  public class SoundfieldProtectedData
  {
    /// <summary>
    /// <para>The size of the data in bytes.</para>
    /// </summary>
    public const uint RecordSize = 48;

    /// <summary>
    /// Same 48-byte frame as the other protected records: header at 0 and footer at 44.
    /// </summary>
    private const uint DbMagicHeader = 0xA22AA22A;
    private const uint DbMagicFooter = 0x0EE00EE0;

    private uint internalIdNumber;
    private ushort hardwareVersion;
    private ushort accessoryType;
    private bool valid;

    /// <summary>
    /// <para>Initializes a new instance of the <see cref="SoundfieldProtectedData" /> class.</para>
    /// </summary>
    public SoundfieldProtectedData()
    {
      // Defaults for a new record; GetBytes always writes both markers, so such a record counts as
      // valid.
      this.internalIdNumber = 0xF00FF00F;
      this.hardwareVersion = 0x0001;
      this.accessoryType = 0x003F;
      this.valid = true;
    }

    /// <summary>
    /// <para>Initializes a new instance of the <see cref="SoundfieldProtectedData" /> class based on the given data array.</para>
    /// </summary>
    /// <param name="data">Data array to initialize with.</param>
    /// <exception cref="ArgumentException">Data array is too short.</exception>
    public SoundfieldProtectedData(byte[] data)
    {
      // Only the first 48 bytes are read. A null array throws NullReferenceException here, not
      // ArgumentException.
      if (data.Length < RecordSize)
      {
        throw new ArgumentException("data array too short");
      }

      using (BinaryReader reader = new BinaryReader(new MemoryStream(data, false)))
      {
        uint magicHeader = reader.ReadUInt32();
        this.internalIdNumber = reader.ReadUInt32();
        this.hardwareVersion = reader.ReadUInt16();
        this.accessoryType = reader.ReadUInt16();

        // After 12 bytes of fields, 32 reserved bytes bring the position to 44, where the footer
        // is read.
        reader.BaseStream.Seek(32, SeekOrigin.Current);

        uint magicFooter = reader.ReadUInt32();

        // Wrong markers do not throw; only IsValid reports the mismatch.
        this.valid = magicHeader == DbMagicHeader && magicFooter == DbMagicFooter;
      }
    }

    /// <summary>
    /// <para>Gets a value indicating whether the protected data are valid, which is determined by checking if the magic cookies are set correctly.</para>
    /// </summary>
    /// <value>
    /// <para><c>True</c> if the protected data are valid; otherwise, <c>false</c>.</para>
    /// </value>
    public bool IsValid
    {
      get
      {
        return this.valid;
      }
    }

    /// <summary>
    /// <para>Gets or sets the internal ID number.</para>
    /// </summary>
    public uint InternalIdNumber
    {
      get { return this.internalIdNumber; }
      set { this.internalIdNumber = value; }
    }

    /// <summary>
    /// <para>Gets or sets the hardware version.</para>
    /// </summary>
    public ushort HardwareVersion
    {
      get { return this.hardwareVersion; }
      set { this.hardwareVersion = value; }
    }

    /// <summary>
    /// <para>Gets or sets the accessory type.</para>
    /// </summary>
    public ushort AccessoryType
    {
      get { return this.accessoryType; }
      set { this.accessoryType = value; }
    }

    /// <summary>
    /// <para>Returns an array of data representing this instance.</para>
    /// </summary>
    /// <returns></returns>
    public byte[] GetBytes()
    { 
      byte[] array = new byte[RecordSize];

      using (BinaryWriter writer = new BinaryWriter(new MemoryStream(array, true)))
      {
        writer.Write(DbMagicHeader);
        writer.Write(this.internalIdNumber);
        writer.Write(this.hardwareVersion);
        writer.Write(this.accessoryType);

        // The reserved bytes stay zero from the new array; 4+4+2+2+32+4 = 48.
        writer.BaseStream.Seek(32, SeekOrigin.Current);

        writer.Write(DbMagicFooter);

        writer.Flush();
      }

      return array;
    }
  }
}
