/*
 * Puts the device into basic mode by writing zero to its "menuLevel" configuration item on a
 * worker thread. It reports Error if the device has no configuration support, the item is missing
 * or the write fails.
 */
#region using directives

using System.Threading;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;

#endregion

namespace Norlebex.TelviTro.Platform.Tasks
{
    public class SetBasicMode : Task
  {
    private const string ItemName = "menuLevel";

    public SetBasicMode(ITaskEnvironment env)
        : base("Set inspiro to basic mode", env)
    {
    }

    /// <summary>
    /// Limits the task to production mode, where the base class default is TaskMode.All.
    /// </summary>
    public override TaskMode Mode
    {
      get { return TaskMode.Production; }
    }

    public override string StatusString
    {
      get
      {
        switch(Status)
        {
          case TaskStatus.Completed: return "Basic mode set";
          case TaskStatus.Running:   return "Setting inspiro to basic mode...";
          case TaskStatus.Error:     return "Error while setting inspiro to basic mode";
          default:                   return base.StatusString;
        }
      }
    }

    protected override void OnStart()
    {
      Thread t = new Thread(ErrorOnException(Run));
      t.Start();
    }

    private void Run()
    {
      IConfigurationClass device = Env.Device as IConfigurationClass;
      if (device == null)
      {
        Status = TaskStatus.Error;
        return;
      }

      ConfigItem item = ConfigItems.GetItem(device, ItemName);
      if (item == null)
      {
        Status = TaskStatus.Error;
        return;
      }

      // Zero is the value written for basic mode, and it is cast to byte so the item receives a
      // byte rather than an int.
      item.Value = (byte) 0;

      if (!device.WriteData(item))
      {
        Status = TaskStatus.Error;
        return;
      }

      Status = TaskStatus.Completed;
    }
  }
}
