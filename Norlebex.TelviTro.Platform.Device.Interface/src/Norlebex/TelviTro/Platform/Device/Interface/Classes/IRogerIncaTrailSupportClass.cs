/*
 * Declares display and beam commands. Each takes byte arguments and returns a success flag, along
 * with a device status byte through a ref parameter.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;

namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    public interface IRogerIncaTrailSupportClass
    {
        bool WriteImageID(byte imageID, ref byte status);
        bool ModifySection(byte sectionID, byte action, ref byte status);
        bool ClearAll(ref byte status);
        bool SetBrightness(byte brightnessLevel, ref byte status);
        bool SelectBeam(byte beamID, ref byte status);
    }
}
