using System;
using System.Text;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP;

namespace Norlebex.TelviTro.Platform.Tasks.Device.Managers.DMDevices
{
    /// <summary>
    /// Base class for ALL DM devices (DMUSB,DSP and RDM).
    /// Each device instanciate its proper manager derived from this class
    /// </summary>
    public class DMDeviceOperatingManager : DMDeviceBaseManager
    {
        /// <summary>
        /// The relay and receiver ID go straight to the base class; the third base argument is
        /// always null here.
        /// </summary>
        public DMDeviceOperatingManager(WACPRelay relay, uint receiverID) : base(relay, receiverID, null)
        {
        }

        /// <summary>
        /// Set the new serial number of the receiver and read it back to make sure it has been set properly
        /// </summary>
        /// <param name="newSerialNumber">serial number to set</param>
        /// <returns>A boolean</returns>
        /// <exception cref="WACPOperationExceptions">internal error occured or device not found</exception>
        public bool SetSerialNumber(string newSerialNumber)
        {
            var setOk = false;
            // Filled by reference by the relay call, but its value is never read afterwards.
            byte nostatus = 0;

            try
            {
                setOk = RelayWACP.SetSerialNumber(newSerialNumber, out nostatus);
            }
            //Given well know thrown exceptions
            catch (WACPMessageExceptions ex)
            {
                // Maps each message-level failure to the matching operation failure, so callers
                // only have to catch WACPOperationExceptions. Unknown reasons become Failure.
                switch (ex.Reason)
                {
                    case WACPMessageExceptions.Failure.Failure:
                        throw new WACPOperationExceptions(WACPOperationExceptions.Failure.Failure, "WACP operation: an internal error occured.");
                    case WACPMessageExceptions.Failure.NoDevice:
                        throw new WACPOperationExceptions(WACPOperationExceptions.Failure.NoDevice, "WACP operation: the relay couldn't be detected.");
                    case WACPMessageExceptions.Failure.NoReply:
                        throw new WACPOperationExceptions(WACPOperationExceptions.Failure.NoReply, "WACP operation: the receiver didn't answer, or with a wrong format.");
                    case WACPMessageExceptions.Failure.WrongReply:
                        throw new WACPOperationExceptions(WACPOperationExceptions.Failure.WrongReply, "WACP operation: the receiver answered with an error status.");
                    default:
                        throw new WACPOperationExceptions(WACPOperationExceptions.Failure.Failure, "WACP operation: an internal error occured.");
                }
            }
            catch (Exception)
            {
                // Any other exception is swallowed. A false result can mean either a rejected
                // write or an unexpected error.
                return false;
            }

            return setOk;
        }

        /// <summary>
        /// Results of SetToServiceMode. NO_ERROR is the only success value.
        /// </summary>
        public enum SetToServiceModeErrorsEnum
        {
            NO_ERROR,
            WRITE_ERROR,
            SYNC_ERROR,
            ISRU_ERROR,
            INTERNAL_ERROR
        }

        /// <summary>
        /// Activate/Desactivate the service mode of the device.
        /// </summary>
        /// <param name="enable">true = service mode, false = normal mode</param>
        /// <param name="networkID">ID of the unit. Only for SmartCT/RIC. Otherwise should be 0.</param>
        /// <returns>SetToServiceModeErrorsEnum</returns>
        public SetToServiceModeErrorsEnum SetToServiceMode(bool enable, uint networkID)
        {
            byte nostatus = 0;

            try
            {
                // For SmartCT/RIC, a sync must be done before trying to activate service mode.
                // The networkID is mandatory, otherwise the sync won't work
                if (enable && !Sync(Convert.ToUInt32(networkID)))
                {
                    // The sync runs only when enabling. Disabling skips it, and a failed sync
                    // returns before anything is written.
                    return SetToServiceModeErrorsEnum.SYNC_ERROR;
                }

                // Set Service Mode
                if (!RelayWACP.SetServiceMode(enable == true ? (byte) 1 : (byte) 0, out nostatus))
                {
                    // A write refused by the relay returns here, before the caches below are
                    // cleared.
                    return SetToServiceModeErrorsEnum.WRITE_ERROR;
                }

                // The service mode infos have changed, so the receiver infos should be reseted
                // in order to update service mode infos.
                _receiverInfos = null;
                // Cleared only after a successful write, so the next read fetches the receiver
                // infos again and shows the new mode.
                _receiverExtInfos = null;

                return SetToServiceModeErrorsEnum.NO_ERROR;
            }
            //Given well know thrown exceptions
            catch (WACPMessageExceptions ex)
            {
                // NoReply and WrongReply both map to WRITE_ERROR. NoDevice maps to ISRU_ERROR.
                switch (ex.Reason)
                {

                    case WACPMessageExceptions.Failure.Failure:
                        {
                            // Internal Error
                            return SetToServiceModeErrorsEnum.INTERNAL_ERROR;
                        }
                    case WACPMessageExceptions.Failure.NoDevice:
                        {
                            // ISRU Error - impossible to get the active reyceiver ISRU (only for CS)
                            return SetToServiceModeErrorsEnum.ISRU_ERROR;
                        }
                    case WACPMessageExceptions.Failure.NoReply:
                        {
                            // Write Error
                            return SetToServiceModeErrorsEnum.WRITE_ERROR;
                        }
                    case WACPMessageExceptions.Failure.WrongReply:
                        {
                            // Write Error
                            return SetToServiceModeErrorsEnum.WRITE_ERROR;
                        }
                    default:
                        {
                            // Internal Error
                            return SetToServiceModeErrorsEnum.INTERNAL_ERROR;
                        }
                }
            }
            catch (Exception)
            {
                // Internal Error
                return SetToServiceModeErrorsEnum.INTERNAL_ERROR;
            }
        }

