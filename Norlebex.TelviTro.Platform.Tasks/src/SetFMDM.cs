/*
 * Writes an operating-mode byte to the device's "deviceMode" configuration item on a worker
 * thread. The byte comes from a dialog when a GUI environment is present, or from task parameters
 * otherwise. It is kept in a field so the completed status can name the mode.
 */
#region using statements

using System.Threading;
using System.Windows.Forms;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;
using Norlebex.TelviTro.Platform.Tasks.GUIControls;

#endregion

namespace Norlebex.TelviTro.Platform.Tasks
{
  public class SetFMDM_params
  {
    /// <summary>
    /// The byte is written to the device unchanged, and StatusString also names 0 as FM only and
    /// treats any other value as unknown.
    /// </summary>
    public byte _mode; // 1 = DM; 2 = FM+DM
  }

  /// <summary>
  /// Task to set the FM/DM switch of an inspiro BTE hearing aid.
  /// </summary>
  public class SetFMDM : Task
  {
    #region members

    private const string ItemName = "deviceMode";
    /// <summary>
    /// Remembers the value last chosen, which StatusString reads once the task completes.
    /// </summary>
    private byte mode;

    #endregion

    #region constructors

    ///<summary>
    ///Instance constructor.
    ///</summary>
    public SetFMDM(ITaskEnvironment env)
      : base("Set inspiro mode", env)
    {
    }

    ///<summary>
    ///Instance constructor.
    ///</summary>
    public SetFMDM(ITaskEnvironmentWithGUI env)
      : base("Set inspiro mode", env)
    {
    }

    #endregion

    #region properties

    public override TaskMode Mode
    {
      get { return TaskMode.EmbeddedFirmware; }
    }

    public override string StatusString
    {
      get
      {
        switch (Status)
        {
          case TaskStatus.Completed:
        // Maps the stored byte to text: only 0, 1 and 2 have names, so a parameter of 5 would
        // report "Unknown mode set (!)."
        switch (mode)
        {
          case 0: return "Mode set to FM only.";
          case 1: return "Mode set to DM only.";
          case 2: return "Mode set to DM+FM.";
          default: return "Unknown mode set (!).";
        }
          case TaskStatus.Running: return "Currently setting inspiro to an operating mode...";
          case TaskStatus.Error: return "Error while setting inspiro to an operating mode";
          default: return base.StatusString;
        }
      }
    }

    #endregion

    #region task methods

    protected override void OnStart()
    {
      Thread t = new Thread(ErrorOnException(Run));
      t.Start();
    }

    private void Run()
    {
      if (EnvWithGUI != null)
      {
        using (SelectMode form = new SelectMode())
        {
          // Yes gives 1 (DM only) and any other result gives 2 (DM+FM), so the dialog never
          // produces 0.
          mode = form.ShowDialog() == DialogResult.Yes ? (byte)1 : (byte)2;
        }

        IConfigurationClass device = EnvWithGUI.Device as IConfigurationClass;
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

        item.Value = mode;

        if (!device.WriteData(item))
        {
          Status = TaskStatus.Error;
          return;
        }
      }
      else
      {
        // The parameter byte is stored before the device check, so mode holds it even if a later
        // step fails.
        mode = Env.TParams.setfmdm_params._mode;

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

        item.Value = mode;

        if (!device.WriteData(item))
        {
          Status = TaskStatus.Error;
          return;
        }
      }

      Status = TaskStatus.Completed;
    }

    #endregion
  }

}
