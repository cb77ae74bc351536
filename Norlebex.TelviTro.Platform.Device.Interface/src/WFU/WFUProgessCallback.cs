/*
 * Defines the progress callback that receives a uint completion percentage and a message.
 */
using System.Timers;
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU
{
  public delegate void WFUProgressCallback(uint currentProgressPercentage, string message);
}
