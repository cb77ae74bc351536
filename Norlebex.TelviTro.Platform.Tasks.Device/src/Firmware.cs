/*
 * Immutable description of a firmware image: the device type it targets, its version, display
 * texts, a DLL generation and a database version. Fields are readonly and set only in the
 * constructors, and each shorter overload fills the missing fields with null for the texts and 0
 * for the numbers. The properties just return the stored fields.
 */
namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    public class Firmware
    {
        private readonly ushort _deviceType;
        private readonly FirmwareVersion _version;
        private readonly string _titleText;
        private readonly string _infoText;
        private readonly uint _dllGen;
        private readonly uint _databaseVersion;

        /// <summary>
        /// Leaves every field at its default: device type 0, Version null, both texts null and both
        /// numbers 0, so code reading Version must allow null.
        /// </summary>
        public Firmware()
        {
        }

        public Firmware(ushort deviceType, FirmwareVersion version)
        {
            _deviceType = deviceType;
            _version = version;
            _titleText = null;
            _infoText = null;
            _dllGen = 0;
            _databaseVersion = 0;
        }

        public Firmware(ushort deviceType, FirmwareVersion version, string titleText, string infoText)
        {
            _deviceType = deviceType;
            _version = version;
            _titleText = titleText;
            _infoText = infoText;
            _dllGen = 0;
            _databaseVersion = 0;
        }

        public Firmware(ushort deviceType, FirmwareVersion version, string titleText, string infoText, uint dllGeneration)
        {
            _deviceType = deviceType;
            _version = version;
            _titleText = titleText;
            _infoText = infoText;
            _dllGen = dllGeneration;
            _databaseVersion = 0;
        }

        /// <summary>
        /// Only overload that sets DatabaseVersion; the others leave it at 0, so a 0 can mean
        /// either that no value was supplied or a real value of 0.
        /// </summary>
        public Firmware(ushort deviceType, FirmwareVersion version, string titleText, string infoText, uint dllGeneration, uint databaseVersion)
        {
            _deviceType = deviceType;
            _version = version;
            _titleText = titleText;
            _infoText = infoText;
            _dllGen = dllGeneration;
            _databaseVersion = databaseVersion;
        }

        public ushort DeviceType
        {
            get { return _deviceType; }
        }

        public FirmwareVersion Version
        {
            get { return _version; }
        }

        public string TitleText
        {
            get { return _titleText; }
        }

        public string InfoText
        {
            get { return _infoText; }
        }

        public uint DllGeneration
        {
            get { return _dllGen; }
        }

        public uint DatabaseVersion
        {
            get { return _databaseVersion; }
        }
    }
}
