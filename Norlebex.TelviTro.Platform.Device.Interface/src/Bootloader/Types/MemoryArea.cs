namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types
{
  /// <summary>
  /// <para>This class represents a memory area inside the Ecg device.</para>
  /// </summary>
  public class MemoryArea
  {
    private string name;
    private uint startAddress;
    private uint endAddress;
    private bool secure;

    /// <summary>
    /// <para>Creates a new instance of a memory area object.</para>
    /// </summary>
    /// <param name="name">The name of the memory area.</param>
    /// <param name="startAddress">Baseaddress to the memory area.</param>
    /// <param name="endAddress">Last address of the memory area.</param>
    /// <param name="secure">Indicate if the memory area have permissions for write access or not.</param>
    public MemoryArea(string name, uint startAddress, uint endAddress, bool secure = false)
    {
      // Values are stored as given. Nothing checks that the start address is at or below the end
      // address.
      this.name = name;
      this.startAddress = startAddress;
      this.endAddress = endAddress;
      this.secure = secure;
    }

    /// <summary>
    /// <para>
    /// <para>Gets the name of the memory area.</para>
    /// </para>
    /// </summary>
    /// <value>
    /// <para>
    /// <para>The name of the memory area.</para>
    /// </para>
    /// </value>
    public string Name
    {
      get { return this.name; }
    }

    /// <summary>
    /// <para>
    /// <para>Gets the startAddress of the memory area.</para>
    /// </para>
    /// </summary>
    /// <value>
    /// <para>
    /// <para>The start address of the memory area.</para>
    /// </para>
    /// </value>
    public uint StartAddress
    {
      get { return this.startAddress; }
    }

    /// <summary>
    /// <para>
    /// <para>Gets the endAddress of the memory area.</para>
    /// </para>
    /// </summary>
    /// <value>
    /// <para>
    /// <para>The end address of the memory area.</para>
    /// </para>
    /// </value>
    public uint EndAddress
    {
      // An inclusive address, so the area covers EndAddress - StartAddress + 1 bytes; for example,
      // 0x1000..0x1FFF is 4096 bytes.
      get { return this.endAddress; }
    }

    /// <summary>
    /// <para>
    /// <para>Gets the information about the permission of the memory area.</para>
    /// </para>
    /// </summary>
    /// <value>
    /// <para>
    /// <para>Indicate if the memory area have permissions for write access or not.</para>
    /// </para>
    /// </value>
    public bool Secure
    {
      get { return this.secure; }
    }
  }
}
