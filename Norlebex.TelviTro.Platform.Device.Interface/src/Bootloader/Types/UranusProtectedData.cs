using System;
using System.IO;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types
{
  /// <summary>
  /// <para>This class represents the Protected Data used by the Uranus.</para>
  /// </summary>
  public class UranusProtectedData
  {
    /// <summary>
    /// <para>The size of the data in bytes.</para>
    /// </summary>
    public const uint RecordSize = 48;

    /// <summary>
    /// Same layout as the Saturn record: header at 0, fields up to 26, reserved bytes to 44, footer
    /// at 44.
    /// </summary>
    private const uint DbMagicHeader = 0xA22AA22A;
    private const uint DbMagicFooter = 0x0EE00EE0;

    private uint internalIdNumber;
    private ushort hardwareVersion;
    private ushort accessoryType;
    private uint vcoTrimFactor1;
    private uint vcoTrimFactor2;
    private uint startUpConfig;
    private ushort rtcPrescaler;
    private bool valid;

    /// <summary>
    /// <para>Initializes a new instance of the <see cref="UranusProtectedData" /> class.</para>
    /// </summary>
    public UranusProtectedData()
    {
      // Defaults for a new record. Fields not set here stay zero, and the record counts as valid
      // because GetBytes always writes both markers.
      this.internalIdNumber = 0xF00FF00F;
      this.accessoryType = 0x0035;
      this.rtcPrescaler = 0x8000;
      this.valid = true;
    }

    /// <summary>
    /// <para>Initializes a new instance of the <see cref="UranusProtectedData" /> class based on the given data array.</para>
    /// </summary>
    /// <param name="data">Data array to initialize with.</param>
    /// <exception cref="ArgumentException">Data array is too short.</exception>
    public UranusProtectedData(byte[] data)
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
        this.vcoTrimFactor1 = reader.ReadUInt32();
        this.vcoTrimFactor2 = reader.ReadUInt32();
        this.startUpConfig = reader.ReadUInt32();
        this.rtcPrescaler = reader.ReadUInt16();

        // Skips reserved bytes 26..43. Keep this in step with the seek in GetBytes.
        reader.BaseStream.Seek(18, SeekOrigin.Current);

        uint magicFooter = reader.ReadUInt32();

        // Wrong markers do not throw; the fields are still loaded and only IsValid reports the
        // mismatch.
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
    /// <para>Gets or sets the VCO trim factor #1.</para>
    /// </summary>
    public uint VcoTrimFactor1
    {
      get { return this.vcoTrimFactor1; }
      set { this.vcoTrimFactor1 = value; }
    }

    /// <summary>
    /// <para>Gets or sets the VCO trim factor #2.</para>
    /// </summary>
    public uint VcoTrimFactor2
    {
      get { return this.vcoTrimFactor2; }
      set { this.vcoTrimFactor2 = value; }
    }

    /// <summary>
    /// <para>Gets or sets the startup configuration.</para>
    /// </summary>
    public uint StartupConfig
    {
      get { return this.startUpConfig; }
      set { this.startUpConfig = value; }
    }

    /// <summary>
    /// <para>Gets or sets the RTC prescaler.</para>
    /// </summary>
    public ushort RtcPrescaler
    {
      get { return this.rtcPrescaler; }
      set { this.rtcPrescaler = value; }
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
        writer.Write(this.vcoTrimFactor1);
        writer.Write(this.vcoTrimFactor2);
        writer.Write(this.startUpConfig);
        writer.Write(this.rtcPrescaler);

        // The reserved bytes stay zero in the new array, and the footer lands at 44..47.
        writer.BaseStream.Seek(18, SeekOrigin.Current);

        writer.Write(DbMagicFooter);

        writer.Flush();
      }

      return array;
    }
  }
}
