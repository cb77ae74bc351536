using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types
{
  /// <summary>
  /// <para>One [taskNN] section of a firmware INI file, as read by IniFileTaskCollection.</para>
  /// </summary>
  public class IniFileTask
  {
    public IniFileTask(String typeName, String taskName, String fileName, String dirName, uint offset, String versionName)
    {
      this.TypeName = typeName;
      this.TaskName = taskName;
      this.FileName = fileName;
      this.DirName = dirName;
      this.Offset = offset;
      this.VersionName = versionName;
    }

    /// <summary>
    /// <para>Value of type=, for example flashWrite.</para>
    /// </summary>
    public String TypeName { get; private set; }

    /// <summary>
    /// <para>Value of symbol=.</para>
    /// </summary>
    public String TaskName { get; private set; }

    /// <summary>
    /// <para>Value of file=, relative to DirName.</para>
    /// </summary>
    public String FileName { get; private set; }

    /// <summary>
    /// <para>Directory of the INI file.</para>
    /// </summary>
    public String DirName { get; private set; }

    /// <summary>
    /// <para>Value of offset=.</para>
    /// </summary>
    public uint Offset { get; private set; }

    /// <summary>
    /// <para>Value of version=, for example 1.2.3.</para>
    /// </summary>
    public String VersionName { get; private set; }
  }
}
