using System;
using System.IO;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types
{
  /// <summary>
  /// <para>This class represents the Protected Data used by the DynSL: the first 0x1A bytes of the Uranus record layout.</para>
  /// </summary>
  public class DynSLProtectedData
  {
    /// <summary>
    /// <para>The size of the data in bytes.</para>
    /// </summary>
    public const uint RecordSize = 0x1A;

    private uint internalIdNumber;

    /// <summary>
    /// <para>Initializes a new instance of the <see cref="DynSLProtectedData" /> class based on the given data array.</para>
    /// </summary>
    /// <param name="data">Data array to initialize with.</param>
    /// <exception cref="ArgumentException">Data array is too short.</exception>
    public DynSLProtectedData(byte[] data)
    {
      if (data.Length < RecordSize)
      {
        throw new ArgumentException("data array too short");
      }

      using (BinaryReader reader = new BinaryReader(new MemoryStream(data, false)))
      {
        // Skips the magic header.
        reader.ReadUInt32();
        this.internalIdNumber = reader.ReadUInt32();
      }
    }

    /// <summary>
    /// <para>Gets the internal ID number.</para>
    /// </summary>
    public uint InternalIdNumber
    {
      get { return this.internalIdNumber; }
    }
  }
}
