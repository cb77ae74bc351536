/*
 * Defines the callback signature that receives a WACP command ID and its frame bytes.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP
{
  public delegate void LogCommand(byte commandID, byte[] frame);
}
