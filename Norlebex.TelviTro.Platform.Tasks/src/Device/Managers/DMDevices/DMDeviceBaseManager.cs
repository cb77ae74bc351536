using System;
using System.Threading;
using System.Windows.Interop;

using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Types;
using Norlebex.TelviTro.Platform.Tasks.Device.Managers.DMDevices;

namespace Norlebex.TelviTro.Platform.Tasks.Device.Managers.DMDevices {
    /// <summary>
    /// Base class for the DM Application.
    /// </summary>
    public class DMDeviceBaseManager : IDisposable {
        #region Constants
        /// <summary>
        /// Monitoring gives up after four tries, while the other queries below use the larger
        /// default.
        /// </summary>
        protected const int MaxAttemptsForMonitoring = 4;
        protected const int DefaultMaxAttempts = 10;
        /// <summary>
        /// Pairing mode byte passed to the relay's Sync call; every Sync request uses this same
        /// mode.
        /// </summary>
        private const byte SyncPairingMode = 3;
        #endregion

        #region Private members

        /// <summary>
        /// Contains the Monitoring infos of the connected receiver.
        /// </summary>
        protected static MonitoringInfos _receiverInfos;

        /// <summary>
        /// Contains the ExtMonitoring infos of the connected receiver.
        /// </summary>
        protected static ExtMonitoringInfos _receiverExtInfos;

        /// <summary>
        /// Factory serial number
        /// </summary>
        protected static string _factorySerialNumber;
        #endregion

        #region Public Properties
        /// <summary>
        /// Contains the monitoring information of the receiver.         
        /// Note: In case of monitoring slave receivers, the status returned by WACP should be 129. In order to return the information the status should be set to 1.
        /// </summary>
        public MonitoringInfos DMReceiverInfos {
            get {
                int countAttempts = 0;
                bool success = false;
                byte status = 0;

                 // Cleared first so a failed or skipped query returns null rather than a value
                 // left over from an earlier call.
                 _receiverInfos = null;
                
                // The relay is started on demand, and a start failure is swallowed so the getter
                // returns null instead of throwing.
                success = RelayWACP.IsRelayStarted();
                if (!success) {
                    try {
                        success = RelayWACP.Start();
                    } catch (WACPRelayExceptions ex) {
                        var error = ex.Reason;
                    }

                    if (success) {
                        // Receiver needs some time to be ready
                        Thread.Sleep(2000);
                    }
                }

                // The loop also keeps retrying when the answer belongs to a different receiver
                // than ReceiverInternalID, but only up to MaxAttemptsForMonitoring.
                if (success) {

                    // Multiple attempts
                    while ((countAttempts < MaxAttemptsForMonitoring) &&
                           ((_receiverInfos == null) || (_receiverInfos.InternalID != ReceiverInternalID))) {
                        try {
                            _receiverInfos = RelayWACP.Monitoring (out status);

                            // if the MonitoringInfo is going to be reevaluated - invalidated the ExtMonitoring Too
                            _receiverExtInfos = null;
                            // The extended info and serial number are cached statics tied to the
                            // same receiver, so any fresh monitoring read drops them to force a
                            // re-query.
                            _factorySerialNumber = null;

                            // Check the validity of the monitoring info we got back
                            if (_receiverInfos != null) {
                                // The ID is adopted before the status check, so a rejected answer
                                // still updates ReceiverInternalID; the next loop test then
                                // compares against it.
                                ReceiverInternalID = _receiverInfos.InternalID;
                                // Only bit 0 of the status decides validity: 1 and 129 both pass,
                                // 128 does not.
                                if ((_receiverInfos != null) && (((_receiverInfos.Status & 1) != 1))) {
                                    _receiverInfos = null;
                                }
                            }
                            countAttempts++;
                        } catch (WACPMessageExceptions ex) {
                            switch (ex.Reason) {
                                case WACPMessageExceptions.Failure.MessageUnknown:
                                    // send another request
                                    break;
                                case WACPMessageExceptions.Failure.MessageUnsupported:
                                    // send another request
                                    break;
                                case WACPMessageExceptions.Failure.MessageProcessingError:
                                    // send another request
                                    break;
                                case WACPMessageExceptions.Failure.MessageInvalidPayload:
                                    break;
                            }
                            // Every failure path counts as an attempt, so the loop always ends
                            // after at most MaxAttemptsForMonitoring tries.
                            _receiverInfos = null;
                            countAttempts++;
                        } catch (Exception) {
                            _receiverInfos = null;
                            countAttempts++;
                        }
                    }
                }

                /// If the MonitoringInfo is available it means that the USB cable is connected.
                /// This means that previous values of USB data should be reevaluated.
                if (_receiverInfos != null)
                {
                    // A valid answer drops the cached WFU status so it is refreshed instead of
                    // reused.
                    _recvStatusInfoInWFU = null;
                }
                return _receiverInfos;
            }
        }

