/*
 * Updates a device's Bluetooth firmware on a worker thread through IBluetoothDfuClass. It skips
 * devices without Bluetooth support and, when embedded firmwares are used, devices whose running
 * version already matches the expected one. The image comes either from the environment's DFUImage
 * or, in GUI mode without embedded firmwares, from a selection control that Init locks and DeInit
 * unlocks. Download progress flows back through ProgressCallback, which reassigns Running status
 * so StatusString can show the message and percentage.
 */
#region using statements

using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Tasks.GUIControls;
using Norlebex.TelviTro.Platform.Tasks.GUIControls.ControlProperties;

#endregion

namespace Norlebex.TelviTro.Platform.Tasks
{
  /// <summary>
  /// Class to update the bluetooth firmware of an inspiro hearing aid.
  /// </summary>
  public class UpdateBluetoothFirmware : Task, IDisposable
  {
    #region members

    /// <summary>
    /// Created only by the GUI constructor, so it stays null with a plain environment, and Dispose
    /// releases it.
    /// </summary>
    private BluetoothFirmwareImageControl imageCtrl;
    private FileInfo firmwareImage;
    /// <summary>
    /// Null until the first progress report and again after Reset, which makes StatusString show
    /// its generic running text.
    /// </summary>
    private string progressMessage;
    private uint progressPct;
    /// <summary>
    /// Set when the device lacks Bluetooth support or already runs the expected version. It changes
    /// the completed text and is cleared by Reset.
    /// </summary>
    private bool skipped;

    #endregion

    #region constructors

    ///<summary>
    ///Instance constructor.
    ///</summary>
    public UpdateBluetoothFirmware(ITaskEnvironment env)
      : base("Update Bluetooth firmware", env)
    {
    }

    ///<summary>
    ///Instance constructor.
    ///</summary>
    public UpdateBluetoothFirmware(ITaskEnvironmentWithGUI envWithGUI, ref GUIControlsSettings lProperties)
      : base("Update Bluetooth firmware", envWithGUI)
    {
      this.imageCtrl = new BluetoothFirmwareImageControl(ref lProperties);
    }

    #endregion

    #region properties

    public override string StatusString
    {
      get
      {
        switch (Status)
        {
        case TaskStatus.Completed: return skipped ? "Bluetooth firmware update skipped" : "Bluetooth firmware updated";
          case TaskStatus.Running: return progressMessage == null ? "Updating Bluetooth firmware..." : 
            string.Format(CultureInfo.InvariantCulture, "{0}... {1}%", progressMessage, progressPct);
          case TaskStatus.Error: return "Error while updating Bluetooth firmware";
          default: return base.StatusString;
        }
      }
    }

    /// <summary>
    /// Priority 9 places the control among other embedded controls, where lower priorities show
    /// higher. No control is offered when firmware is embedded or when there is no GUI environment.
    /// </summary>
    public override ControlInfo Control
    {
      get
      {
        if (EnvWithGUI != null)
        {
          if (EnvWithGUI.UseEmbeddedFirmwares)
            return null;

          return new ControlInfo(imageCtrl, 9);
        }
        else
        {
          return null;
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

    protected override void OnReset()
    {
      progressMessage = null;
      this.skipped = false;
    }

    /// <summary>
    /// Runs only from Init while the task is pending. Returning false when no image is chosen makes
    /// Init fail, and disabling the control keeps the selection fixed until DeInit enables it
    /// again.
    /// </summary>
    protected override bool OnInit()
    {
      if (EnvWithGUI != null)
      {
        if (EnvWithGUI.UseEmbeddedFirmwares)
          return true;

        firmwareImage = imageCtrl.Image;
        if (firmwareImage == null)
          return false;

        imageCtrl.Enabled = false;
        return true;
      }
      else
      {
        return true;
      }
    }

    protected override bool OnDeInit()
    {
      if (EnvWithGUI != null)
      {
        firmwareImage = null;
        imageCtrl.Enabled = true;
        return true;
      }
      else
      {
        firmwareImage = null;
        return true;
      }
    }

    /// <summary>
    /// Only a change in message or percentage reassigns Status and raises StatusChanged, so two
    /// identical reports such as ("Writing", 40) raise the event once.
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

    private void Run()
    {
      if (EnvWithGUI != null)
      {
        IBluetoothDfuClass device = EnvWithGUI.Device as IBluetoothDfuClass;
        if (device == null)
        {
          Status = TaskStatus.Error;
          return;
        }

        if (!device.SupportBT())
        {
          skipped = true;
          Status = TaskStatus.Completed;
          return;
        }
        else
        {
          if (EnvWithGUI.UseEmbeddedFirmwares)
          {
            firmwareImage = EnvWithGUI.DFUImage;

            // get the running device version
            uint runningVersion = device.ReadBTFirmwareVersion();
            // Treats the value as major above bit 16, minor in the next 8 bits and build in the
            // low 8: 0x020103 gives 2, 1 and 3, compared as "2.1.3".
            uint major = (runningVersion / 0x10000);
            uint minor = ((runningVersion - (major * 0x10000)) / 0x100);
            uint build = runningVersion - (major * 0x10000) - (minor * 0x100);

            // This is an exact string match, so a DFUVersion written differently, such as with
            // leading zeros, counts as different and the download goes ahead.
            if (major + "." + minor + "." + build == EnvWithGUI.DFUVersion)
            {
              skipped = true;
              Status = TaskStatus.Completed;
              return;
            }
          }
        }

        // Reached without embedded firmwares or when the version differs. The image is whatever
        // was set before, and a null image ends with Error.
        if (firmwareImage == null)
        {
          Status = TaskStatus.Error;
          return;
        }

        // The boolean result decides Completed or Error, and an exception is turned into Error by
        // the wrapper applied in OnStart.
        if (device.DownloadBTFirmware(firmwareImage, ProgressCallback))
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
      else
      {
        IBluetoothDfuClass device = Env.Device as IBluetoothDfuClass;
        if (device == null)
        {
          Status = TaskStatus.Error;
          return;
        }

        if (!device.SupportBT())
        {
          skipped = true;
          Status = TaskStatus.Completed;
          return;
        }
        else
        {
          if (Env.UseEmbeddedFirmwares)
          {
            firmwareImage = Env.DFUImage;

            // get the running device version
            uint runningVersion = device.ReadBTFirmwareVersion();
            uint major = (runningVersion / 0x10000);
            uint minor = ((runningVersion - (major * 0x10000)) / 0x100);
            uint build = runningVersion - (major * 0x10000) - (minor * 0x100);

            if (major + "." + minor + "." + build == Env.DFUVersion)
            {
              skipped = true;
              Status = TaskStatus.Completed;
              return;
            }
          }
        }

        if (firmwareImage == null)
        {
          Status = TaskStatus.Error;
          return;
        }

        if (device.DownloadBTFirmware(firmwareImage, ProgressCallback))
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
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// A second call finds imageCtrl null and only repeats SuppressFinalize.
    /// </summary>
    public void Dispose()
    {
      if (imageCtrl != null)
      {
        imageCtrl.Dispose();
        imageCtrl = null;
      }

      GC.SuppressFinalize(this);
    }

    #endregion
  }

}
