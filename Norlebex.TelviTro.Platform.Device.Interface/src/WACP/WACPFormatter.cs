/*
 * Declares internal delegate shapes that yield a WACPMessage, one taking no input and one built
 * from a list of bytes.
 */
using System.Collections.Generic;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP
{
  internal delegate Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol.WACPMessage CreateMessage();

  internal delegate Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol.WACPMessage FromBuffer(List<byte> buffer);
}