        /// <summary>
        /// Contains the extended monitoring information of the receiver.
        /// Note: In case of monitoring slave receivers, the status returned by WACP should be 129. In order to return the information the status should be set to 1.
        /// </summary>
        public ExtMonitoringInfos DMReceiverExtInfos {
            get {
                int countAttempts = 0;
                bool success = false;            

                // Like DMReceiverInfos, the cache is cleared on every read, so each access goes
                // back to the receiver.
                _receiverExtInfos = null;
                byte status = 0;

                success = RelayWACP.IsRelayStarted ();
                if (!success) {
                    try {
                        success = RelayWACP.Start ();
                    } catch (WACPRelayExceptions ex) {
                        var error = ex.Reason;
                    }

                    if (success) {
                        // Receiver needs some time to be ready
                        Thread.Sleep (2000);
                    }
                }

                // _receiverInfos is not refreshed here, so while it is null the condition stays
                // true and the loop runs all DefaultMaxAttempts even after a successful read; only
                // an earlier monitoring read lets it stop on the first good answer.
                if (success) {
                    // multiple attempts
                    while ((countAttempts < DefaultMaxAttempts) && 
                        ((_receiverExtInfos == null) || (_receiverInfos == null) || (_receiverExtInfos != null && (_receiverInfos.InternalID != ReceiverInternalID)))) {
                        
                        try {
                            if (_receiverExtInfos == null) {
                                // Guarded so a result already obtained is not requested again on
                                // later passes.
                                _receiverExtInfos = RelayWACP.ExtMonitoring (out status);
                            }
                            // Extended data just changed, so the cached serial number is dropped.
                            _factorySerialNumber = null;
                            countAttempts++;
                        } catch (WACPMessageExceptions ex) {
                            switch (ex.Reason) {
                                case WACPMessageExceptions.Failure.MessageUnknown:
                                    // send another request
                                    break;
                                case WACPMessageExceptions.Failure.MessageUnsupported:
                                    // send another request
                                    break;
                                case WACPMessageExceptions.Failure.MessageProcessingError:
                                    // send another request
                                    break;
                                case WACPMessageExceptions.Failure.MessageInvalidPayload:
                                    break;
                            }
                            _receiverExtInfos = null;
                            countAttempts++;
                        } catch (Exception) {
                            _receiverExtInfos = null;
                            countAttempts++;
                        }
                    } 
                }

                /// If the ExtMonitoringInfo is available it means that the USB cable is connected.
                /// This means that previous values of USB data should be reevaluated.
                if (_receiverExtInfos != null)
                {
                    // Same rule as DMReceiverInfos: any valid answer drops the cached WFU status.
                    _recvStatusInfoInWFU = null;
                }
                return _receiverExtInfos;
            }
        }