        /// <summary>
        /// Get the service mode of the device (active or not)
        /// </summary>
        /// <returns>True or false</returns>
        public bool IsInServiceMode()
        {
            try
            {
                // Any exception reads as "not in service mode", so false does not prove the mode
                // is off.
                return RelayWACP.GetServiceMode();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Gets if service mode is supported on this receiver.
        /// Note: if called on a receiver which does not support the Service Mode, 
        /// will return true, but will throw an exception if service mode should be activated
        /// </summary>
        /// <returns>True</returns>
        public bool IsServiceModeSupported()
        {
            // Returns true for every receiver. Callers only learn that service mode is unsupported
            // when SetToServiceMode fails.
            return true;
        }

        /// <summary>
        /// this method monitors the roger usbdevice to check if it is already listed in the relay database.
        /// if it is not then it is registered and an license is taken out if there is any to be handed out.
        ///  it returns the number of licences left as an out param.
        /// </summary>
        /// <param name="nbOfLicenses">0: roger device not licensed available licenses: 0; 1: roger device is licensed but does not have licenses to take out 2: no licenses left; 3: roger device is not licensed but there are still licenses available with which it can be licensed. available licenses: at least one</param>
        public void GetTransferrableRogerLicense(ref byte nbOfLicenses)
        {
            // Reset first, so the caller sees 0 if any of the calls below throws.
            nbOfLicenses = 0;
            byte nostatus = 0;

            try
            {
                //get receiver infos (includes/triggers relay sync)
                RelayWACP.Monitoring4License(out nostatus);
                //Get the number of licenses (for named user)
                var licenseIfno = RelayWACP.GetRogerLicenseInformation(out nostatus);
                nbOfLicenses = licenseIfno.LicenseStatus;
                // Only statuses 0 and 1 are passed through. Every other value is reported as 0.
                switch (licenseIfno.LicenseStatus)
                {
                    case 0:
                    case 1:
                        break;
                    default:
                        nbOfLicenses = 0;
                        break;
                }
                
            }
            catch (WACPMessageExceptions wacpExp)
            {
                StringBuilder sbDescription = new StringBuilder();

                // Each reason becomes a LicenseReadException. WrongReply has no case of its own
                // and falls into the default, LicenseNotReadable.
                switch (wacpExp.Reason)
                {
                    // internal error
                    case WACPMessageExceptions.Failure.Failure:
                        // The description is filled only when the relay exists. Otherwise the
                        // exception carries an empty message.
                        if (RelayWACP != null)
                        {
                            sbDescription.AppendFormat("Number of Roger license couldn't be read as there was an internal error. Relay details={0}",
                                RelayWACP.ToString());
                        }
                        throw new LicenseReadException(LicenseReadException.Failure.LicenseNotReadable, sbDescription.ToString());
                    // Receiver doesn't answer on the device
                    case WACPMessageExceptions.Failure.NoDevice:
                        if (RelayWACP != null)
                        {
                            sbDescription.AppendFormat("Number of Roger license couldn't be read as the relay doesn't answer. Relay details={0}",
                                RelayWACP.ToString());
                        }
                        throw new LicenseReadException(LicenseReadException.Failure.RelayCommunicationFailed, sbDescription.ToString());
                    // There is no answer
                    case WACPMessageExceptions.Failure.NoReply:
                        if (RelayWACP != null)
                        {
                            sbDescription.AppendFormat("Number of Roger license couldn't be read as there was no answer from receiver. Relay details={0}",
                                RelayWACP.ToString());
                        }
                        throw new LicenseReadException(LicenseReadException.Failure.DmCommFailed, sbDescription.ToString());
                    //Unknown trapped exception
                    default:
                        if (RelayWACP != null)
                        {
                            sbDescription.AppendFormat("Number of Roger license couldn't be read and an unknown exception has been trapped. Relay details={0}",
                                RelayWACP.ToString());
                        }
                        throw new LicenseReadException(LicenseReadException.Failure.LicenseNotReadable, sbDescription.ToString());

                }
            }
            catch (Exception Exp)
            {
                // This catch does not see the LicenseReadException thrown by the catch above,
                // since sibling catch blocks do not chain. The original exception survives only as
                // its Message text.
                StringBuilder sbDescription = new StringBuilder();

                if (RelayWACP != null)
                {
                    sbDescription.AppendFormat("Number of Roger license couldn't be read and an unknwon Exception has been trapped. Relay details={0}. Exception details='{1}'",
                        RelayWACP.ToString(), Exp.Message);
                }

                throw new LicenseReadException(LicenseReadException.Failure.LicenseNotReadable, sbDescription.ToString());
            }
        }
    }
}
