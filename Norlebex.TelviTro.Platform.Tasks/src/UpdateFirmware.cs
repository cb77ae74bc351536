/*
 * Downloads the environment's firmware image into an IFirmwareClass device on a worker thread. It
 * tracks a three-step counter and forwards download progress through a callback that refreshes the
 * Running status. Any failed check, or a false result from the download, ends the task with Error.
 */
#region using statements

using System.Globalization;
using System.Threading;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;

#endregion

namespace Norlebex.TelviTro.Platform.Tasks
{
  /// <summary>
  /// Task to update the firmware of an inspiro RITE hearing aid.
  /// </summary>
  public class UpdateFirmware : Task
  {
    #region members

    private string progressMessage;
    private uint progressPct;

    /// <summary>
    /// The step counter and its total are passed to DownloadFirmware, with the counter set to 1, 2
    /// and 3 as each check before the download passes.
    /// </summary>
    private int currentProgressStep;
    private int currentProgressTotalSteps;

    #endregion

    #region properties

    public override string StatusString
    {
      get
      {
        switch(Status)
        {
          case TaskStatus.Completed: return "Firmware updated";
          case TaskStatus.Running:   return progressMessage == null ? "Updating firmware..." :
            string.Format(CultureInfo.InvariantCulture, "{0}... {1}%", progressMessage, progressPct);
          case TaskStatus.Error:     return "Error while updating firmware";
          default:                   return base.StatusString;
        }
      }
    }

    #endregion

    #region constructors

    /// <summary>
    /// Instance constructor.
    /// </summary>
    public UpdateFirmware(ITaskEnvironment env)
      : base("Update firmware", env)
    {
    }

    #endregion

    #region task methods

    /// <summary>
    /// Starts the task.
    /// </summary>
    protected override void OnStart()
    {
      Thread t = new Thread(ErrorOnException(Run));
      t.Start();
    }

    /// <summary>
    /// Resets the task.
    /// </summary>
    protected override void OnReset()
    {
      // Clearing the message makes the next run show the generic running text until the first
      // progress report arrives.
      progressMessage = null;
    }

    /// <summary>
    /// Only a changed message or percentage reassigns Status, which raises StatusChanged so
    /// listeners read StatusString again.
    /// </summary>
    private void ProgressCallback(string message, uint percentageOfProgression)
    {
      if (message != progressMessage || percentageOfProgression != progressPct)
      {
        progressMessage = message;
        progressPct = percentageOfProgression;

        Status = TaskStatus.Running;
      }
    }

    /// <summary>
    /// Runs the task.
    /// </summary>
    private void Run()
    {
      IFirmwareClass device = Env.Device as IFirmwareClass;
      currentProgressStep = 1;
      currentProgressTotalSteps = 3;
      if (device == null)
      {
        Status = TaskStatus.Error;
        return;
      }

      currentProgressStep = 2;

      if (Env.FirmwareImage == null)
      {
        Status = TaskStatus.Error;
        return;
      }

      currentProgressStep = 3;
      // progressPct and currentProgressStep are passed by reference, so the download can change
      // them directly as well as through the callback.
      if (device.DownloadFirmware(Env.FirmwareImage, ProgressCallback, ref progressPct,
                                  ref currentProgressStep, currentProgressTotalSteps))
      {
        Status = TaskStatus.Completed;
        return;
      }
      else
      {
        Status = TaskStatus.Error;
        return;
      }
    }

    #endregion
  }
}
