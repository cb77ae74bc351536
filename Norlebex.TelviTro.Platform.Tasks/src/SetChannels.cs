/*
 * Programs the device's channel table from an ordered list of channel names, taken either from a
 * band dialog or from task parameters. Each name is resolved against ChannelProvider.Channels, the
 * matching Channel is written to the numbered items "channel_0", "channel_1" and so on, and
 * "currentChannel" is then set to zero. The work runs on a worker thread started by OnStart. It
 * stops with Error at the first failed lookup or write, and any slots already written stay
 * written.
 */
#region using statements

using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Channels;
using Norlebex.TelviTro.Platform.Tasks.GUIControls;

#endregion

namespace Norlebex.TelviTro.Platform.Tasks
{
  /// <summary>
  /// Carries the channel names used when the task runs without a GUI environment, and their order
  /// decides which numbered slot each name lands in.
  /// </summary>
  public class SetChannels_params
  {
    public string[] _selectedchannels;
  }

  /// <summary>
  /// Task to set the frequency channels of an inspiro BTE hearing aid.
  /// </summary>
  public class SetChannels : Task
  {
    /// <summary>
    /// Holds the list chosen by the current run, and each run assigns it before reading it.
    /// </summary>
    private string[] selectedchannels;

    #region constants

    private const string ItemNameCurrentChannel = "currentChannel";
    /// <summary>
    /// Formatted with the zero-based position in the list, so the third name goes to "channel_2".
    /// </summary>
    private const string ItemNameChannelTemplate = "channel_{0}";

    #endregion

    #region constructors

    ///<summary>
    ///Instance constructor.
    ///</summary>
    public SetChannels(ITaskEnvironment env)
      : base("Set Channels", env)
    {
    }

    ///<summary>
    ///Instance constructor.
    ///</summary>
    public SetChannels(ITaskEnvironmentWithGUI env)
      : base("Set Channels", env)
    {
    }

    #endregion

    #region properties

    /// <summary>
    /// Restricts the task to the embedded-firmware mode flag, where the base class default is
    /// TaskMode.All.
    /// </summary>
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
          case TaskStatus.Completed: return "Channels changed";
          case TaskStatus.Running: return "Setting Channels...";
          case TaskStatus.Error: return "Error while setting channels";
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
    /// <summary>
    /// Thirty-three H-band names written in this order, so "H01" fills slot 0 and "H79" fills slot
    /// 32.
    /// </summary>
    public static readonly string[] channelNamesH = 
      new string[] 
      {
        "H01", "H02", "H03", "H04", "H05",
        "H06", "H07", "H08", "H09", "H10",
        "H11", "H12", "H13", "H14", "H15",
        "H16", "H17", "H18", "H19", "H20",
        "H27", "H30", "H33", "H42", "H44",
        "H45", "H46", "H57", "H59", "H67",
        "H77", "H78", "H79"
      };

    /// <summary>
    /// Twenty-seven N-band names, so "N01" lands in slot 0 and "N80" in slot 26.
    /// </summary>
    public static readonly string[] channelNamesN = 
      new string[] 
      {
        "N01", "N02", "N04", "N05", "N08",
        "N09", "N12", "N13", "N16", "N17",
        "N18", "N52", "N55", "N57", "N60",
        "N61", "N62", "N64", "N65", "N68",
        "N69", "N72", "N73", "N76", "N77",
        "N79", "N80"
      };

    private void Run()
    {
      if (EnvWithGUI != null)
      {
        IConfigurationClass device = EnvWithGUI.Device as IConfigurationClass;
        if (device == null)
        {
          Status = TaskStatus.Error;
          return;
        }

        IList<Channel> channels = ChannelProvider.Channels;

        using (SelectBand form = new SelectBand())
        {
          // Yes selects the N band, and any other result, including closing the dialog, falls back
          // to the H band.
          if (form.ShowDialog() == DialogResult.Yes)
          {
            selectedchannels = channelNamesN;
          }
          else
          {
            selectedchannels = channelNamesH;
          }
        }


        int index = 0;
        // index goes up only after a successful write, so slot numbers run without gaps from 0 to
        // the list length minus one.
        foreach (string channelstring in selectedchannels)
        {
          // Find channel
          Channel channel = null;
          // A linear search takes the first channel whose ChannelString matches exactly, and a
          // name with no match ends the whole run with Error.
          foreach (Channel lChannel in channels)
            if (lChannel.ChannelString == channelstring)
            {
              channel = lChannel;
              break;
            }

          if (channel == null)
          {
            Status = TaskStatus.Error;
            return;
          }

          ConfigItem item = ConfigItems.GetItem(device, string.Format(ItemNameChannelTemplate, index));
          if (item == null)
          {
            Status = TaskStatus.Error;
            return;
          }

          item.Value = channel;

          if (!device.WriteData(item))
          {
            Status = TaskStatus.Error;
            return;
          }

          ++index;
        }

        // Set current selected channel to index 0 (first channel of all selected channels)
        ConfigItem currentChannel = ConfigItems.GetItem(device, ItemNameCurrentChannel);
        if (currentChannel == null)
        {
          Status = TaskStatus.Error;
          return;
        }

        // Zero selects slot 0, the first name in the chosen list, and this is written only after
        // every slot has been written.
        currentChannel.Value = (byte) 0;

        if (!device.WriteData(currentChannel))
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

        // Without a GUI the list comes from the environment's task parameters, so no dialog is
        // shown and the order of the parameters sets the slot numbers.
        selectedchannels = Env.TParams.setchannels_params._selectedchannels;

        IList<Channel> channels = ChannelProvider.Channels;

        int index = 0;
        foreach (string channelstring in selectedchannels)
        {
          // Find channel
          Channel channel = null;
          foreach (Channel lChannel in channels)
            if (lChannel.ChannelString == channelstring)
            {
              channel = lChannel;
              break;
            }

          if (channel == null)
          {
            Status = TaskStatus.Error;
            return;
          }

          ConfigItem item = ConfigItems.GetItem(device, string.Format(ItemNameChannelTemplate, index));
          if (item == null)
          {
            Status = TaskStatus.Error;
            return;
          }

          item.Value = channel;

          if (!device.WriteData(item))
          {
            Status = TaskStatus.Error;
            return;
          }

          ++index;
        }

        // Set current selected channel to index 0 (first channel of all selected channels)
        ConfigItem currentChannel = ConfigItems.GetItem(device, ItemNameCurrentChannel);
        if (currentChannel == null)
        {
          Status = TaskStatus.Error;
          return;
        }

        currentChannel.Value = (byte) 0;

        if (!device.WriteData(currentChannel))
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
