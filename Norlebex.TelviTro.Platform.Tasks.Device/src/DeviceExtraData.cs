/*
 * Immutable read result that adds a firmware version and a product name to the fields of
 * DeviceData; every setter is private, so only the constructor fixes the values.
 */
namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    public class DeviceExtraData
    {
        public string SerialNumber { get; private set; }
        public HardwareVersion HardwareVersion { get; private set; }
        public FirmwareVersion FirmwareVersion { get; private set; }
        public string ProductName { get; private set; }

        public string ClientName { get; private set; }
        public string ClientFirstname { get; private set; }
        public bool ClientNamesExist { get; private set; }
        public bool ClientFirstNameExists { get; private set; }
        public bool ClientInfoIsEditable { get; private set; }

        /// <summary>
        /// The parameter order puts firmwareVersion before hardwareVersion, unlike the property
        /// order, so positional callers must follow the parameters; the flags are stored as given
        /// and not derived from the names.
        /// </summary>
        public DeviceExtraData(string serialNumber, FirmwareVersion firmwareVersion, HardwareVersion hardwareVersion, string productName, string clientName, string clientFirstname, bool clientNamesExist, bool clientFirstNameExists, bool clientInfoIsEditable)
        {
            SerialNumber = serialNumber;
            HardwareVersion = hardwareVersion;
            FirmwareVersion = firmwareVersion;
            ProductName = productName;
            ClientName = clientName;
            ClientFirstname = clientFirstname;
            ClientNamesExist = clientNamesExist;
            ClientFirstNameExists = clientFirstNameExists;
            ClientInfoIsEditable = clientInfoIsEditable;
        }
    }
}
