/*
 * Provides static helpers that each send one display-control request to a WAPlink device and check
 * its confirmation. Every helper follows the same steps. It builds the request from the device's
 * handle and Id, writes the report and reads one reply. It then parses that reply into the
 * matching confirmation type, passing the device's CrcCheck. The result is true only when the
 * write succeeds and the reply is neither an error nor invalid.
 */
using System;

using Norlebex.TelviTro.Platform.Device.Devices.Common;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol;

namespace Norlebex.TelviTro.Platform.Device.Devices.Common
{
    internal static class WAPlinkDisplayControlImpl
    {
        /// <summary>
        /// Sends the image id in a write-image request. False means either the write failed or the
        /// confirmation was rejected.
        /// </summary>
        public static bool DisplayCtrlWriteImage(WAPlinkBaseDevice dev,
                                            byte imageID,
                                   ref  byte status)
        {
            // dev.Id is 0 when the device has no AccessoryInfo yet, so the request then carries id
            // 0.
            WriteImageReq request = new WriteImageReq(dev.HidDevice, dev.Id) { ImageId = imageID };

            // When the write fails, the method returns before reading, so no reply is taken off
            // the handle.
            if (!dev.HidDevice.Write(request.GetReportData()))
            {
                return false;
            }

            //
            // Getting Answer
            //
            WriteImageCfm answer = new WriteImageCfm(dev.HidDevice.Read(), dev.CrcCheck);
            // Both conditions must hold: IsError must be false and IsValid must be true. A reply
            // that fails either one makes the call return false.
            if ((answer == null) || (answer.IsError || !answer.IsValid))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends the section id and action byte unchanged. Their meaning is left to the request
        /// type and the device.
        /// </summary>
        public static bool DisplayCtrlModifySection(WAPlinkBaseDevice dev,
                                                    byte sectionID,
                                                    byte action,
                                                    ref byte status)
        {
            ModifySectionReq request = new ModifySectionReq(dev.HidDevice, dev.Id) { SectionId = sectionID, Action = action };

            if (!dev.HidDevice.Write(request.GetReportData()))
            {
                return false;
            }
            // The reply is read only after a successful write and is parsed with the device's
            // current CrcCheck setting.
            ModifySectionCfm answer = new ModifySectionCfm(dev.HidDevice.Read(), dev.CrcCheck);
            if ((answer == null) || (answer.IsError || !answer.IsValid))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The request carries only the handle and the device id, with no further fields.
        /// </summary>
        public static bool DisplayCtrlClearAll(WAPlinkBaseDevice dev,
                                               ref byte status)
        {
            ClearAllReq request = new ClearAllReq(dev.HidDevice, dev.Id);

            if (!dev.HidDevice.Write(request.GetReportData()))
            {
                return false;
            }
            ClearAllCfm answer = new ClearAllCfm(dev.HidDevice.Read(), dev.CrcCheck);
            if ((answer == null) || (answer.IsError || !answer.IsValid))
            {
                return false;
            }

            return true;
        }

        public static bool DisplayCtrlSetBrightness(WAPlinkBaseDevice dev,
                                                     byte brightnessLevel,
                                                     ref byte status)
        {
            // The brightness level is passed through without a range check here. Any limit is
            // enforced by the request type or the device.
            SetBrightnessReq request = new SetBrightnessReq(dev.HidDevice, dev.Id) { BrightnessLvl = brightnessLevel };

            if (!dev.HidDevice.Write(request.GetReportData()))
            {
                return false;
            }
            SetBrightnessCfm answer = new SetBrightnessCfm(dev.HidDevice.Read(), dev.CrcCheck);
            if ((answer == null) || (answer.IsError || !answer.IsValid))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends the beam id and applies the same write, read and validity checks as the other
        /// helpers.
        /// </summary>
        public static bool DisplayCtrlSelectBeam(WAPlinkBaseDevice dev,
                                                byte beamID,
                                                  ref byte status)
        {
            SelectBeamReq request = new SelectBeamReq(dev.HidDevice, dev.Id) { BeamId = beamID };

            if (!dev.HidDevice.Write(request.GetReportData()))
            {
                return false;
            }
            SelectBeamCfm answer = new SelectBeamCfm(dev.HidDevice.Read(), dev.CrcCheck);
            // A valid reply that is flagged as an error still returns false.
            if ((answer == null) || (answer.IsError || !answer.IsValid))
            {
                return false;
            }

            return true;
        }
    }
}
