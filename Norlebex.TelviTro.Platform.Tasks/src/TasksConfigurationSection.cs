#region using statements

using System.Configuration;

#endregion

namespace Norlebex.TelviTro.Platform.Tasks
{

  /// <summary>
  /// Represents a section in the Tasks.dll.config configuration file.
  /// </summary>
  public class TasksConfigurationSection : ConfigurationSection
  {
    /// <summary>
    /// The property is optional. When it is absent, the string default "false" is converted to a
    /// bool, so the getter's cast still holds.
    /// </summary>
    [ConfigurationProperty("EmulateDeviceServices", DefaultValue = "false", IsRequired = false)]
    public bool EmulateDeviceServices
    {
      get { return (bool) base["EmulateDeviceServices"]; }
      set { base["EmulateDeviceServices"] = value; }
    }
  }

}
