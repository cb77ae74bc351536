/*
 * Holds byte enums for WACP: the transport channel a battery state is read from, the outcome of a
 * relay transfer and a licence status. None of them set explicit values, so each counts up from 0
 * in declaration order.
 */
using System.Linq;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types
{
  /// <summary>
  /// WACP channel the battery state is read from
  /// </summary>
  public enum WacpTransportChannel : byte
  {
    Beacon_Response,
    Spontaneous,
    Paging,
    Scanning,
    Inband,

    /// <summary>
    /// Values continue after Inband (4): Usb is 5 and ElrotoCommunicationLayer is 6.
    /// </summary>
    Usb,
    ElrotoCommunicationLayer
  }

  public enum WacpRelayStatus : byte
  {
    e_transfer_failed,
    e_transfer_complete,
    e_transfer_timed_out_in_stack,
    e_transfer_relay_start_in_progress,
    e_transfer_timed_out_in_relay,
    e_transfer_relay_already_started,
    e_transfer_relay_already_stopped,
    e_transfer_relay_unexpected_answer_received,
    e_transfer_relay_unexpected_time_out_received
  };

  public enum LicenceStatusInfo : byte
  { 
    NotInstalled,
    Installed, 
    Locked, 
    Booked,
    Pending
  }
}
