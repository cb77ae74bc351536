#region using statements

using System;
using System.Globalization;
using System.Threading;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;

#endregion

namespace Norlebex.TelviTro.Platform.Tasks
{
  /// <summary>
  /// Class to restore the serial number of an inspiro BTE hearing aid.
  /// </summary>
  public class RestoreSerialNumber : Task
  {
    ///<summary>
    ///Instance constructor.
    ///</summary>
    public RestoreSerialNumber(ITaskEnvironment env)
      : base("Write serial number", env)
    {
    }

    ///<summary>
    ///Instance constructor.
    ///</summary>
    public RestoreSerialNumber(ITaskEnvironmentWithGUI env)
      : base("Write serial number", env)
    {
    }

    /// <summary>
    /// Only one of EnvWithGUI and Env is set by the constructors, so Completed reports the serial
    /// number from whichever environment the task was built with.
    /// </summary>
    public override string StatusString
    {
      get
      {
        switch (Status)
        {
        case TaskStatus.Completed:
          if (EnvWithGUI != null)
          {
            return string.Format(CultureInfo.InvariantCulture, "Restored serial number: {0}", EnvWithGUI.SerialNumber);
          }
          else
          {
            return string.Format(CultureInfo.InvariantCulture, "Restored serial number: {0}",  Env.SerialNumber);
          }
        case TaskStatus.Running: return "Writing serial number...";
        case TaskStatus.Error:   return "Error while writing serial number";
        default:                 return base.StatusString;
        }
      }
    }

    protected override void OnStart()
    {
      // The write runs on its own thread, so Start returns at once. Callers see the outcome only
      // through Status changes, which are raised from this thread.
      Thread t = new Thread(ErrorOnException(Run));
      t.Start();
    }

    private void Run()
    {
      // Both branches do the same steps. They differ only in which environment supplies the device
      // and the serial number.
      if (EnvWithGUI != null)
      {
        IConfigurationClass device = EnvWithGUI.Device as IConfigurationClass;
        if (device == null)
        {
          Status = TaskStatus.Error;
          return;
        }

        // Check whether PSN has been set. If PSN equals none, corrupt or as delivered, do not restore SN
        // because the PSN must be computed by the algorithm from the SN.
        string serialNo = EnvWithGUI.SerialNumber;
        // A null or empty serial number, or this fixed literal, ends in Error before anything is
        // written to the device.
        if ( serialNo == null || serialNo.Length == 0 || serialNo.Equals("4711_0815"))
        {
          Status = TaskStatus.Error;
          return;
        }

        ConfigItem item = ConfigItems.GetItem(device, "elrotoSerialNumber");
        if (item == null)
        {
          Status = TaskStatus.Error;
          return;
        }

        // The value is only set on the local item here. Nothing reaches the hearing aid until
        // WriteData succeeds.
        item.Value = serialNo;

        if (!device.WriteData(item))
        {
          Status = TaskStatus.Error;
          return;
        }
      }
      else
      {
        IConfigurationClass device = Env.Device as IConfigurationClass;
        if (device == null)
        {
          Status = TaskStatus.Error;
          return;
        }

        // Check whether PSN has been set. If PSN equals none, corrupt or as delivered, do not restore SN
        // because the PSN must be computed by the algorithm from the SN.
        string serialNo = Env.SerialNumber;
        if (serialNo == null || serialNo.Length == 0 || serialNo.Equals("4711_0815"))
        {
          Status = TaskStatus.Error;
          return;
        }

        ConfigItem item = ConfigItems.GetItem(device, "elrotoSerialNumber");
        if (item == null)
        {
          Status = TaskStatus.Error;
          return;
        }

        item.Value = serialNo;

        if (!device.WriteData(item))
        {
          Status = TaskStatus.Error;
          return;
        }
      }
      // Reached only when every step succeeded, because each failure returns early with Error.
      Status = TaskStatus.Completed;
    }
  }

}
