/*
 * Immutable snapshot of a device's serial number, hardware version and client name fields; every
 * setter is private, so only the constructor sets the values.
 */
namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    public class DeviceData
    {
        public string SerialNumber { get; private set; }
        public HardwareVersion HardwareVersion { get; private set; }
        public string ClientName { get; private set; }
        public string ClientFirstname { get; private set; }
        public bool ClientNamesExist { get; private set; }
        public bool ClientFirstNameExists { get; private set; }
        public bool ClientInfoIsEditable { get; private set; }

        /// <summary>
        /// Stores each argument as given; the existence and editability flags are not derived from
        /// or checked against the name strings, so callers must keep them consistent.
        /// </summary>
        public DeviceData(string serialNumber, HardwareVersion hardwareVersion, string clientName, string clientFirstname, bool clientNamesExist, bool clientFirstNameExists, bool clientInfoIsEditable)
        {
            SerialNumber = serialNumber;
            HardwareVersion = hardwareVersion;
            ClientName = clientName;
            ClientFirstname = clientFirstname;
            ClientNamesExist = clientNamesExist;
            ClientFirstNameExists = clientFirstNameExists;
            ClientInfoIsEditable = clientInfoIsEditable;
        }
    }
}
