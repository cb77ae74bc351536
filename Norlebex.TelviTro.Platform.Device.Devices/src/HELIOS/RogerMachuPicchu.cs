using System;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Devices.Common;

namespace Norlebex.TelviTro.Platform.Device.Devices.Helios
{
    /// <summary>
    /// Accessory model on the Helios device base that adds display control commands on top of the
    /// shared ping and synchronisation stop.
    /// </summary>
    public class RogerMachuPicchu : HeliosDevice, IRogerIncaTrailSupportClass
    {
        internal RogerMachuPicchu(HidDevice hidDevice)
            : base(hidDevice)
        {
            // Platform generation 2; the base class and command layers may branch on this value,
            // so it must match the hardware.
            platformGen = 2;
        }

        #region Members

        public override ElrotoDeviceType Type => ElrotoDeviceType.ROGER_MACHU_PICCHU;

        public override string TypeDescription => "Roger Machu Picchu";

        public override string ToString()
        {
            // Reads the serial number from AccessoryInfo, so the text depends on that info having
            // been filled in.
            return "Roger Machu Picchu " + AccessoryInfo.DeviceSerialNumber;
        }

        public bool StopSynchro()
        {
            return WAPlinkCommandImpl.StopSynchro(this);
        }

        public bool Ping()
        {
            // Default ping waits 1000 in the timeout unit and sends test value 0x13, the same pair
            // every model in this family uses.
            return Ping(1000, (byte)0x13);
        }

        public bool Ping(ushort timeout, byte testValue)
        {
            return WAPlinkCommandImpl.Ping(this, timeout, testValue);
        }

        /// <summary>
        /// Write Image ID, writes the data stored for the image in the image section.
        /// </summary>
        public bool WriteImageID(byte imageID, ref byte status)
        {
            // The device reports its own result in status; the bool return and the status byte are
            // separate outcomes to check.
            return WAPlinkDisplayControlImpl.DisplayCtrlWriteImage(this, imageID, ref status);
        }

        /// <summary>
        /// Modify Section, enables or disables a section of the display.
        /// </summary>
        public bool ModifySection(byte sectionID, byte action, ref byte status)
        {
            // The meaning of action is passed through unchanged to the display command layer.
            return WAPlinkDisplayControlImpl.DisplayCtrlModifySection(this, sectionID, action, ref status);
        }

        /// <summary>
        /// Clear All, clears all sections of the display.
        /// </summary>
        public bool ClearAll(ref byte status)
        {
            return WAPlinkDisplayControlImpl.DisplayCtrlClearAll(this, ref status);
        }

        /// <summary>
        /// Set Brightness, selects the brightness level of the overall display.
        /// </summary>
        public bool SetBrightness(byte brightnessLevel, ref byte status)
        {
            return WAPlinkDisplayControlImpl.DisplayCtrlSetBrightness(this, brightnessLevel, ref status);
        }

        /// <summary>
        /// Select Beam, selects the display beam.
        /// </summary>
        public bool SelectBeam(byte beamID, ref byte status)
        {
            // Like the other display calls, status is overwritten by the command layer with the
            // device's reply.
            return WAPlinkDisplayControlImpl.DisplayCtrlSelectBeam(this, beamID, ref status);
        }

        #endregion
    }
}
