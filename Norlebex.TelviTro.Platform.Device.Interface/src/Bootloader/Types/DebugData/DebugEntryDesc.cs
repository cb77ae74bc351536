namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types.DebugData
{
  /// <summary>
  /// <para>This class representes a debug entry description, as defined in the Ecg software interface document.</para>
  /// </summary>
  public class DebugEntryDesc
  {
    /// <summary>
    /// <para>Get the name of the debug entry.</para>
    /// </summary>
    public string Name
    {
      get;
      set;
    }

    /// <summary>
    /// <para>Gets the description of the debug entry.</para>
    /// </summary>
    public string Description
    {
      get;
      set;
    }

    /// <summary>
    /// <para>Gets the (optional) formatter for a debug entry.</para>
    /// </summary>
    public DebugEntryFormatter Formatter
    {
      get;
      set;
    }

    /// <summary>
    /// <para>Returns a string that represents the current object.</para>
    /// </summary>
    /// <returns>A string that represents the current object.</returns>
    public override string ToString()
    {
      return Name;
    }
  }
}
