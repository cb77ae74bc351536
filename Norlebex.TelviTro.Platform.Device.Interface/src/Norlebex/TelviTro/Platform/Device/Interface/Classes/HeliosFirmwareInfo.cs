/*
 * Carries a Helios version and identity: one-byte version, revision and minor revision, plus a
 * 32-bit device type and a 32-bit device unique ID, the same set of fields a GetVersionCfm packet
 * holds.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    public class HeliosFirmwareInfo
    {
        /// <summary>
        /// All values start at zero until set.
        /// </summary>
        public HeliosFirmwareInfo()
        {
            _version = 0;
            _revision = 0;
            _minor_revision = 0;
            _deviceType = 0;
            _deviceUID = 0;
        }

        public HeliosFirmwareInfo(byte version, byte revision, byte minorRevision, uint deviceType, uint deviceUniqueId)
        {
            _version = version;
            _revision = revision;
            _minor_revision = minorRevision;
            _deviceType = deviceType;
            _deviceUID = deviceUniqueId;
        }

        public byte _version { get; set; }
        public byte _revision { get; set; }
        public byte _minor_revision { get; set; }
        public uint _deviceType { get; set; }
        public uint _deviceUID { get; set; }
    }
}