        /// <summary>
        /// Contains the factory serial number of the receiver.
        /// </summary>
        public string FactorySerialNumber {
            get {
                int countAttempts = 0;

                byte status = 0;

                // Cached serial is reused as long as it is non-empty; monitoring and extended
                // queries clear it. An empty string from the receiver counts as missing and
                // triggers another try.
                while ((countAttempts < DefaultMaxAttempts) && (string.IsNullOrEmpty (_factorySerialNumber))) {
                    try {
                        _factorySerialNumber = RelayWACP.GetFactorySerialNumber(out status);
                        countAttempts++;
                    } catch (WACPMessageExceptions ex) {
                        switch (ex.Reason) {
                            case WACPMessageExceptions.Failure.MessageUnknown:
                                // try again
                                _factorySerialNumber = null;
                                countAttempts++;
                                break;
                            case WACPMessageExceptions.Failure.MessageUnsupported:
                                // try again
                                _factorySerialNumber = null;
                                countAttempts++;
                                break;
                            case WACPMessageExceptions.Failure.MessageProcessingError:
                                // try again
                                _factorySerialNumber = null;
                                countAttempts++;
                                break;
                            case WACPMessageExceptions.Failure.MessageInvalidPayload:
                                _factorySerialNumber = null;
                                countAttempts++;
                                break;
                            default:
                                _factorySerialNumber = null;
                                countAttempts++;
                                break;
                            }
                    } catch (Exception) {
                        // try again
                        _factorySerialNumber = null;
                        countAttempts++;
                    }
                }
                // Null when all attempts failed; unlike the monitoring getters, the relay is not
                // started here.
                return _factorySerialNumber;
            }
        }
        #endregion

        #region Protected Members

        /// <summary>
        /// The relay that will communicate with the receiver.
        /// </summary>
        protected WACPRelay RelayWACP { get; set; }

        #endregion

        #region public static members

        /// <summary>
        /// Shared across all instances; the monitoring getters null it whenever the receiver
        /// answers.
        /// </summary>
        public static StatusInfo _recvStatusInfoInWFU { get; set; }

        /// <summary>
        /// The Internal ID of the connected receiver.
        /// </summary>
        protected static uint ReceiverInternalID { get; set; }
        #endregion

        #region Constructors

