/*
 * Presents data read from a device. The product, serial number, firmware and hardware values are
 * read-only, while the client name and first name can be edited. Flags tell which client fields
 * are present and whether the client info can be edited.
 */
using System.ComponentModel;
using Norlebex.Chinook.UiFramework.Common;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows
{
    public interface IDeviceDataInfo : IValidatable, INotifyPropertyChanged
    {
        string ProductName { get; }
        string SerialNumber { get; }
        string FirmwareVersion { get; }
        string HardwareVersion { get; }
        string ClientName { get; set; }
        string ClientFirstname { get; set; }
        bool HasClientName { get; }
        bool HasClientFirstName { get; }
        bool HasClientInfoEditable { get; }
    }
}
