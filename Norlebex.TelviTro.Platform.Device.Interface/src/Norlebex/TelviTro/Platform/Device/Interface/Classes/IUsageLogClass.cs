/*
 * Reads usage time records by start position and count from a WAPlink device, and erases them.
 */
using System.Collections.Generic;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Log;

namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
   public interface IUsageLogClass : IWAPlinkBaseClass
    {
       IList<UsageTimeRecord> GetUsageTimeLogs(int startPosition, int count);
       bool EraseUsageTimeLogs();
    }
}