        /// <summary>
        /// Base constructor.
        /// </summary>
        /// <param name="relay">The WACP Relay.</param>
        /// <param name="receiverID">The Internal ID of the connected receiver.</param>
        /// <param name="recvInfo">the WFU data.</param>
        public DMDeviceBaseManager(WACPRelay relay, uint receiverID, StatusInfo recvInfo) {
            // Relay settings are applied only when a relay is given; with null, later relay calls
            // throw, and the monitoring getters do not catch the starting checks.
            RelayWACP = relay;
            ReceiverInternalID = receiverID;

            _recvStatusInfoInWFU = recvInfo;

            if (RelayWACP != null)
            {
                RelayWACP.TransportChannel = WacpTransportChannel.Usb;
                RelayWACP.CreatorTXCategory = CreatorTxCategories.TellUser;
                RelayWACP.MonitoringType = MonitoringTypes.Short;
                RelayWACP.AckRequest = true;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Called form disposable class. Triggers data clean up before the object is destroyed.
        /// </summary>
        public void Dispose() {
            try {
                // Failures while deleting the temporary folder are ignored so disposing never
                // throws.
                global::Norlebex.TelviTro.Platform.Device.Interface.Database.DeleteTemporaryFolder ();
            } catch (Exception) {
            }
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Compares the given firmware version with the DMReceiverInfo['s firmware version.
        /// </summary>
        /// <param name="version">The given firmware version (should respect a x.y.z. format).</param>
        /// <returns>
        /// -2 if the given parameters are invalid respectively the given version can not be parsed.
        /// 1 if the given version is greater than the DMReceiverInfo['s firmware version.
        /// -1 if the given version is smaller than the DMReceiverInfo['s firmware version.
        /// 0 if the DMReceiverInfo['s firmware version is equal to the given one.
        /// </returns>
        public int CompareVersionWith(string version) {
            // split given version
            string[] srcVersion = version.Split('.');
            
            // split device version
            MonitoringInfos receiverInfos = DMReceiverInfos;
            if (receiverInfos == null)
            {
                return -2;
            }
            string[] targetVersion = receiverInfos.FirmwareVersion.Split('.');
            
            // Despite the names, vers* hold the given version and srcVers* the receiver's one,
            // which gives the documented sign: given 2.1.0 against receiver 2.0.9 returns 1.
            byte versMaj, versMin;
            UInt16 versBuild;

            byte srcVersMaj, srcVersMin;
            UInt16 srcVersBuild;
            
            try
            {
                // parse given version
                versMaj = Convert.ToByte(srcVersion[0], System.Globalization.CultureInfo.InvariantCulture);
                versMin = Convert.ToByte(srcVersion[1], System.Globalization.CultureInfo.InvariantCulture);
                versBuild = Convert.ToUInt16(srcVersion[2], System.Globalization.CultureInfo.InvariantCulture);

                // parse target version
                srcVersMaj = Convert.ToByte(targetVersion[0], System.Globalization.CultureInfo.InvariantCulture);
                srcVersMin = Convert.ToByte(targetVersion[1], System.Globalization.CultureInfo.InvariantCulture);
                srcVersBuild = Convert.ToUInt16(targetVersion[2], System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (OverflowException)
            {
                // Overflow, non-numeric text, or fewer than three parts all map to -2. A null
                // version throws before this point; a null monitoring result returns -2 earlier.
                return -2;
            }
            catch (FormatException)
            {
                return -2;
            }
            catch (IndexOutOfRangeException)
            {
                return -2;
            }

            // Fields are compared in order major, minor, build; the first difference decides.
            if (versMaj > srcVersMaj)
            {
                return 1;
            }
            else if (versMaj < srcVersMaj)
            {
                return -1;
            }

            if (versMin > srcVersMin)
            {
                return 1;
            }
            else if (versMin < srcVersMin)
            {
                return -1;
            }

            if (versBuild > srcVersBuild)
            {
                return 1;
            }
            else if (versBuild < srcVersBuild)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Execute Reboot command to the receiver.
        /// </summary>
        /// <returns> Returns the information if execution is success or not.</returns>
        public bool Reboot()
        {
            byte status = 0;
            try
            {
                // Retries only while the relay returns false; an exception stops all retries and
                // reports false.
                bool success=false;
                for (int currentAttempt = 0; (currentAttempt < DefaultMaxAttempts) && (!success); currentAttempt++)
                {
                    success = RelayWACP.Reboot(out status);
                }

                if (success)
                {
                    // After a reboot the cached info no longer holds, so the next reads query the
                    // receiver again.
                    _receiverInfos = null;
                    _receiverExtInfos = null;
                }

                return success;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Sync receiver with a specific networkid
        /// </summary>
        /// <param name="networkID">the network id</param>
        /// <returns>Returns the information if execution is success or not.</returns>
        public bool Sync (uint networkID) {
            try {
                RelayWACP.CreatorTXCategory = CreatorTxCategories.TellUser;
                SyncInfos syncInfo = RelayWACP.Sync (SyncPairingMode, networkID);
                // The accepted codes form six groups of six: 0-5, 32-37, 128-133, 160-165, which
                // is the low values 0..5 with any combination of bits 0x20 and 0x80. Any other
                // status, or a null reply, counts as failure.
                bool isStatusOk = syncInfo != null && (syncInfo.Status == 128 ||
                                           syncInfo.Status == 129 ||
                                           syncInfo.Status == 130 ||
                                           syncInfo.Status == 131 ||
                                           syncInfo.Status == 132 ||
                                           syncInfo.Status == 133 ||
                                           syncInfo.Status == 0 ||
                                           syncInfo.Status == 1 ||
                                           syncInfo.Status == 2 ||
                                           syncInfo.Status == 3 ||
                                           syncInfo.Status == 4 ||
                                           syncInfo.Status == 5 ||
                                           syncInfo.Status == 160 ||
                                           syncInfo.Status == 161 ||
                                           syncInfo.Status == 162 ||
                                           syncInfo.Status == 163 ||
                                           syncInfo.Status == 164 ||
                                           syncInfo.Status == 165 ||
                                           syncInfo.Status == 32 ||
                                           syncInfo.Status == 33 ||
                                           syncInfo.Status == 34 ||
                                           syncInfo.Status == 35 ||
                                           syncInfo.Status == 36 ||
                                           syncInfo.Status == 37);

                if (isStatusOk) {
                    // Pairing changes the receiver's state, so the cached monitoring data is
                    // discarded.
                    _receiverInfos = null;
                    _receiverExtInfos = null;
                }
                return isStatusOk;
            } catch (Exception) {
                return false;
            }
        }

        #endregion
    }
}
