/*
 * Sends WACP requests to a receiver through the relay function of an IWAPlink device, and turns
 * the WACP confirmations into result objects, booleans or exceptions. Each command serialises its
 * request and passes the bytes to Relay. Relay starts the relay on demand, wraps the bytes in a
 * WAPLink relay report, writes it to the HID device, polls for the relay confirmation and returns
 * the embedded WACP payload. ToWACPMessageCfm then picks a parser by the payload's first byte.
 * RelayStarted and DestAddress carry over from one call to the next. Relay raises
 * WACPRelayExceptions, the command methods turn these into WACPMessageExceptions, and the
 * multi-page Capture and Restore retry and raise WACPOperationExceptions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol;
using System.Text;
using System.Diagnostics;
using System.Threading;



namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP {
	/// <summary>
	/// Holds one device plus the link settings that every relayed request reads from the
	/// properties: transport channel, destination address, acknowledgement flag, categories and
	/// timeouts. Changing a property therefore affects every later command on the instance. Each
	/// command writes one report to the HID device and takes the next non-empty report it reads as
	/// the answer to that request.
	/// </summary>
	public class WACPRelay {
		/// <summary>
		/// Number maximum of attempts
		/// </summary>
		private const int MaxNumberOfTry = 20;

		/// <summary>
		/// Number maximum of restore attempts
		/// </summary>
		private const int MaxNumberOfRestoreOrCaptureAttempts = 5;

		/// <summary>
		/// Number of attempts to recv relay_cfm data when receiver sends && hangs
		/// </summary>
		private const int MaxNumberOfAttemptsToPollForRelayCfm = 6;

		/// <summary>
		/// Sleeping time between attempts
		/// </summary>
		private const int SleepingTime = 1;

		/// <summary>
		/// Relay status: request done
		/// </summary>
		private const byte RelayStatusDone = 1;

		/// <summary>
		/// Relay status: relay already started
		/// </summary>
		private const byte RelayStatusStartAlreadyDone = 5;

		/// <summary>
		/// Relay status: relay already stopped
		/// </summary>
		private const byte RelayStatusStopAlreadyDone = 6;

		/// <summary>
		/// Allowed TX category
		/// </summary>
		private static readonly IDictionary<CreatorTxCategories, byte[]> AllowedTXCategories = new Dictionary<CreatorTxCategories, byte[]> {
			{ CreatorTxCategories.Unknown,                   new byte[] { 0x27, 0x00, 0x00, 0x00, 0x00, 0x00} },
			{ CreatorTxCategories.CreatorSoundTechEVO,       new byte[] { 0x2f, 0x00, 0x00, 0x00, 0x00, 0x00} },
			{ CreatorTxCategories.CreatorSoundTechFlexBR,    new byte[] { 0x27, 0x00, 0x00, 0x00, 0x00, 0x00} },
			{ CreatorTxCategories.DFU,                       new byte[] { 0x0A, 0x00, 0x00, 0x00, 0x00, 0x00} },
			{ CreatorTxCategories.Binaural,                  new byte[] { 0x10, 0x00, 0x00, 0x00, 0x00, 0x00} },
			{ CreatorTxCategories.CreatorSoundTechIX_1R,     new byte[] { 0x27, 0x00, 0x00, 0x00, 0x00, 0x00} },
			{ CreatorTxCategories.Ida,                       new byte[] { 0x00, 0x04, 0x00, 0x00, 0x00, 0x00} },
			{ CreatorTxCategories.CreatorSoundTechUnderwater, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00} },
			{ CreatorTxCategories.CreatorSoundTechPED,       new byte[] { 0x27, 0x01, 0x00, 0x00, 0x00, 0x00} },
			{ CreatorTxCategories.BinauralTestbox,           new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00} },
			{ CreatorTxCategories.RcFw,                      new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00} },
			{ CreatorTxCategories.DmTools,                   new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00} },
		};

		/// <summary>
		/// Allowed RX category 
		/// </summary>
		private static readonly IDictionary<CreatorTxCategories, byte[]> AllowedRXCategories = new Dictionary<CreatorTxCategories, byte[]> {
			{ CreatorTxCategories.Unknown,                    new byte[] { 0x0b, 0x00, 0x00, 0x00, 0x00, 0x00} },
			{ CreatorTxCategories.CreatorSoundTechEVO,        new byte[] { 0x0b, 0x00, 0x00, 0x00, 0x00, 0x00} },
			{ CreatorTxCategories.CreatorSoundTechFlexBR,     new byte[] { 0x0b, 0x00, 0x00, 0x00, 0x00, 0x00} },
			{ CreatorTxCategories.DFU,                        new byte[] { 0x09, 0x00, 0x00, 0x00, 0x00, 0x00} },
			{ CreatorTxCategories.Binaural,                   new byte[] { 0x0e, 0x00, 0x00, 0x00, 0x00, 0x00} },
			{ CreatorTxCategories.CreatorSoundTechIX_1R,      new byte[] { 0x5f, 0x00, 0x00, 0x00, 0x00, 0x00} },
			{ CreatorTxCategories.Ida,                        new byte[] { 0x18, 0x00, 0x00, 0x00, 0x00, 0x00} },
			{ CreatorTxCategories.CreatorSoundTechUnderwater, new byte[] { 0x0a, 0x00, 0x00, 0x00, 0x00, 0x00} },
			{ CreatorTxCategories.CreatorSoundTechPED,        new byte[] { 0x0b, 0x00, 0x00, 0x00, 0x00, 0x00} },
			{ CreatorTxCategories.BinauralTestbox,            new byte[] { 0x20, 0x00, 0x00, 0x00, 0x00, 0x00} },
			{ CreatorTxCategories.RcFw,                       new byte[] { 0x18, 0x00, 0x00, 0x00, 0x00, 0x00} },
			{ CreatorTxCategories.DmTools,                    new byte[] { 0x40, 0x00, 0x00, 0x00, 0x00, 0x00} },
		};

		/// <summary>
		/// Maps a confirmation command id to a factory that parses a payload into the matching
		/// confirmation type. ToWACPMessageCfm casts each value to FromBuffer, so every entry must
		/// be a FromBuffer delegate. A command with no entry is wrapped as UnknownWACPMessage, and
		/// the 'as' casts in the command methods then give null. Keys must be distinct, because a
		/// duplicate key makes the collection initializer throw when the class is first used.
		/// </summary>
		private static readonly Dictionary<WACPCommand, Delegate> cfmDictionnary = new Dictionary<WACPCommand, Delegate>()
		{
			{ 
				WACPCommand.WACP_ERROR_CFM, // 0 
				new FromBuffer((b) => {
					// Each factory creates a new message object per call and gives it the whole
					// payload, command byte included, so parsed state is never shared between
					// answers. The fallbacks that re-read an unexpected answer 'as ErrorWACPCfm'
					// get a non-null result when the payload's first byte selects this entry.
					ErrorWACPCfm msg = new ErrorWACPCfm();
					msg.ReadFromBuffer(b);
					return msg;
				}) // 0 
			}, // 0
			{
				WACPCommand.WACP_SYNC_CFM, // 2
				new FromBuffer((b) => {
					SyncWACPCfm msg = new SyncWACPCfm();
					msg.ReadFromBuffer(b);
					return msg;
				}) // 2
			}, // 2
			{
				WACPCommand.WACP_GET_NET_CFM, // 5
				new FromBuffer((b) => {
					GetNetWACPCfm msg = new GetNetWACPCfm();
					msg.ReadFromBuffer(b);
					return msg;
				}) // 5
			}, // 5
			{
				WACPCommand.WACP_MONITORING_CFM, // 42,
				new FromBuffer((b) => {
					// Monitoring casts the result of this entry. Relay also checks this same
					// command id to decide when to copy the answering device's address into
					// DestAddress.
					MonitoringWACPCfm msg = new MonitoringWACPCfm();
					msg.ReadFromBuffer(b);
					return msg;
				}) // MonitoringWACPCfm
			}, // WACPCommand.WACP_MONITORING_CFM
			{
				WACPCommand.WACP_EXT_MONITORING_CFM, // 44,
				new FromBuffer((b) => {
					ExtMonitoringWACPCfm msg = new ExtMonitoringWACPCfm();
					msg.ReadFromBuffer(b);
					return msg;
				}) // ExtMonitoringWACPCfm
			}, // WACPCommand.WACP_EXT_MONITORING_CFM
			{ 
				WACPCommand.WACP_DRX_SET_EASYGAIN_CFM, 	// 50 
				new FromBuffer((b) => {
					DrxSetEasyGainWACPCfm msg = new DrxSetEasyGainWACPCfm();
					msg.ReadFromBuffer(b);
					return msg;
				}) 										// DrxSetEasyGainWACPCfm
			}, // WACPCommand.WACP_DRX_SET_EASYGAIN_CFM,
			{ 
				WACPCommand.WACP_DRX_GET_EASYGAIN_CFM, 	// 52 
				new FromBuffer((b) => {
					DrxGetEasyGainWACPCfm msg = new DrxGetEasyGainWACPCfm();
					msg.ReadFromBuffer(b);
					return msg;
				}) 										// DrxGetEasyGainWACPCfm
			}, // WACPCommand.WACP_DRX_GET_EASYGAIN_CFM
			{ 
				WACPCommand.WACP_DRX_SET_NAME_CFM, 		// 46 
				new FromBuffer((b) => {
					DrxSetNameWACPCfm msg = new DrxSetNameWACPCfm();
					msg.ReadFromBuffer(b);
					return msg;
				}) 										// DrxSetNameWACPCfm
			}, // WACPCommand.WACP_DRX_SET_NAME_CFM
			{ 
				WACPCommand.WACP_DRX_SET_CONFIG_CFM,   	// 48 
				new FromBuffer((b) => {
					DrxSetConfigWACPCfm msg = new DrxSetConfigWACPCfm();
					msg.ReadFromBuffer(b);
					return msg;
				}) 										// DrxSetConfigWACPCfm
			}, // WACPCommand.WACP_DRX_SET_CONFIG_CFM	
			{ 
				WACPCommand.WACP_DRX_SET_RLOAD_CFM,    	// 54 
				new FromBuffer((b) => {
					DrxSetRLoadWACPCfm msg = new DrxSetRLoadWACPCfm();
					msg.ReadFromBuffer(b);
					return msg;
				}) 										// DrxSetRLoadWACPCfm
			}, // WACPCommand.WACP_DRX_SET_RLOAD_CFM
			{ 
				WACPCommand.WACP_DRX_GET_RLOAD_CFM,    	// 56 
				new FromBuffer((b) => {
					DrxGetRLoadWACPCfm msg = new DrxGetRLoadWACPCfm();
					msg.ReadFromBuffer(b);
					return msg;
				}) 										// DrxGetRLoadWACPCfm
			}, // WACPCommand.WACP_DRX_GET_RLOAD_CFM
			{ 
				WACPCommand.WACP_GET_FACTORY_SERIAL_CFM, // 64, 
				new FromBuffer((b) => {
					GetFactorySerialWACPCfm msg = new GetFactorySerialWACPCfm();
					msg.ReadFromBuffer(b);
					return msg;
				}) // GetFactorySerialWACPCfm
			}, // WACPCommand.WACP_GET_FACTORY_SERIAL_CFM
			{ 
				WACPCommand.WACP_SET_SERVICE_MODE_CFM, 	// 34 
				new FromBuffer((b) => {
					SetServiceModeWACPCfm msg = new SetServiceModeWACPCfm();
					msg.ReadFromBuffer(b);
					return msg;
				}) 										// SetServiceModeWACPCfm
			}, // WACPCommand.WACP_SET_SERVICE_MODE_CFM
			{ 
				WACPCommand.WACP_CAPTURE_CFM,          	// 36 
				new FromBuffer((b) => {
					// Capture(byte, out byte) relies on this entry. The PageLen, PageIdentifier,
					// MaxPages and PageData it parses become the PageInfos that the multi-page
					// Capture stores.
					CaptureWACPCfm msg = new CaptureWACPCfm();
					msg.ReadFromBuffer(b);
					return msg;
				}) 										// CaptureWACPCfm
			}, // WACPCommand.WACP_CAPTURE_CFM
			{ 
				WACPCommand.WACP_RESTORE_CFM,          	// 38 
				new FromBuffer((b) => {
					// Restore(PageInfos, out byte) checks only the ProcessingStatus of this
					// confirmation.
					RestoreWACPCfm msg = new RestoreWACPCfm();
					msg.ReadFromBuffer(b);
					return msg;
				}) 										// RestoreWACPCfm 
			}, // WACPCommand.WACP_RESTORE_CFM,
			{ 
				WACPCommand.WACP_REBOOT_CFM,    		// 30 
				new FromBuffer((b) => {
					RebootWACPCfm msg = new RebootWACPCfm();
					msg.ReadFromBuffer(b);
					return msg;
				}) 										// RebootWACPCfm
			}, // WACPCommand.WACP_REBOOT_CFM
			{ 
				WACPCommand.WACP_SET_SERIAL_CFM,       	// 32 
				new FromBuffer((b) => {
					SetSerialWACPCfm msg = new SetSerialWACPCfm();
					msg.ReadFromBuffer(b);
					return msg;
				}) 										// SetSerialWACPCfm
			}, // WACPCommand.WACP_SET_SERIAL_CFM
			{ 
				WACPCommand.WACP_FACTORY_RESET_CFM, 	// 40 
				new FromBuffer((b) => {
					FactoryResetWACPCfm msg = new FactoryResetWACPCfm();
					msg.ReadFromBuffer(b);
					return msg;
				})														// FactoryResetWACPCfm
			}, // WACPCommand.WACP_FACTORY_RESET_CFM
			{ 
				WACPCommand.E_WACP_PING_CFM, // 62
				new FromBuffer((b) => {
					PingWACPCfm msg = new PingWACPCfm();
					msg.ReadFromBuffer(b);
					return msg;
				}) // PingWACPCfm
			}, // WACPCommand.E_WACP_PING_CFM
			{ 
				WACPCommand.WACP_SET_ENCRYPTION_KEY_CFM, // 59
				new FromBuffer((b) => {
					SetEncryptionKeyCfm msg = new SetEncryptionKeyCfm();
					msg.ReadFromBuffer(b);
					return msg;
				}) // SetEncryptionKeyCfm
			}, // WACPCommand.WACP_SET_ENCRYPTION_KEY_CFM
			{ 
				WACPCommand.WACP_MONITORING_CFM_4LICENSE_CFM, // 112
				new FromBuffer((b) => {
					Monitor4LicenseWACPCfm msg = new Monitor4LicenseWACPCfm();
					msg.ReadFromBuffer(b);
					return msg;
				}) // Monitor4LicenseWACPCfm
			}, // WACPCommand.WACP_MONITORING_CFM_4LICENSE_CFM
			{ 
				WACPCommand.WACP_GET_LICENSE_INFO_CFM, // 114
				new FromBuffer((b) => {
					GetLicenseInfoWACPCfm msg = new GetLicenseInfoWACPCfm();
					msg.ReadFromBuffer(b);
					return msg;
				}) // GetLicenseInfoWACPCfm
			} // WACPCommand.WACP_GET_LICENSE_INFO_CFM,
		};
		///<summary>
		/// device type from MonitoringInfos.DeviceType used to detect few device allowing to update their firmware version in XX.YY.ZZZZ
		/// defined by HearingAidDevice.RemoteC=0x432
		///</summary>
		private static readonly ushort devType_RemoteC = 0x432;

		///<summary>
		/// device type from MonitoringInfos.DeviceType used to detect few device allowing to update their firmware version in XX.YY.ZZZZ
		/// defined by HearingAidDevice.Remote2C=0x433
		///</summary>
		private static readonly ushort devType_Remote2C = 0x433;

		#region WACP commands

		/// <summary>
		/// Monitoring 
		/// </summary>
		/// <param name="errorCode">error coming from receiver - 0 if everyting is ok</param>
		/// <returns>information from monitoring</returns>
		public MonitoringInfos Monitoring(out byte errorCode) {
			// Builds the monitoring request from instance properties: the creator category as a
			// byte, the two six-byte category arrays looked up by that same category, and the
			// monitoring type. Both arrays are null when CreatorTXCategory has no entry in the
			// static tables. When they exist they are the arrays stored in those tables, not
			// per-call buffers.
			MonitoringWACPReq monitoringMessage = new MonitoringWACPReq();
			monitoringMessage.CreatorTxCategory = (byte)CreatorTXCategory;
			monitoringMessage.AllowedTxCategory = AllowedTxCategory;
			monitoringMessage.AllowedRxCategory = AllowedRxCategory;
			monitoringMessage.MonitoringType = (byte)MonitoringType;

			// Null dest Mac address, in case of relative
			DestAddress = null;

			// The one-byte starting value is never parsed, because every path through the try
			// either replaces it with Relay's result or throws from the catch.
			byte[] recvMsg = new byte[1];
			try {
				// DestAddress was cleared just above, so Relay sends an empty device address. When
				// the answer is a WACP_MONITORING_CFM, Relay stores the answering device's address
				// in DestAddress before returning, and that is the address copied into MacAddress
				// below.
				recvMsg = Relay(monitoringMessage.WriteToBuffer(new List<byte>()).ToArray());
			} catch (WACPRelayExceptions ex) {
				// Folds the relay failure reasons into three message-level reasons. Invalid
				// parameters, a relay that could not be started, and any reason not listed become
				// InternalError. A request that could not be written becomes MissingRelay, and
				// every RECV reason becomes ReceiverDoesntAnswerCorrectly. Start failures inside
				// Relay, other than its four bad-confirmation reasons, arrive here as
				// RECV_UnexpectedError. Only WACPRelayExceptions is caught, so other exception
				// types from the HID layer pass through unchanged.
				switch (ex.Reason) {
					case WACPRelayExceptions.Failure.WACPRelayException_INT_InvalidParameters:
					case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeStarted:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error.");

					case WACPRelayExceptions.Failure.WACPRelayException_SEND_RequestCouldNotBeSent:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_MissingRelay, "WACP msg: no answer from relay device.");

					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataWasntReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataIsEmpty:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataFormatIsInvalid:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedADeliveryFailure:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedATimeOutWhileWaitingAConfirmation:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_TimeoutAtRelayLevel:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedAnswerReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedTimeOutReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedError:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");

					default:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error. uncaught exception.");
				}
			}

			// A null recv msg means message couldn't been sent.
			if (recvMsg == null) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// A empty recv msg means the attempt to read the buffer isn't successful.
			if (recvMsg.Length == 0) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// Parsing answer
			var msgCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as MonitoringWACPCfm;
			// When the answer is not a monitoring confirmation, it is read again as an error
			// confirmation. The status is kept only when the error confirmation's third byte is
			// 41. If the answer is neither type, errMsgCfm is null. If it is an error
			// confirmation, an empty MonitoringInfos is returned with that error code.
			if (msgCfm == null) {
				var errMsgCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as ErrorWACPCfm;

				if (errMsgCfm.ProcessingStatus != 0 && recvMsg[2] == 41) {
					errorCode = errMsgCfm.ProcessingStatus;
				} else {
					errorCode = 0;
				}
				return new MonitoringInfos();
			} else {
				errorCode = 0;
			}

			// From here msgCfm is a monitoring confirmation. Its status is copied as received, so
			// a non-zero status still returns a filled result with errorCode 0.
			MonitoringInfos monitoringInformations = new MonitoringInfos();
			monitoringInformations.MacAddress = DestAddress;
			monitoringInformations.Status = msgCfm.Status;
			monitoringInformations.DisplaySerialNumber = msgCfm.DisplaySerialNumber;
			monitoringInformations.NetworkId = msgCfm.NetworkId;
			// BitConverter.GetBytes follows the machine's byte order, so on a little-endian host
			// index 0 is the least significant byte. Worked example for the four-byte value
			// 0x00120304: the bytes are 04 03 12 00, so the default format gives "3.4.0".
			byte[] version_FW = BitConverter.GetBytes(msgCfm.FirmwareVersion);
			// DeviceType is derived from the MacAddress set above, that is from the answering
			// device's address.
			if ((monitoringInformations.DeviceType == devType_RemoteC) || (monitoringInformations.DeviceType == devType_Remote2C)) {
				// For the two remote device types, the upper two bytes form the third field. With
				// the bytes 04 03 12 00 above, FW3rdVal is (0x00 << 8) + 0x12 = 18 and the string
				// becomes "3.4.18". Adding byte 2 cannot overflow, since the largest result is
				// 0xFF00 + 0xFF = 0xFFFF.
				UInt16 FW3rdVal = (UInt16)(version_FW[3] << 8);
				FW3rdVal += version_FW[2];
				monitoringInformations.FirmwareVersion = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", version_FW[1].ToString("D", CultureInfo.InvariantCulture), version_FW[0].ToString("D", CultureInfo.InvariantCulture), FW3rdVal);
			} else {
				// Every other device type gets 0 as the third field, so only the two low bytes of
				// the firmware value are shown.
				monitoringInformations.FirmwareVersion = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.0", version_FW[1].ToString("D", CultureInfo.InvariantCulture), version_FW[0].ToString("D", CultureInfo.InvariantCulture));
			}
			monitoringInformations.AverageLinkQuality = msgCfm.AverageLinkQuality;
			return monitoringInformations;
		}

		public ExtMonitoringInfos ExtMonitoring(out byte errorCode) {
			// Sends the extended monitoring request without setting categories and without
			// clearing DestAddress. The request therefore goes to whatever address the last
			// Monitoring answer or a caller left in DestAddress, or to an empty address when it is
			// null.
			ExtMonitoringWACPReq monitoringMessage = new ExtMonitoringWACPReq();

			byte[] recvMsg = new byte[1];
			try {
				// The failure mapping here and the null and empty checks below are the same as in
				// Monitoring.
				recvMsg = Relay(monitoringMessage.WriteToBuffer(new List<byte>()).ToArray());
			} catch (WACPRelayExceptions ex) {
				switch (ex.Reason) {
					case WACPRelayExceptions.Failure.WACPRelayException_INT_InvalidParameters:
					case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeStarted:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error.");

					case WACPRelayExceptions.Failure.WACPRelayException_SEND_RequestCouldNotBeSent:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_MissingRelay, "WACP msg: no answer from relay device.");

					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataWasntReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataIsEmpty:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataFormatIsInvalid:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedADeliveryFailure:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedATimeOutWhileWaitingAConfirmation:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_TimeoutAtRelayLevel:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedAnswerReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedTimeOutReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedError:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");

					default:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error. uncaught exception.");
				}
			}

			// A null recv msg means message couldn't been sent.
			if (recvMsg == null) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// A empty recv msg means the attempt to read the buffer isn't successful.
			if (recvMsg.Length == 0) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// Parsing answer
			var msgCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as ExtMonitoringWACPCfm;
			// Same error-confirmation fallback as Monitoring, with byte 2 compared to 43. An
			// error confirmation returns an empty ExtMonitoringInfos.
			if (msgCfm == null) {
				var errMsgCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as ErrorWACPCfm;

				if (errMsgCfm.ProcessingStatus != 0 && recvMsg[2] == 43) {
					errorCode = errMsgCfm.ProcessingStatus;
				} else {
					errorCode = 0;
				}
				return new ExtMonitoringInfos();
			} else {
				errorCode = 0;
			}

			// Only Status, TlvType and TlvBitmap are copied unconditionally. Every other field is
			// copied only when its presence bit is set, so a field whose bit is clear keeps its
			// ExtMonitoringInfos default.
			ExtMonitoringInfos monitoringInformations = new ExtMonitoringInfos();
			monitoringInformations.Status = msgCfm.Status;
			monitoringInformations.TlvType = msgCfm.TlvType;
			// TlvBitmap must hold at least three bytes, because bytes 0, 1 and 2 are read below.
			// Byte 0's bits, from 0x01 to 0x80, select in order ProductName, HardwareVersion,
			// ChipVersion, TotalUsageTime, CustomerName, ConfigRelevanceBitmap,
			// ConfigWriteAccessBitmap and Configuration. For example, a byte 0 of 0x05 copies only
			// ProductName and ChipVersion.
			monitoringInformations.TlvBitmap = msgCfm.TlvBitmap;
			// Byte 0
			if ((msgCfm.TlvBitmap[0] & 0x01) == 0x01) {
				monitoringInformations.ProductName = msgCfm.ProductName;
			}
			if ((msgCfm.TlvBitmap[0] & 0x02) == 0x02) {
				monitoringInformations.HardwareVersion = msgCfm.HardwareVersion;
			}
			if ((msgCfm.TlvBitmap[0] & 0x04) == 0x04) {
				monitoringInformations.ChipVersion = msgCfm.ChipVersion;
			}
			if ((msgCfm.TlvBitmap[0] & 0x08) == 0x08) {
				monitoringInformations.TotalUsageTime = msgCfm.TotalUsageTime;
			}
			if ((msgCfm.TlvBitmap[0] & 0x10) == 0x10) {
				monitoringInformations.CustomerName = msgCfm.CustomerName;
			}
			if ((msgCfm.TlvBitmap[0] & 0x20) == 0x20) {
				monitoringInformations.ConfigRelevanceBitmap = msgCfm.ConfigRelevanceBitmap;
			}
			if ((msgCfm.TlvBitmap[0] & 0x40) == 0x40) {
				monitoringInformations.ConfigWriteAccessBitmap = msgCfm.ConfigWriteAccessBitmap;
			}
			if ((msgCfm.TlvBitmap[0] & 0x80) == 0x80) {
				monitoringInformations.Configuration = msgCfm.Configuration;
			}
			// Byte 1
			if ((msgCfm.TlvBitmap[1] & 0x01) == 0x01) {
				// Byte 1 works the same way, from ParameterRelevanceBitmap at 0x01 to
				// EasyGainOffset at 0x80.
				monitoringInformations.ParameterRelevanceBitmap = msgCfm.ParameterRelevanceBitmap;
			}
			if ((msgCfm.TlvBitmap[1] & 0x02) == 0x02) {
				monitoringInformations.ParameterWriteAccessBitmap = msgCfm.ParameterWriteAccessBitmap;
			}
			if ((msgCfm.TlvBitmap[1] & 0x04) == 0x04) {
				monitoringInformations.LoadResistor = msgCfm.LoadResistor;
			}
			if ((msgCfm.TlvBitmap[1] & 0x08) == 0x08) {
				monitoringInformations.EasyGain = msgCfm.EasyGain;
			}
			if ((msgCfm.TlvBitmap[1] & 0x10) == 0x10) {
				monitoringInformations.BatteryStatusReserved = msgCfm.BatteryStatusReserved;
			}
			if ((msgCfm.TlvBitmap[1] & 0x20) == 0x20) {
				monitoringInformations.ErrorCount = msgCfm.ErrorCount;
			}
			if ((msgCfm.TlvBitmap[1] & 0x40) == 0x40) {
				monitoringInformations.LastError = msgCfm.LastError;
			}
			if ((msgCfm.TlvBitmap[1] & 0x80) == 0x80) {
				monitoringInformations.EasyGainOffset = msgCfm.EasyGainOffset;
			}
			// ServiceMode tests byte 0 with the mask 0xA0, so bits 0x80 and 0x20 must both be set.
			// For example, 0xE0 & 0xA0 == 0xA0 copies the field, while 0x80 & 0xA0 == 0x80 does
			// not. GetServiceMode reads this field, so it returns false whenever this copy is
			// skipped.
			if ((msgCfm.TlvBitmap[0] & 0xA0) == 0xA0) {
				monitoringInformations.ServiceMode = msgCfm.ServiceMode;
			}
			// Byte 2
			if ((msgCfm.TlvBitmap[2] & 0x01) == 0x01) {
				// Byte 2 carries a single presence bit, 0x01, which selects Weight.
				monitoringInformations.Weight = msgCfm.Weight;
			}
			return monitoringInformations;
		}

		/// <summary>
		/// Sync message used to join a given network id.
		/// </summary>
		/// <param name="flags">Syncing Parameters: 0x0F set network_id with optional wireless (platform) sync, 0x0E set network_id with mandatory wireless (platform) sync</param>
		/// <param name="networkID">Network ID</param>
		/// <returns>The sync information returned by the receiver</returns>
		public SyncInfos Sync(byte flags, UInt32 networkID) {
			// Builds the sync request from the same category properties as Monitoring, plus the
			// caller's flags and network id. Unlike Monitoring it leaves DestAddress untouched, so
			// the request goes to the current destination, or to an empty address when DestAddress
			// is null.
			SyncWACPReq syncMsg = new SyncWACPReq();
			syncMsg.NetworkCreatorTxCategory = (byte)CreatorTXCategory;
			syncMsg.NetworkCreatorAllowedTxCategory = AllowedTxCategory;
			syncMsg.NetworkCreatorAllowedRxCategory = AllowedRxCategory;
			syncMsg.Flags = flags;
			syncMsg.NetworkId = networkID;

			byte[] recvMsg = new byte[1];
			try {
				recvMsg = Relay(syncMsg.WriteToBuffer(new List<byte>()).ToArray());
			} catch (WACPRelayExceptions ex) {
				switch (ex.Reason) {
					case WACPRelayExceptions.Failure.WACPRelayException_INT_InvalidParameters:
					case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeStarted:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error.");

					case WACPRelayExceptions.Failure.WACPRelayException_SEND_RequestCouldNotBeSent:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_MissingRelay, "WACP msg: no answer from relay device.");

					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataWasntReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataIsEmpty:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataFormatIsInvalid:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedADeliveryFailure:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedATimeOutWhileWaitingAConfirmation:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_TimeoutAtRelayLevel:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedAnswerReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedTimeOutReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedError:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");

					default:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error. uncaught exception.");
				}
			}

			// A null recv msg means message couldn't been sent.
			if (recvMsg == null || recvMsg.Length == 0) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// Parsing answer
			SyncWACPCfm msgCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as SyncWACPCfm;
			// Any answer that is not a sync confirmation throws here, an error confirmation
			// included; this method has no errorCode fallback.
			if (msgCfm == null) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// The receiver's ProcessingStatus is returned in Status, not checked. A sync
			// confirmation with a failure status still returns normally, so the caller has to
			// inspect Status.
			return new SyncInfos() {
				HardwareVersion = msgCfm.HardwareVersion,
				ProductName = msgCfm.ProductName,
				Status = msgCfm.ProcessingStatus
			};
		}

		/// <summary>
		/// Reboot mesage
		/// </summary>
		/// <param name="errorCode">Error code</param>
		/// <returns>True if success, false otherwise</returns>
		public bool Reboot(out byte errorCode) {

			// Tries the reboot request up to rebootTryLimit (3) times. An attempt counts as a
			// success only if errorOccuredAtRelayLevel is still false when its finally block runs.
			// The first success sets rebootErrorNeverOccured, which ends the loop and makes the
			// method return true. Worked example: an error confirmation on the first attempt and a
			// status-0 confirmation on the second give two requests, two 3.5 s pauses and a return
			// of true.
			int numberOfTries = 0;
			bool rebootErrorNeverOccured = false;
			int rebootTryLimit = 3;
			byte[] recvMsg = new byte[1];
			// errorCode starts at 0 and keeps the value set by the last attempt that got as far as
			// parsing the answer.
			errorCode = 0;
			while (numberOfTries < rebootTryLimit && !rebootErrorNeverOccured) {
				// Reset for each attempt. Every failing branch below sets it before throwing or
				// moving on, so the finally block can tell the outcome even when the exception is
				// swallowed.
				bool errorOccuredAtRelayLevel = false;
				try {
					RebootWACPReq request = new RebootWACPReq();
					try {
						// A relay failure is converted here with the same mapping as the other
						// commands. The outer catch then swallows InternalError, MissingRelay and
						// ReceiverDoesntAnswerCorrectly, so a relay failure leads to another
						// attempt instead of an exception.
						recvMsg = Relay(request.WriteToBuffer(new List<byte>()).ToArray());
					} catch (WACPRelayExceptions ex) {
						switch (ex.Reason) {
							case WACPRelayExceptions.Failure.WACPRelayException_INT_InvalidParameters:
							case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeStarted:
								errorOccuredAtRelayLevel = true;
								throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error.");

							case WACPRelayExceptions.Failure.WACPRelayException_SEND_RequestCouldNotBeSent:
								errorOccuredAtRelayLevel = true;
								throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_MissingRelay, "WACP msg: no answer from relay device.");

							case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataWasntReceived:
							case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataIsEmpty:
							case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataFormatIsInvalid:
							case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedADeliveryFailure:
							case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedATimeOutWhileWaitingAConfirmation:
							case WACPRelayExceptions.Failure.WACPRelayException_RECV_TimeoutAtRelayLevel:
							case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedAnswerReceived:
							case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedTimeOutReceived:
							case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedError:
								errorOccuredAtRelayLevel = true;
								throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");

							default:
								errorOccuredAtRelayLevel = true;
								throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error. uncaught exception.");
						}

					}

					// A null recv msg means message couldn't been sent
					if (recvMsg == null) {
						errorOccuredAtRelayLevel = true;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
					}

					// A empty recv msg means the attempt to read the buffer isn't successful
					if (recvMsg.Length == 0) {
						errorOccuredAtRelayLevel = true;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
					}

					// Parsing answer
					var rebootCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as RebootWACPCfm;
					// An answer that is not a reboot confirmation is a failed attempt that raises
					// no exception. errorCode comes from an error confirmation whose byte 2 is 61,
					// the flag marks the failure, and execution still reaches the 3.5 s pause
					// before the finally block moves on to the next try.
					if (rebootCfm == null) {
						errorOccuredAtRelayLevel = true;
						var errMsgCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as ErrorWACPCfm;

						if (errMsgCfm.ProcessingStatus != 0 && recvMsg[2] == 61) {
							errorCode = errMsgCfm.ProcessingStatus;
						} else {
							errorCode = 0;
						}
					} else {
						// A reboot confirmation with a non-zero status throws
						// ErrorAtReboot_BadStatusRecv. The outer switch does not list that reason,
						// so its default branch throws InternalError out of Reboot. The finally
						// block still counts the attempt, but no further attempt is made.
						if (rebootCfm.ProcessingStatus != 0) {
							errorOccuredAtRelayLevel = true;
							// Reboot failed
							errorCode = 0;
							throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ErrorAtReboot_BadStatusRecv, "WACP msg: msg sent and cfm received, but with a bad status.");
						} else {
							errorCode = 0;
						}
					}

					// A 3.5 s pause after every attempt that reached this point without throwing,
					// whether it succeeded or received an error confirmation.
					Thread.Sleep(3500);
				} catch (WACPMessageExceptions ex) {
					switch (ex.Reason) {
						case WACPMessageExceptions.Failure.WACPMsgException_InternalError:
						case WACPMessageExceptions.Failure.WACPMsgException_MissingRelay:
						case WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly:
							// Nothing to do
							break;

						default:
							errorOccuredAtRelayLevel = true;
							throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error. uncaught exception.");
					}
				} catch (Exception) {
					errorOccuredAtRelayLevel = true;
					// Nothing to do
				} finally {
					// Runs after every attempt, including one that leaves the method by throwing,
					// so numberOfTries always advances. A success is recorded only when the
					// attempt's flag stayed false.
					numberOfTries++;
					if (!errorOccuredAtRelayLevel) {
						rebootErrorNeverOccured = true;
					}
				}
			}


			// Returns false after three failed attempts.
			if (!rebootErrorNeverOccured) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// The ping message allows verifying the communication between IWAPlink and WACP device.
		/// </summary>
		/// <param name="errorCode">Error code</param>
		/// <returns>True if success, false otherwise</returns>
		public bool Ping(out byte errorCode) {
			// Reports success only for a ping confirmation with status 0. An error confirmation or
			// any other answer returns false, with errorCode taken from an error confirmation
			// whose byte 2 is 61. A ping confirmation with a non-zero status returns false with
			// errorCode 0. Relay failures throw, with the same mapping as Monitoring.
			PingWACPReq pingMessage = new PingWACPReq();

			byte[] recvMsg = new byte[1];
			try {
				recvMsg = Relay(pingMessage.WriteToBuffer(new List<byte>()).ToArray());
			} catch (WACPRelayExceptions ex) {
				switch (ex.Reason) {
					case WACPRelayExceptions.Failure.WACPRelayException_INT_InvalidParameters:
					case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeStarted:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error.");

					case WACPRelayExceptions.Failure.WACPRelayException_SEND_RequestCouldNotBeSent:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_MissingRelay, "WACP msg: no answer from relay device.");

					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataWasntReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataIsEmpty:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataFormatIsInvalid:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedADeliveryFailure:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedATimeOutWhileWaitingAConfirmation:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_TimeoutAtRelayLevel:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedAnswerReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedTimeOutReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedError:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");

					default:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error. uncaught exception.");
				}
			}

			// A null recv msg means message couldn't been sent
			if (recvMsg == null) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// A empty recv msg means the attempt to read the buffer isn't successful
			if (recvMsg.Length == 0) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// Parsing answer
			var pingCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as PingWACPCfm;
			if (pingCfm == null) {
				var errMsgCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as ErrorWACPCfm;

				if (errMsgCfm.ProcessingStatus != 0 && recvMsg[2] == 61) {
					errorCode = errMsgCfm.ProcessingStatus;
				} else {
					errorCode = 0;
				}

				return false;
			} else {
				errorCode = 0;
			}

			return (pingCfm != null) && (pingCfm.ProcessingStatus == 0);
		}

		/// <summary>
		/// Capture message. Preload a page.
		/// </summary>
		/// <returns>A buffer from pages</returns>
		public PageInfos[] Capture() {
			// Reads every page of the receiver through Capture(page). Page 1 is requested first;
			// its MaxPages replaces pageCount and sizes the result array, so later pages are
			// requested from 2 up to that count. Each page gets one plain attempt and, if that
			// yields no data without a fatal error, up to MaxNumberOfRestoreOrCaptureAttempts (5)
			// more. A fatal error or exhausted retries end the loop, and the pages collected so
			// far are returned. WACPOperationExceptions raised during the retries are not caught
			// and leave the method.
			PageInfos[] pages = null;
			// Page numbers start at 1 and are stored at index page - 1. Worked example: page 1
			// reports MaxPages 3, so the array has three slots and pages 1, 2 and 3 are requested.
			// After page 3 the increment makes page 4, which ends the loop.
			byte page = 1;
			byte pageCount = 1;

			bool errorOccurred = false;
			bool outroRun = true;
			bool maxNumberOfAttemptsReached = false;
			byte dummyErrorCode = 0;

			do {
				PageInfos recvPage = new PageInfos();
				recvPage.MaxPages = 0;
				// These defaults stand for a failed read. If Capture(page) throws, recvPage keeps
				// them, and the null PageData sends the loop into the retry branch or, after a
				// fatal error, past it.
				recvPage.ProcessingStatus = (byte)WACP_STATUS.WACP_ERROR;
				recvPage.PageData = null;

				try {
					recvPage = Capture(page, out dummyErrorCode);
				} // capture page

				catch (WACPMessageExceptions ex) {
					// On the first attempt, InternalError and MissingRelay are fatal and
					// receiver-side reasons lead to the retry branch. Any other reason, such as a
					// confirmation with a bad status, is treated as fatal too.
					WACPMessageExceptions.Failure failureCode = ex.Reason;
					switch (failureCode) {
						// following exceptions indicate a fatal error
						case WACPMessageExceptions.Failure.WACPMsgException_InternalError:
						case WACPMessageExceptions.Failure.WACPMsgException_MissingRelay:
							errorOccurred = true;
							break;

						// following exceptions indicate a receiver issue
						case WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly:
						case WACPMessageExceptions.Failure.WACPMsgException_ReceiverRepliedWithErrorCfm:
							break;

						default:
							errorOccurred = true;
							break;
					}
				} // wacp msg ex

				catch (WACPOperationExceptions ex) {
					// Capture(page) raises this type for relay failure reasons its mapping does
					// not list. On a page's first attempt it stops the whole capture.
					WACPOperationExceptions.Failure failureCode = ex.Reason;
					errorOccurred = true;
				} // wacp op ex

				// Status is not checked here, because Capture(page) throws for any confirmation
				// whose status is not WACP_SUCCESSFUL. A page returned with data is therefore a
				// good page.
				if ((recvPage != null) && (recvPage.PageData != null) && (!errorOccurred)) {
					if (page == 1) {
						// The array is created only from page 1's answer. If page 1 never yields
						// data, pages stays null and null is returned.
						pages = new PageInfos[recvPage.MaxPages];
						pageCount = recvPage.MaxPages;
					}

					pages[page - 1] = recvPage;
				} else if (!errorOccurred) {
					outroRun = true;
					byte attempt = 1;
					PageInfos recvSecondPage = new PageInfos();
					recvSecondPage.ProcessingStatus = (byte)WACP_STATUS.WACP_ERROR;
					recvSecondPage.PageData = null;

					// attempt is incremented after a successful try as well. After a success on
					// try k it ends at k + 1 with outroRun false. After five failures it ends at 6
					// with outroRun still true, which is the case the check below detects.
					for (attempt = 1; attempt <= MaxNumberOfRestoreOrCaptureAttempts && outroRun && !errorOccurred; ++attempt) {
						try {
							recvSecondPage = Capture(page, out dummyErrorCode);
						} // capture page

						catch (WACPMessageExceptions ex) {
							WACPMessageExceptions.Failure failureCode = ex.Reason;
							// Here only InternalError and MissingRelay are fatal. Every other
							// WACPMessageExceptions reason, including a confirmation with a bad
							// status, leads straight to the next attempt with no pause.
							switch (failureCode) {
								// following exceptions indicate a fatal error
								case WACPMessageExceptions.Failure.WACPMsgException_InternalError:
								case WACPMessageExceptions.Failure.WACPMsgException_MissingRelay:
									errorOccurred = true;
									break;

								// following exceptions indicate a receiver issue
								case WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly:
								case WACPMessageExceptions.Failure.WACPMsgException_ReceiverRepliedWithErrorCfm:
								default:
									break;
							}
						} // wacp msg ex

						// Unlike the first attempt, a retry also requires WACP_SUCCESSFUL. A
						// successful retry of page 1 sizes the array the same way as above.
						if ((recvSecondPage != null) && (recvSecondPage.PageData != null) && (!errorOccurred) && (recvSecondPage.ProcessingStatus == (byte)WACP_STATUS.WACP_SUCCESSFUL)) {
							if (page == 1) {
								pages = new PageInfos[recvSecondPage.MaxPages];
								pageCount = recvSecondPage.MaxPages;
							}

							pages[page - 1] = recvSecondPage;
							outroRun = false;

						}
					}

					// Five failed retries for one page set maxNumberOfAttemptsReached. That ends
					// the outer loop and returns the pages collected so far, with later slots left
					// null; Restore rejects such an array because it refuses null pages.
					if ((attempt > MaxNumberOfRestoreOrCaptureAttempts) && (outroRun)) {
						maxNumberOfAttemptsReached = true;
					}
				}

				// page is a byte and is incremented once per loop, whether or not the page was
				// stored.
				page++;
			} while ((page <= pageCount) && !errorOccurred && !maxNumberOfAttemptsReached);

			if (!errorOccurred) {
				StringBuilder capturedPageToString = new StringBuilder();

				if (pages != null) {
					for (int pageIndex = 0; pageIndex < pageCount; ++pageIndex) {
						if (pages[pageIndex] != null) {
							capturedPageToString.Clear();

							if (pages[pageIndex].PageData != null) {
								for (int byteIndex = 0; byteIndex < pages[pageIndex].PageLen; ++byteIndex) {
									capturedPageToString.AppendFormat("{0:X2} ", pages[pageIndex].PageData[byteIndex]);
								}
							} else {
								capturedPageToString.Append("Page data not available");
							}

						}
					}
				}
			}

			// Returned even after a fatal error. The array can be null, complete, or partly filled
			// with null slots for pages that were never read.
			return pages;
		}

		/// <summary>
		/// Capture message. Load a page one by one.
		/// </summary>
		/// <param name="pageIdentifier">Identifiant of the page</param>
		/// <param name="errorCode">Error code</param>
		/// <returns>Data of page</returns>
		public PageInfos Capture(byte pageIdentifier, out byte errorCode) {
			// Requests one page by identifier and returns it only when the receiver answers with a
			// capture confirmation of status WACP_SUCCESSFUL. Every other outcome throws, so a
			// failed page never comes back from this method.
			byte[] recvMsg = new byte[1];
			CaptureWACPReq captureMsg = new CaptureWACPReq();
			captureMsg.PageIdentifier = pageIdentifier;

			try {
				recvMsg = Relay(captureMsg.WriteToBuffer(new List<byte>()).ToArray());
			} catch (WACPRelayExceptions ex) {
				switch (ex.Reason) {
					case WACPRelayExceptions.Failure.WACPRelayException_INT_InvalidParameters:
					case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeStarted:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error.");

					case WACPRelayExceptions.Failure.WACPRelayException_SEND_RequestCouldNotBeSent:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_MissingRelay, "WACP msg: no answer from relay device.");

					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataWasntReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataIsEmpty:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataFormatIsInvalid:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedADeliveryFailure:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedATimeOutWhileWaitingAConfirmation:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_TimeoutAtRelayLevel:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedAnswerReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedTimeOutReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedError:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");

					default:
						// Unlike most commands, a relay reason not listed above raises
						// WACPOperationExceptions here, not WACPMessageExceptions. The multi-page
						// Capture catches that type only on a page's first attempt.
						throw new WACPOperationExceptions(WACPOperationExceptions.Failure.WACPOperationException_InternalError, "WACP msg: msg sent but an unknown exception occured.");
				}
			}

			// A null recv msg means message couldn't been sent.
			if (recvMsg == null) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// A empty recv msg means the attempt to read the buffer isn't successful.
			if (recvMsg.Length == 0) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// Parsing answer
			var captureCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as CaptureWACPCfm;

			// Tells three failure outcomes apart. An error confirmation with a non-zero status
			// whose byte 2 equals 35 throws ReceiverRepliedWithErrorCfm, with errorCode set to
			// that status. An error confirmation with status 0 or another byte 2 throws
			// ReceiverDoesntAnswerCorrectly, with errorCode 0. A capture confirmation whose status
			// is not WACP_SUCCESSFUL throws ReceiverAnswerWithACfmIndicatingAnIssue. Most commands
			// below repeat this check with a different byte-2 value.
			if ((captureCfm == null) || ((captureCfm != null) && (captureCfm.ProcessingStatus != (byte)WACP_STATUS.WACP_SUCCESSFUL))) {
				if (captureCfm == null) {
					var errMsgCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as ErrorWACPCfm;

					if (errMsgCfm.ProcessingStatus != 0 && recvMsg[2] == 35) {
						errorCode = errMsgCfm.ProcessingStatus;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverRepliedWithErrorCfm, "WACP msg: msg sent and ERROR_CFM received.");
					} else {
						errorCode = 0;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
					}
				} else {
					throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverAnswerWithACfmIndicatingAnIssue, "WACP msg: msg sent but the answer contains an error code.");
				}
			}

			StringBuilder recvMsgStr = new StringBuilder();
			for (int i = 0; i < recvMsg.Length; ++i) {
				recvMsgStr.AppendFormat("{0:X2} ", recvMsg[i]);
			}

			// Copies the confirmation's page fields into a PageInfos. PageLen, not the length of
			// PageData, is what Restore later sends as the page length.
			PageInfos pageToReturn = new PageInfos();
			pageToReturn.ProcessingStatus = captureCfm.ProcessingStatus;
			pageToReturn.PageLen = captureCfm.PageLen;
			pageToReturn.PageIdentifier = captureCfm.PageIdentifier;
			pageToReturn.MaxPages = captureCfm.MaxPages;
			pageToReturn.PageData = captureCfm.PageData;

			errorCode = 0;

			return pageToReturn;
		}

		/// <summary>	
		/// Restore message. Transfer a list of pages to the receiver.
		/// </summary>
		/// <param name="pages">A buffer from pages</param>
		/// <param name="receiverPatchIsNeededForDoubleReboot">Indidate if a removed patch is needed for receiver on a double reboot</param>
		/// <returns>True if the operation is successful, false otherwise</returns>
		public bool Restore(PageInfos[] pages, bool receiverPatchIsNeededForDoubleReboot) {
			// Replays captured pages on the receiver and then returns it to normal use, in this
			// order. All pages are validated before any is sent, and each page is sent with up to
			// five retries. The receiver is then rebooted, twice when
			// receiverPatchIsNeededForDoubleReboot is set, and the relay is stopped and started
			// again except on SaturnTX14 devices. Finally service mode is switched off. A fatal
			// relay problem while sending, a page that keeps failing, or a failed reboot returns
			// false. Other failures raise WACPOperationExceptions naming the step that failed.
			StringBuilder data = new StringBuilder();
			// Check validity of input and sanity
			bool reqStatus = false;
			byte dummyErrorCode = 0;

			// Validation pass: a null page, a page without data, or a page 1 that reports zero
			// pages throws InvalidCapturedFormat before anything is sent.
			foreach (PageInfos pageInfo in pages) {
				if (pageInfo != null) {
					if ((pageInfo.PageIdentifier == 1) && (pageInfo.MaxPages == 0)) {
						throw new WACPOperationExceptions(WACPOperationExceptions.Failure.WACPOperationException_InvalidCapturedFormat, "WACP operation: invalid capture format. NbOfPages=0.");
					}
					if (pageInfo.PageData == null) {
						throw new WACPOperationExceptions(WACPOperationExceptions.Failure.WACPOperationException_InvalidCapturedFormat, "WACP operation: invalid capture format. Data page is null.");
					}
				} else {
					throw new WACPOperationExceptions(WACPOperationExceptions.Failure.WACPOperationException_InvalidCapturedFormat, "WACP operation: invalid capture format. Page is null.");
				}
			}

			// Pages are sent in array order, which for an array from Capture() means page 1 first.
			foreach (var pageToBeSent in pages) {
				data.Clear();
				for (int i = 0; i < pageToBeSent.PageLen; ++i) {
					data.AppendFormat("{0:X2} ", pageToBeSent.PageData[i]);
				}

				try {
					// First attempt for this page. Restore(page) returns true or throws, so
					// reqStatus is false afterwards only when the switch below swallowed a
					// receiver-side failure.
					reqStatus = Restore(pageToBeSent, out dummyErrorCode);
				} // restore page

				catch (WACPMessageExceptions ex) {
					WACPMessageExceptions.Failure failureCode = ex.Reason;
					// InternalError and MissingRelay abort the whole restore with false.
					// Receiver-side reasons lead to the retry loop. Any other reason, such as a
					// confirmation with a bad status, throws an operation InternalError.
					switch (failureCode) {
						// following exceptions indicate a fatal error
						case WACPMessageExceptions.Failure.WACPMsgException_InternalError:
						case WACPMessageExceptions.Failure.WACPMsgException_MissingRelay:
							return false;

						// following exceptions indicate a receiver issue
						case WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly:
						case WACPMessageExceptions.Failure.WACPMsgException_ReceiverRepliedWithErrorCfm:
							reqStatus = false;
							break;

						default:
							throw new WACPOperationExceptions(WACPOperationExceptions.Failure.WACPOperationException_InternalError, "WACP operation: unhandheld exception occured.");
					}
				} // wacp msg ex

				// reqStatus = false means the page has not been correctly restored.
				if (!reqStatus) {
					bool outroRun = false;

					// Up to five more sends for this page, with a 500 ms pause after each failure,
					// so one page costs at most six requests. The first success sets outroRun and
					// ends the loop. Five failures make the whole restore return false at once,
					// and later pages are not sent.
					for (UInt16 attempt = 1; attempt <= MaxNumberOfRestoreOrCaptureAttempts && !outroRun; ++attempt) {
						try {
							outroRun = Restore(pageToBeSent, out dummyErrorCode);
						} // restore page

						catch (WACPMessageExceptions ex) {
							WACPMessageExceptions.Failure failureCode = ex.Reason;
							switch (failureCode) {
								// following exceptions indicate a fatal error
								case WACPMessageExceptions.Failure.WACPMsgException_InternalError:
								case WACPMessageExceptions.Failure.WACPMsgException_MissingRelay:
									return false;

								// following exceptions indicate a receiver issue
								case WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly:
								case WACPMessageExceptions.Failure.WACPMsgException_ReceiverRepliedWithErrorCfm:
									outroRun = false;
									break;

								default:
									throw new WACPOperationExceptions(WACPOperationExceptions.Failure.WACPOperationException_InternalError, "WACP operation: unhandheld exception occured.");
							}
						} // wacp msg ex

						if (!outroRun) {
							Thread.Sleep(500);
						}
					}

					if (!outroRun) {
						return false;
					}
				}
				// A 500 ms pause after each page, the last one included, before the next page or
				// the reboot.
				System.Threading.Thread.Sleep(500);
			}

			// Reboot returns false after three failed attempts, which ends the restore with false.
			// A Reboot that throws is mapped in the catch below.
			try {
				// Restart the receiver
				if (!Reboot(out dummyErrorCode)) {
					return false;
				}

				// The receiver FW require a double reboot to complete updates in flash
				// This task will be done at platform level and not at FW level.
				if (receiverPatchIsNeededForDoubleReboot) {
					if (!Reboot(out dummyErrorCode)) {
						return false;
					}
				}
			} // restart receiver

			catch (WACPMessageExceptions ex) {
				WACPMessageExceptions.Failure failureCode = ex.Reason;
				// Maps a reboot failure to an operation reason: bad answers or a bad status to
				// ReceiverRebootFailed, a missing relay to RelayLinkStalled, and internal or
				// unknown errors to InternalError.
				switch (failureCode) {
					case WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly:
					case WACPMessageExceptions.Failure.WACPMsgException_ErrorAtReboot_BadStatusRecv:
						throw new WACPOperationExceptions(WACPOperationExceptions.Failure.WACPOperationException_ReceiverRebootFailed, "WACP operation: receiver reboot operation failed.");

					case WACPMessageExceptions.Failure.WACPMsgException_MissingRelay:
						throw new WACPOperationExceptions(WACPOperationExceptions.Failure.WACPOperationException_RelayLinkStalled, "WACP operation: relay link is broken and reboot failed after restore.");

					case WACPMessageExceptions.Failure.WACPMsgException_InternalError:
						throw new WACPOperationExceptions(WACPOperationExceptions.Failure.WACPOperationException_InternalError, "WACP operation: relay link is broken and reboot failed after restore.");

					default:
						throw new WACPOperationExceptions(WACPOperationExceptions.Failure.WACPOperationException_InternalError, "WACP operation: unhandheld exception occured during receiver's reboot.");
				}
			} // wacp message exception


			// The return values of Stop and Start are not checked; only their exceptions matter.
			// Stop clears RelayStarted when the relay confirms, and Start sets it again, so the
			// next Relay call sees the state Start left behind. Every relay reason, listed or not,
			// ends as StopStartOfRelayFailed; the two branches differ only in the message text.
			// SaturnTX14 devices skip this step.
			if (Device.Type != ElrotoDeviceType.SaturnTX14) {
				try {
					// Stop and Start relay to bring it into a "good" state
					Stop();
					Start();
				} catch (WACPRelayExceptions ex) {
					WACPRelayExceptions.Failure failureCode = ex.Reason;
					switch (failureCode) {
						case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayStartConfirmationContainsIssues:
						case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayStopConfirmationContainsIssues:
						case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayStopConfirmationHasBadStatus:
						case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayStartConfirmationHasBadStatus:
						case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayStartRequestCouldntBeSentDuringExtendedPhase:
						case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayStartConfirmationWasntReceivedDuringExtendedPhase:
							throw new WACPOperationExceptions(WACPOperationExceptions.Failure.WACPOperationException_StopStartOfRelayFailed, "WACP operation: stop/start of relay failed after the restore.");

						default:
							throw new WACPOperationExceptions(WACPOperationExceptions.Failure.WACPOperationException_StopStartOfRelayFailed, "WACP operation: unhandheld exception occured during stop/start of relay.");
					}
				} // wacprelay exception
			}
			try {
				// Leaves service mode with state 0x00. Its result becomes Restore's result, and
				// the listed failures are reported as ServiceModeDisablingFailed.
				return SetServiceMode(0x00, out dummyErrorCode);
			} catch (WACPMessageExceptions ex) {
				WACPMessageExceptions.Failure failureCode = ex.Reason;
				switch (failureCode) {
					// following exceptions indicate a fatal error
					case WACPMessageExceptions.Failure.WACPMsgException_InternalError:
					case WACPMessageExceptions.Failure.WACPMsgException_MissingRelay:
					case WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly:
					case WACPMessageExceptions.Failure.WACPMsgException_ReceiverRepliedWithErrorCfm:
						throw new WACPOperationExceptions(WACPOperationExceptions.Failure.WACPOperationException_ServiceModeDisablingFailed, "WACP operation: disabling of service mode on receiver failed.");

					default:
						throw new WACPOperationExceptions(WACPOperationExceptions.Failure.WACPOperationException_StopStartOfRelayFailed, "WACP operation: unhandheld exception occured during disabling of service mode.");
				}
			}
		}

		/// <summary>
		/// Restore message. Transfer a page to the receiver.
		/// </summary>
		/// <param name="page">A pageinfos with pagedata informations</param>
		/// <param name="errorCode">Error code</param>
		/// <returns>True if the operation is successful, false otherwise</returns>
		public bool Restore(PageInfos page, out byte errorCode) {
			// Sends one page, taking its identifier, length and data from the given PageInfos.
			// Returns true only for a restore confirmation with status WACP_SUCCESSFUL; every
			// other outcome throws, using the three-way check described in Capture(byte, out byte)
			// with byte 2 compared to 37. A relay reason not listed raises
			// WACPOperationExceptions, which Restore(PageInfos[], bool) does not catch.
			RestoreWACPReq restoreMsg = new RestoreWACPReq();
			restoreMsg.PageIdentifier = page.PageIdentifier;
			restoreMsg.PageLen = page.PageLen;
			restoreMsg.PageData = page.PageData;

			byte[] recvMsg = new byte[1];

			try {
				recvMsg = Relay(restoreMsg.WriteToBuffer(new List<byte>()).ToArray());
			} catch (WACPRelayExceptions ex) {
				switch (ex.Reason) {
					case WACPRelayExceptions.Failure.WACPRelayException_INT_InvalidParameters:
					case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeStarted:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error.");

					case WACPRelayExceptions.Failure.WACPRelayException_SEND_RequestCouldNotBeSent:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_MissingRelay, "WACP msg: no answer from relay device.");

					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataWasntReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataIsEmpty:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataFormatIsInvalid:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedADeliveryFailure:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedATimeOutWhileWaitingAConfirmation:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_TimeoutAtRelayLevel:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedAnswerReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedTimeOutReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedError:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");

					default:
						throw new WACPOperationExceptions(WACPOperationExceptions.Failure.WACPOperationException_InternalError, "WACP msg: unhandheld exception occured at relay level.");
				}
			}

			// A null recv msg means message couldn't been sent.
			if (recvMsg == null) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// A empty recv msg means the attempt to read the buffer isn't successful.
			if (recvMsg.Length == 0) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			byte[] dataToBeSended = restoreMsg.WriteToBuffer(new List<byte>()).ToArray();
			StringBuilder sendMsgStr = new StringBuilder();
			for (int i = 0; i < dataToBeSended.Length; ++i) {
				sendMsgStr.AppendFormat("{0:X2} ", dataToBeSended[i]);
			}

			// Parsing answer
			var msgCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as RestoreWACPCfm;

			if ((msgCfm == null) || ((msgCfm != null) && (msgCfm.ProcessingStatus != (byte)WACP_STATUS.WACP_SUCCESSFUL))) {
				if (msgCfm == null) {
					var errMsgCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as ErrorWACPCfm;

					if (errMsgCfm.ProcessingStatus != 0 && recvMsg[2] == 37) {
						errorCode = errMsgCfm.ProcessingStatus;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverRepliedWithErrorCfm, "WACP msg: msg sent and ERROR_CFM received.");
					} else {
						errorCode = 0;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
					}
				} else {
					throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverAnswerWithACfmIndicatingAnIssue, "WACP msg: msg sent but the answer contains an error code.");
				}
			}

			errorCode = 0;
			return true;
		}

		/// <summary>
		/// Sets the local customer's name on the DRx
		/// </summary>
		/// <param name="newName">New name (20 chars as a string)</param>
		/// <param name="errorCode">Error code</param>
		/// <returns>True if the operation is successful, false otherwise</returns>
		public bool SetName(string newName, out byte errorCode) {
			// Sends the customer name to the receiver; no length check is made here. Returns true
			// only for a set-name confirmation with status WACP_SUCCESSFUL and throws otherwise,
			// using the same three-way check as Capture(byte, out byte) with byte 2 compared to
			// 45.
			DrxSetNameWACPReq setNameMsg = new DrxSetNameWACPReq();
			setNameMsg.CustomerName = newName;

			byte[] recvMsg = new byte[1];

			try {
				recvMsg = Relay(setNameMsg.WriteToBuffer(new List<byte>()).ToArray());
			} catch (WACPRelayExceptions ex) {
				switch (ex.Reason) {
					case WACPRelayExceptions.Failure.WACPRelayException_INT_InvalidParameters:
					case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeStarted:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error.");

					case WACPRelayExceptions.Failure.WACPRelayException_SEND_RequestCouldNotBeSent:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_MissingRelay, "WACP msg: no answer from relay device.");

					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataWasntReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataIsEmpty:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataFormatIsInvalid:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedADeliveryFailure:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedATimeOutWhileWaitingAConfirmation:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_TimeoutAtRelayLevel:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedAnswerReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedTimeOutReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedError:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");

					default:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error. uncaught exception.");
				}
			}

			// A null recv msg means message couldn't been sent
			if (recvMsg == null) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// A empty recv msg means the attempt to read the buffer isn't successful
			if (recvMsg.Length == 0) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// Parsing answer
			var setNameCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as DrxSetNameWACPCfm;

			if ((setNameCfm == null) || ((setNameCfm != null) && (setNameCfm.ProcessingStatus != (byte)WACP_STATUS.WACP_SUCCESSFUL))) {
				if (setNameCfm == null) {
					var errMsgCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as ErrorWACPCfm;

					if (errMsgCfm.ProcessingStatus != 0 && recvMsg[2] == 45) {
						errorCode = errMsgCfm.ProcessingStatus;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverRepliedWithErrorCfm, "WACP msg: msg sent and ERROR_CFM received.");
					} else {
						errorCode = 0;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
					}
				} else {
					throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverAnswerWithACfmIndicatingAnIssue, "WACP msg: msg sent but the answer contains an error code.");
				}
			}

			errorCode = 0;

			return true;
		}

		/// <summary>
		/// Set the device serial number
		/// </summary>
		/// <param name="newSerialNumber">New serial number (6 chars as a string)</param>
		/// <param name="errorCode">Error code</param>
		/// <returns>True if the operation is successful, false otherwise</returns>
		public bool SetSerialNumber(string newSerialNumber, out byte errorCode) {
			// Sends the displayed serial number; no length check is made here. Returns true only
			// for a set-serial confirmation with status WACP_SUCCESSFUL and throws otherwise,
			// using the same three-way check as Capture(byte, out byte) with byte 2 compared to
			// 31.
			SetSerialWACPReq setSerialMsg = new SetSerialWACPReq();
			setSerialMsg.DisplayedSerialNumber = newSerialNumber;

			byte[] recvMsg = new byte[1];

			try {
				recvMsg = Relay(setSerialMsg.WriteToBuffer(new List<byte>()).ToArray());
			} catch (WACPRelayExceptions ex) {
				switch (ex.Reason) {
					case WACPRelayExceptions.Failure.WACPRelayException_INT_InvalidParameters:
					case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeStarted:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error.");

					case WACPRelayExceptions.Failure.WACPRelayException_SEND_RequestCouldNotBeSent:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_MissingRelay, "WACP msg: no answer from relay device.");

					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataWasntReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataIsEmpty:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataFormatIsInvalid:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedADeliveryFailure:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedATimeOutWhileWaitingAConfirmation:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_TimeoutAtRelayLevel:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedAnswerReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedTimeOutReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedError:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");

					default:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error. uncaught exception.");
				}
			}

			// A null recv msg means message couldn't been sent
			if (recvMsg == null) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// A empty recv msg means the attempt to read the buffer isn't successful
			if (recvMsg.Length == 0) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// Parsing answer
			var setSerialNumberCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as SetSerialWACPCfm;

			if ((setSerialNumberCfm == null) || ((setSerialNumberCfm != null) && (setSerialNumberCfm.ProcessingStatus != (byte)WACP_STATUS.WACP_SUCCESSFUL))) {
				if (setSerialNumberCfm == null) {
					var errMsgCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as ErrorWACPCfm;

					if (errMsgCfm.ProcessingStatus != 0 && recvMsg[2] == 31) {
						errorCode = errMsgCfm.ProcessingStatus;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverRepliedWithErrorCfm, "WACP msg: msg sent and ERROR_CFM received.");
					} else {
						errorCode = 0;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
					}
				} else {
					throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverAnswerWithACfmIndicatingAnIssue, "WACP msg: msg sent but the answer contains an error code.");
				}
			}

			errorCode = 0;

			return true;
		}

		/// <summary>
		/// Change encryption key to be used in a given network - updates the key on the receiver to be used
		/// </summary>
		/// <param name="encryptionKey">value of the encryption key</param>
		/// <param name="Flags">Bitmap for reserved bits</param>
		/// <param name="errorCode">Error code</param>
		/// <returns>True if the operation is successful, false otherwise</returns>
		public bool SetEncryptionKey(byte[] encryptionKey, byte Flags, out byte errorCode) {
			// Passes the key array and the flags to the request as given, with no check here.
			// Returns true only for a confirmation with status WACP_SUCCESSFUL and throws
			// otherwise, using the same three-way check as Capture(byte, out byte) with byte 2
			// compared to 58.
			SetEncryptionKeyReq setEncryptionKeyMsg = new SetEncryptionKeyReq();
			setEncryptionKeyMsg.Flags = Flags;
			setEncryptionKeyMsg.EncryptionKey = encryptionKey;

			byte[] recvMsg = new byte[1];

			try {
				recvMsg = Relay(setEncryptionKeyMsg.WriteToBuffer(new List<byte>()).ToArray());
			} catch (WACPRelayExceptions ex) {
				switch (ex.Reason) {
					case WACPRelayExceptions.Failure.WACPRelayException_INT_InvalidParameters:
					case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeStarted:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error.");

					case WACPRelayExceptions.Failure.WACPRelayException_SEND_RequestCouldNotBeSent:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_MissingRelay, "WACP msg: no answer from relay device.");

					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataWasntReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataIsEmpty:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataFormatIsInvalid:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedADeliveryFailure:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedATimeOutWhileWaitingAConfirmation:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_TimeoutAtRelayLevel:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedAnswerReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedTimeOutReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedError:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");

					default:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error. uncaught exception.");
				}
			}

			// A null recv msg means message couldn't been sent
			if (recvMsg == null) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// A empty recv msg means the attempt to read the buffer isn't successful
			if (recvMsg.Length == 0) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// Parsing answer
			var setEncryptionKeyCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as SetEncryptionKeyCfm;

			if ((setEncryptionKeyCfm == null) || ((setEncryptionKeyCfm != null) && (setEncryptionKeyCfm.ProcessingStatus != (byte)WACP_STATUS.WACP_SUCCESSFUL))) {
				if (setEncryptionKeyCfm == null) {
					var errMsgCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as ErrorWACPCfm;

					if (errMsgCfm.ProcessingStatus != 0 && recvMsg[2] == 58) {
						errorCode = errMsgCfm.ProcessingStatus;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverRepliedWithErrorCfm, "WACP msg: msg sent and ERROR_CFM received.");
					} else {
						errorCode = 0;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
					}
				} else {
					throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverAnswerWithACfmIndicatingAnIssue, "WACP msg: msg sent but the answer contains an error code.");
				}
			}
			errorCode = 0;

			return true;
		}


		/// <summary>
		/// Get the factory serial number
		/// </summary>
		/// <param name="errorCode">Error code</param>
		/// <returns>Serial number (6 chars as a string)</returns>
		public string GetFactorySerialNumber(out byte errorCode) {
			// Returns the factory serial number only from a confirmation with status
			// WACP_SUCCESSFUL. Other outcomes throw, using the same three-way check as
			// Capture(byte, out byte) with byte 2 compared to 63.
			GetFactorySerialWACPReq getFactorySerialMsg = new GetFactorySerialWACPReq();

			byte[] recvMsg = new byte[1];

			try {
				recvMsg = Relay(getFactorySerialMsg.WriteToBuffer(new List<byte>()).ToArray());
			} catch (WACPRelayExceptions ex) {
				switch (ex.Reason) {
					case WACPRelayExceptions.Failure.WACPRelayException_INT_InvalidParameters:
					case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeStarted:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error.");

					case WACPRelayExceptions.Failure.WACPRelayException_SEND_RequestCouldNotBeSent:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_MissingRelay, "WACP msg: no answer from relay device.");

					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataWasntReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataIsEmpty:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataFormatIsInvalid:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedADeliveryFailure:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedATimeOutWhileWaitingAConfirmation:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_TimeoutAtRelayLevel:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedAnswerReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedTimeOutReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedError:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");

					default:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error. uncaught exception.");
				}
			}

			// A null recv msg means message couldn't been sent
			if (recvMsg == null) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// A empty recv msg means the attempt to read the buffer isn't successful
			if (recvMsg.Length == 0) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// Parsing answer
			var getFactorySerialCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as GetFactorySerialWACPCfm;

			if ((getFactorySerialCfm == null) || ((getFactorySerialCfm != null) && (getFactorySerialCfm.ProcessingStatus != (byte)WACP_STATUS.WACP_SUCCESSFUL))) {
				if (getFactorySerialCfm == null) {
					var errMsgCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as ErrorWACPCfm;

					if (errMsgCfm.ProcessingStatus != 0 && recvMsg[2] == 63) {
						errorCode = errMsgCfm.ProcessingStatus;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverRepliedWithErrorCfm, "WACP msg: msg sent and ERROR_CFM received.");
					} else {
						errorCode = 0;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
					}
				} else {
					throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverAnswerWithACfmIndicatingAnIssue, "WACP msg: msg sent but the answer contains an error code.");
				}
			}
			errorCode = 0;

			return getFactorySerialCfm.FactorySerialNumber;
		}

		/// <summary>
		/// Change service mode state
		/// </summary>
		/// <param name="newServiceModeState">New service mode state (1byte 0x00->Exit service mode, 0x01->Enter in service mode)</param>
		/// <param name="errorCode">Error code</param>
		/// <returns>True if the operation is successful, false otherwise</returns>		
		public bool SetServiceMode(byte newServiceModeState, out byte errorCode) {
			// Returns true only for a set-service-mode confirmation with status WACP_SUCCESSFUL,
			// and throws for the other outcomes using the same three-way check as Capture(byte,
			// out byte) with byte 2 compared to 33. Restore calls this as its last step, with
			// 0x00.
			SetServiceModeWACPReq setServiceModeMsg = new SetServiceModeWACPReq();
			setServiceModeMsg.ServiceModeState = newServiceModeState;

			byte[] recvMsg = new byte[1];

			try {
				recvMsg = Relay(setServiceModeMsg.WriteToBuffer(new List<byte>()).ToArray());
			} catch (WACPRelayExceptions ex) {
				switch (ex.Reason) {
					case WACPRelayExceptions.Failure.WACPRelayException_INT_InvalidParameters:
					case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeStarted:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error.");

					case WACPRelayExceptions.Failure.WACPRelayException_SEND_RequestCouldNotBeSent:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_MissingRelay, "WACP msg: no answer from relay device.");

					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataWasntReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataIsEmpty:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataFormatIsInvalid:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedADeliveryFailure:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedATimeOutWhileWaitingAConfirmation:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_TimeoutAtRelayLevel:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedAnswerReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedTimeOutReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedError:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");

					default:
						break;
				}
			}

			// A null recv msg means message couldn't been sent
			if (recvMsg == null) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// A empty recv msg means the attempt to read the buffer isn't successful
			if (recvMsg.Length == 0) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// Parsing answer
			var setServiceModeCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as SetServiceModeWACPCfm;

			if ((setServiceModeCfm == null) || ((setServiceModeCfm != null) && (setServiceModeCfm.ProcessingStatus != (byte)WACP_STATUS.WACP_SUCCESSFUL))) {
				if (setServiceModeCfm == null) {
					var errMsgCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as ErrorWACPCfm;

					if (errMsgCfm.ProcessingStatus != 0 && recvMsg[2] == 33) {
						errorCode = errMsgCfm.ProcessingStatus;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverRepliedWithErrorCfm, "WACP msg: msg sent and ERROR_CFM received.");
					} else {
						errorCode = 0;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
					}
				} else {
					throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverAnswerWithACfmIndicatingAnIssue, "WACP msg: msg sent but the answer contains an error code.");
				}
			}

			errorCode = 0;

			return true;
		}

		/// <summary>
		/// Get Service Mode State
		/// </summary>
		/// <returns>True if the service mode is enabled, false otherwise</returns>
		public bool GetServiceMode() {
			// Reads the service mode through ExtMonitoring, ignores its errorCode and lets its
			// exceptions propagate. The result is false when the answer was an error confirmation,
			// because that returns an empty ExtMonitoringInfos. It is also false when the 0xA0
			// test in ExtMonitoring skipped the field.
			byte errorCode = 0;
			ExtMonitoringInfos info = this.ExtMonitoring(out errorCode);
			return info.ServiceMode;
		}

		/// <summary>
		/// Sets the local EasyGain value directly on the DRx
		/// </summary>
		/// <param name="easyGainValue">New EasyGain Value (byte)</param>
		/// <param name="errorCode">Error code</param>
		/// <returns>True if the operation is successful, false otherwise</returns>
		public bool SetEasyGain(byte easyGainValue, out byte errorCode) {
			// Sends the EasyGain byte as given. Returns true only for a confirmation with status
			// WACP_SUCCESSFUL and throws otherwise, using the same three-way check as
			// Capture(byte, out byte) with byte 2 compared to 49.
			DrxSetEasyGainWACPReq setEasyGainMsg = new DrxSetEasyGainWACPReq();
			setEasyGainMsg.EasyGainValue = easyGainValue;

			byte[] recvMsg = new byte[1];

			try {
				recvMsg = Relay(setEasyGainMsg.WriteToBuffer(new List<byte>()).ToArray());
			} catch (WACPRelayExceptions ex) {
				switch (ex.Reason) {
					case WACPRelayExceptions.Failure.WACPRelayException_INT_InvalidParameters:
					case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeStarted:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error.");

					case WACPRelayExceptions.Failure.WACPRelayException_SEND_RequestCouldNotBeSent:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_MissingRelay, "WACP msg: no answer from relay device.");

					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataWasntReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataIsEmpty:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataFormatIsInvalid:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedADeliveryFailure:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedATimeOutWhileWaitingAConfirmation:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_TimeoutAtRelayLevel:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedAnswerReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedTimeOutReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedError:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");

					default:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error. uncaught exception.");
				}
			}

			// A null recv msg means message couldn't been sent
			if (recvMsg == null) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// A empty recv msg means the attempt to read the buffer isn't successful
			if (recvMsg.Length == 0) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// Parsing answer
			var setEasyGainCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as DrxSetEasyGainWACPCfm;

			if ((setEasyGainCfm == null) || ((setEasyGainCfm != null) && (setEasyGainCfm.ProcessingStatus != (byte)WACP_STATUS.WACP_SUCCESSFUL))) {
				if (setEasyGainCfm == null) {
					var errMsgCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as ErrorWACPCfm;

					if (errMsgCfm.ProcessingStatus != 0 && recvMsg[2] == 49) {
						errorCode = errMsgCfm.ProcessingStatus;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverRepliedWithErrorCfm, "WACP msg: msg sent and ERROR_CFM received.");
					} else {
						errorCode = 0;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
					}
				} else {
					throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverAnswerWithACfmIndicatingAnIssue, "WACP msg: msg sent but the answer contains an error code.");
				}
			}

			errorCode = 0;

			return true;
		}

		/// <summary>
		/// Gets the local EasyGain value directly from the DRx
		/// </summary>
		/// <param name="errorCode">Error code</param>
		/// <returns>byte</returns>
		public byte GetEasyGain(out byte errorCode) {
			// Returns the EasyGain value only from a confirmation with status WACP_SUCCESSFUL.
			// Other outcomes throw, using the same three-way check as Capture(byte, out byte) with
			// byte 2 compared to 51.
			DrxGetEasyGainWACPReq getEasyGainMsg = new DrxGetEasyGainWACPReq();

			byte[] recvMsg = new byte[1];

			try {
				recvMsg = Relay(getEasyGainMsg.WriteToBuffer(new List<byte>()).ToArray());
			} catch (WACPRelayExceptions ex) {
				switch (ex.Reason) {
					case WACPRelayExceptions.Failure.WACPRelayException_INT_InvalidParameters:
					case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeStarted:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error.");

					case WACPRelayExceptions.Failure.WACPRelayException_SEND_RequestCouldNotBeSent:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_MissingRelay, "WACP msg: no answer from relay device.");

					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataWasntReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataIsEmpty:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataFormatIsInvalid:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedADeliveryFailure:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedATimeOutWhileWaitingAConfirmation:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_TimeoutAtRelayLevel:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedAnswerReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedTimeOutReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedError:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");

					default:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error. uncaught exception.");
				}
			}

			// A null recv msg means message couldn't been sent
			if (recvMsg == null) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// A empty recv msg means the attempt to read the buffer isn't successful
			if (recvMsg.Length == 0) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// Parsing answer
			var getEasyGainCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as DrxGetEasyGainWACPCfm;

			if ((getEasyGainCfm == null) || ((getEasyGainCfm != null) && (getEasyGainCfm.ProcessingStatus != (byte)WACP_STATUS.WACP_SUCCESSFUL))) {
				if (getEasyGainCfm == null) {
					var errMsgCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as ErrorWACPCfm;

					if (errMsgCfm.ProcessingStatus != 0 && recvMsg[2] == 51) {
						errorCode = errMsgCfm.ProcessingStatus;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverRepliedWithErrorCfm, "WACP msg: msg sent and ERROR_CFM received.");
					} else {
						errorCode = 0;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
					}
				} else {
					throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverAnswerWithACfmIndicatingAnIssue, "WACP msg: msg sent but the answer contains an error code.");
				}
			}

			errorCode = 0;

			return getEasyGainCfm.EasyGainValue;
		}

		/// <summary>
		/// Sets the local R-Load value directly on the DRx
		/// </summary>
		/// <param name="resistorLoadValue">R-Load Value, Only 5 LSB are valid (byte)</param>
		/// <param name="easyGainOffset">Easy Gain Offset to be store for EG target calculation in Standard solution</param>
		/// <param name="errorCode">Error code</param>
		/// <returns>True if the operation is successful, false otherwise</returns>
		public bool SetRLoad(byte resistorLoadValue, byte easyGainOffset, out byte errorCode) {
			// Both bytes are passed to the request without masking. Returns true only for a
			// confirmation with status WACP_SUCCESSFUL and throws otherwise, using the same
			// three-way check as Capture(byte, out byte) with byte 2 compared to 53.
			DrxSetRLoadWACPReq setRLoadMsg = new DrxSetRLoadWACPReq();
			setRLoadMsg.ResistorLoadValue = resistorLoadValue;
			setRLoadMsg.EasyGainOffset = easyGainOffset;

			byte[] recvMsg = new byte[1];

			try {
				recvMsg = Relay(setRLoadMsg.WriteToBuffer(new List<byte>()).ToArray());
			} catch (WACPRelayExceptions ex) {
				switch (ex.Reason) {
					case WACPRelayExceptions.Failure.WACPRelayException_INT_InvalidParameters:
					case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeStarted:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error.");

					case WACPRelayExceptions.Failure.WACPRelayException_SEND_RequestCouldNotBeSent:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_MissingRelay, "WACP msg: no answer from relay device.");

					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataWasntReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataIsEmpty:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataFormatIsInvalid:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedADeliveryFailure:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedATimeOutWhileWaitingAConfirmation:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_TimeoutAtRelayLevel:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedAnswerReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedTimeOutReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedError:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");

					default:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error. uncaught exception.");
				}
			}

			// A null recv msg means message couldn't been sent
			if (recvMsg == null) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// A empty recv msg means the attempt to read the buffer isn't successful
			if (recvMsg.Length == 0) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// Parsing answer
			var setRLoadCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as DrxSetRLoadWACPCfm;

			if ((setRLoadCfm == null) || ((setRLoadCfm != null) && (setRLoadCfm.ProcessingStatus != (byte)WACP_STATUS.WACP_SUCCESSFUL))) {
				if (setRLoadCfm == null) {
					var errMsgCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as ErrorWACPCfm;

					if (errMsgCfm.ProcessingStatus != 0 && recvMsg[2] == 53) {
						errorCode = errMsgCfm.ProcessingStatus;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverRepliedWithErrorCfm, "WACP msg: msg sent and ERROR_CFM received.");
					} else {
						errorCode = 0;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
					}
				} else {
					throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverAnswerWithACfmIndicatingAnIssue, "WACP msg: msg sent but the answer contains an error code.");
				}
			}

			errorCode = 0;

			return true;
		}


		/// <summary>
		/// Gets the local R-Load value directly from the DRx
		/// </summary>
		/// <param name="errorCode">Error code</param>
		/// <param name="resistorLoadValue">R-Load Value</param>
		/// <param name="easyGainOffset">Easy Gain Offset</param>
		public void GetRLoad(out byte resistorLoadValue, out byte easyGainOffset, out byte errorCode) {
			// The two out values are assigned only on the success path. Every failure throws,
			// using the same three-way check as Capture(byte, out byte) with byte 2 compared to
			// 55.
			DrxGetRLoadWACPReq getRLoadMsg = new DrxGetRLoadWACPReq();

			byte[] recvMsg = new byte[1];

			try {
				recvMsg = Relay(getRLoadMsg.WriteToBuffer(new List<byte>()).ToArray());
			} catch (WACPRelayExceptions ex) {
				switch (ex.Reason) {
					case WACPRelayExceptions.Failure.WACPRelayException_INT_InvalidParameters:
					case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeStarted:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error.");

					case WACPRelayExceptions.Failure.WACPRelayException_SEND_RequestCouldNotBeSent:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_MissingRelay, "WACP msg: no answer from relay device.");

					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataWasntReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataIsEmpty:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataFormatIsInvalid:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedADeliveryFailure:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedATimeOutWhileWaitingAConfirmation:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_TimeoutAtRelayLevel:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedAnswerReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedTimeOutReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedError:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");

					default:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error. uncaught exception.");
				}
			}

			// A null recv msg means message couldn't been sent
			if (recvMsg == null) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// A empty recv msg means the attempt to read the buffer isn't successful
			if (recvMsg.Length == 0) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// Parsing answer
			var getRLoadCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as DrxGetRLoadWACPCfm;

			if ((getRLoadCfm == null) || ((getRLoadCfm != null) && (getRLoadCfm.ProcessingStatus != (byte)WACP_STATUS.WACP_SUCCESSFUL))) {
				if (getRLoadCfm == null) {
					var errMsgCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as ErrorWACPCfm;

					if (errMsgCfm.ProcessingStatus != 0 && recvMsg[2] == 55) {
						errorCode = errMsgCfm.ProcessingStatus;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverRepliedWithErrorCfm, "WACP msg: msg sent and ERROR_CFM received.");
					} else {
						errorCode = 0;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
					}
				} else {
					throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverAnswerWithACfmIndicatingAnIssue, "WACP msg: msg sent but the answer contains an error code.");
				}
			}


			errorCode = 0;
			resistorLoadValue = getRLoadCfm.ResistorLoadValue;
			easyGainOffset = getRLoadCfm.EasyGainOffset;
		}

		/// <summary>
		/// Sets the local Config bit on the DRx
		/// </summary>
		/// <param name="configIdentifier">Config Identifier </param>
		/// <param name="bitPosition">Bit position to be set in the current config byte according to enumarated configuration: only 3:0 values are available</param>
		/// <param name="bitValue">Value to be applied: only 3:0 values are available</param>
		/// <param name="errorCode">Error code</param>
		/// <returns>True if the operation is successful, false otherwise</returns>
		public bool SetConfig(byte configIdentifier, byte bitPosition, byte bitValue, out byte errorCode) {
			// The identifier, bit position and bit value are passed to the request without any
			// range check here. Returns true only for a confirmation with status WACP_SUCCESSFUL
			// and throws otherwise, using the same three-way check as Capture(byte, out byte) with
			// byte 2 compared to 47.
			DrxSetConfigWACPReq setConfigMsg = new DrxSetConfigWACPReq();
			setConfigMsg.ConfigurationIdentifier = configIdentifier;
			setConfigMsg.BitPosition = bitPosition;
			setConfigMsg.BitValue = bitValue;

			byte[] recvMsg = new byte[1];

			try {
				recvMsg = Relay(setConfigMsg.WriteToBuffer(new List<byte>()).ToArray());
			} catch (WACPRelayExceptions ex) {
				switch (ex.Reason) {
					case WACPRelayExceptions.Failure.WACPRelayException_INT_InvalidParameters:
					case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeStarted:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error.");

					case WACPRelayExceptions.Failure.WACPRelayException_SEND_RequestCouldNotBeSent:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_MissingRelay, "WACP msg: no answer from relay device.");

					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataWasntReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataIsEmpty:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataFormatIsInvalid:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedADeliveryFailure:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedATimeOutWhileWaitingAConfirmation:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_TimeoutAtRelayLevel:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedAnswerReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedTimeOutReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedError:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");

					default:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error. uncaught exception.");
				}
			}

			// A null recv msg means message couldn't been sent
			if (recvMsg == null) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// A empty recv msg means the attempt to read the buffer isn't successful
			if (recvMsg.Length == 0) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// Parsing answer
			var setConfigCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as DrxSetConfigWACPCfm;

			if ((setConfigCfm == null) || ((setConfigCfm != null) && (setConfigCfm.ProcessingStatus != (byte)WACP_STATUS.WACP_SUCCESSFUL))) {
				if (setConfigCfm == null) {
					var errMsgCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as ErrorWACPCfm;

					if (errMsgCfm.ProcessingStatus != 0 && recvMsg[2] == 47) {
						errorCode = errMsgCfm.ProcessingStatus;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverRepliedWithErrorCfm, "WACP msg: msg sent and ERROR_CFM received.");
					} else {
						errorCode = 0;
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
					}
				} else {
					throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverAnswerWithACfmIndicatingAnIssue, "WACP msg: msg sent but the answer contains an error code.");
				}
			}

			errorCode = 0;

			return true;
		}



		/// <summary>
		/// Immediately sets the current speech gate on the local device
		/// </summary>
		/// <param name="newSpeechGate">New Speech Gate State (byte)</param>
		public void SetSpeechGate(byte newSpeechGate) {
			// Sends an indication, and the payload Relay returns is discarded. Relay still needs a
			// relay confirmation report within its polling window and a transfer-complete status;
			// otherwise it throws, and the switch below maps the reason.
			DrxSpeechGateWACPInd speechGateMsg = new DrxSpeechGateWACPInd();
			speechGateMsg.SpeechGateStatus = newSpeechGate;

			try {
				Relay(speechGateMsg.WriteToBuffer(new List<byte>()).ToArray());
			} catch (WACPRelayExceptions ex) {
				// This mapping differs from the other commands. No confirmation, an empty or
				// invalid confirmation, and a stack time-out become InternalError. A delivery
				// failure, a relay time-out, an unexpected answer, an unexpected time-out and an
				// unexpected error become DeliveryIssueInStack.
				switch (ex.Reason) {
					case WACPRelayExceptions.Failure.WACPRelayException_INT_InvalidParameters:
					case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeStarted:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error.");

					case WACPRelayExceptions.Failure.WACPRelayException_SEND_RequestCouldNotBeSent:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_MissingRelay, "WACP msg: no answer from relay device.");

					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataWasntReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataIsEmpty:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataFormatIsInvalid:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedATimeOutWhileWaitingAConfirmation:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: unexpected error received from low-level stack");

					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedADeliveryFailure:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_TimeoutAtRelayLevel:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedAnswerReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedTimeOutReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedError:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_DeliveryIssueInStack, "WACP msg: msg sent, and a delivery failure occured.");

					default:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error. uncaught exception.");
				}
			}
		}

		/// <summary>
		/// Factory Reset message
		/// </summary>
		/// <param name="errorCode">Error code</param>
		/// <returns>True if success, false otherwise</returns>
		public bool FactoryReset(out byte errorCode) {
			// Sends a factory reset and, when the receiver confirms with WACP_SUCCESSFUL, reboots
			// it through Reboot and returns that result. An answer that is not a factory reset
			// confirmation returns false, with errorCode taken from an error confirmation whose
			// byte 2 is 39. A factory reset confirmation with any other status throws.
			bool outroRun = false;
			FactoryResetWACPReq factoryMessage = new FactoryResetWACPReq();

			byte[] recvMsg = new byte[1];

			try {
				recvMsg = Relay(factoryMessage.WriteToBuffer(new List<byte>()).ToArray());
			} catch (WACPRelayExceptions ex) {
				switch (ex.Reason) {
					case WACPRelayExceptions.Failure.WACPRelayException_INT_InvalidParameters:
					case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeStarted:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error.");

					case WACPRelayExceptions.Failure.WACPRelayException_SEND_RequestCouldNotBeSent:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_MissingRelay, "WACP msg: no answer from relay device.");

					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataWasntReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataIsEmpty:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataFormatIsInvalid:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedADeliveryFailure:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedATimeOutWhileWaitingAConfirmation:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_TimeoutAtRelayLevel:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedAnswerReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedTimeOutReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedError:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");

					default:
						break;
				}
			}

			// A null recv msg means message couldn't been sent
			if (recvMsg == null) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// A empty recv msg means the attempt to read the buffer isn't successful
			if (recvMsg.Length == 0) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// Parsing answer
			var factoryCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as FactoryResetWACPCfm;
			if (factoryCfm == null) {
				var errMsgCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as ErrorWACPCfm;

				if (errMsgCfm.ProcessingStatus != 0 && recvMsg[2] == 39) {
					errorCode = errMsgCfm.ProcessingStatus;
				} else {
					errorCode = 0;
				}

				return false;
			}

			errorCode = 0;

			// errorCode is passed on to Reboot, so after a reboot it holds the last code Reboot
			// saw. Both branches of the switch set outroRun, so any WACPMessageExceptions from
			// Reboot makes the method return false instead of throwing.
			if ((factoryCfm != null) && (factoryCfm.ProcessingStatus == (byte)WACP_STATUS.WACP_SUCCESSFUL)) {
				try {
					return Reboot(out errorCode);
				} catch (WACPMessageExceptions ex) {
					WACPMessageExceptions.Failure failureCode = ex.Reason;
					switch (failureCode) {
						case WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly:
						case WACPMessageExceptions.Failure.WACPMsgException_ErrorAtReboot_BadStatusRecv:
							outroRun = true;
							break;

						case WACPMessageExceptions.Failure.WACPMsgException_MissingRelay:
						case WACPMessageExceptions.Failure.WACPMsgException_InternalError:
						default:
							outroRun = true;
							break;
					}
				}

				return !outroRun;
			} else {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverAnswerWithACfmIndicatingAnIssue, "WACP msg: msg sent but the answer contains an error code.");
			}

		}

		/// <summary>
		/// Monitoring 4 Licens (4L) 
		/// </summary>
		/// <param name="errorCode">error coming from receiver - 0 if everyting is ok</param>
		/// <returns>information from monitoring</returns>
		public MonitoringInfos Monitoring4License(out byte errorCode) {
			// Builds the request and handles the relay the same way as Monitoring, but with the
			// license monitoring request and confirmation. The error confirmation's byte 2 is
			// compared to 111, and the firmware string always has 0 as its third field.
			Monitor4LicenseWACPReq monitoringMessage = new Monitor4LicenseWACPReq();
			monitoringMessage.TxCategory = (byte)CreatorTXCategory;
			monitoringMessage.AllowedTxCategory = AllowedTxCategory;
			monitoringMessage.AllowedRxCategory = AllowedRxCategory;
			monitoringMessage.Monitoring4LicenseType = (byte)MonitoringType;

			// Null dest Mac address, in case of relative
			DestAddress = null;

			byte[] recvMsg = new byte[1];
			try {
				recvMsg = Relay(monitoringMessage.WriteToBuffer(new List<byte>()).ToArray());
			} catch (WACPRelayExceptions ex) {
				switch (ex.Reason) {
					case WACPRelayExceptions.Failure.WACPRelayException_INT_InvalidParameters:
					case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeStarted:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error.");

					case WACPRelayExceptions.Failure.WACPRelayException_SEND_RequestCouldNotBeSent:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_MissingRelay, "WACP msg: no answer from relay device.");

					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataWasntReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataIsEmpty:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataFormatIsInvalid:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedADeliveryFailure:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedATimeOutWhileWaitingAConfirmation:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_TimeoutAtRelayLevel:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedAnswerReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedTimeOutReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedError:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");

					default:
						break;
				}
			}

			// A null recv msg means message couldn't been sent.
			if (recvMsg == null) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// A empty recv msg means the attempt to read the buffer isn't successful.
			if (recvMsg.Length == 0) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// Parsing answer
			var msgCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as Monitor4LicenseWACPCfm;
			if (msgCfm == null) {
				var errMsgCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as ErrorWACPCfm;

				if (errMsgCfm.ProcessingStatus != 0 && recvMsg[2] == 111) {
					errorCode = errMsgCfm.ProcessingStatus;
				} else {
					errorCode = 0;
				}
			} else {
				errorCode = 0;
			}

			MonitoringInfos monitoringInformations = new MonitoringInfos();
			// Relay copies the answering device's address only for a WACP_MONITORING_CFM answer.
			// That is a different command from this confirmation, since both are separate keys of
			// cfmDictionnary, so for a license monitoring answer DestAddress is still the null set
			// above.
			monitoringInformations.MacAddress = DestAddress;
			monitoringInformations.Status = msgCfm.Status;
			monitoringInformations.DisplaySerialNumber = msgCfm.DisplaySerialNumber;
			monitoringInformations.NetworkId = msgCfm.NetworkId;
			// Always formatted from the two low bytes as high.low.0, with no remote-device special
			// case. A four-byte value 0x00120304 on a little-endian host gives "3.4.0".
			byte[] version_FW = BitConverter.GetBytes(msgCfm.FirmwareVersion);
			monitoringInformations.FirmwareVersion = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.0", version_FW[1].ToString("D", CultureInfo.InvariantCulture), version_FW[0].ToString("D", CultureInfo.InvariantCulture));
			monitoringInformations.AverageLinkQuality = msgCfm.AverageLinkQuality;
			return monitoringInformations;
		}

		/// <summary>
		/// Get License Info (GLI) 
		/// </summary>
		/// <param name="errorCode">error coming from receiver - 0 if everyting is ok</param>
		/// <returns>license information</returns>
		public RogerLicenseInfo GetRogerLicenseInformation(out byte errorCode) {
			// Sends a license information request and copies the confirmation's transaction
			// counter, license status, RILID, peer DSN and peer MAC address into a
			// RogerLicenseInfo. errorCode is taken from an error confirmation whose byte 2 is 97.
			GetLicenseInfoWACPReq getLicenseInfoMessage = new GetLicenseInfoWACPReq();

			byte[] recvMsg = new byte[1];
			try {
				recvMsg = Relay(getLicenseInfoMessage.WriteToBuffer(new List<byte>()).ToArray());
			} catch (WACPRelayExceptions ex) {
				switch (ex.Reason) {
					case WACPRelayExceptions.Failure.WACPRelayException_INT_InvalidParameters:
					case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeStarted:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_InternalError, "WACP msg: internal error.");

					case WACPRelayExceptions.Failure.WACPRelayException_SEND_RequestCouldNotBeSent:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_MissingRelay, "WACP msg: no answer from relay device.");

					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataWasntReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataIsEmpty:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataFormatIsInvalid:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedADeliveryFailure:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedATimeOutWhileWaitingAConfirmation:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_TimeoutAtRelayLevel:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedAnswerReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedTimeOutReceived:
					case WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedError:
						throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");

					default:
						break;
				}
			}

			// A null recv msg means message couldn't been sent.
			if (recvMsg == null) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// A empty recv msg means the attempt to read the buffer isn't successful.
			if (recvMsg.Length == 0) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: msg sent but no or bad answer received.");
			}

			// Parsing answer
			var msgCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as GetLicenseInfoWACPCfm;
			if (msgCfm == null) {
				var errMsgCfm = ToWACPMessageCfm(recvMsg.ToList<byte>()) as ErrorWACPCfm;

				if (errMsgCfm.ProcessingStatus != 0 && recvMsg[2] == 97) {
					errorCode = errMsgCfm.ProcessingStatus;
				} else {
					errorCode = 0;
				}
			} else {
				errorCode = 0;
			}

			var zeroDifference = string.Compare(msgCfm.ToString(), "E_WACP_ERROR_CFM");
			if (zeroDifference == 0) {
				throw new WACPMessageExceptions(WACPMessageExceptions.Failure.WACPMsgException_ReceiverDoesntAnswerCorrectly, "WACP msg: cfm is invalid. Unknown message answer received (E_WACP_ERROR_CFM).");
			}

			RogerLicenseInfo licenseInformation = new RogerLicenseInfo {
				TransactionCounter = msgCfm.TransactionCounter,
				LicenseStatus = msgCfm.LicenseStatus,
				RILID = msgCfm.RILID,
				PeerDSN = msgCfm.PeerDSN,
				PeerMacAddress = msgCfm.PeerMAC
			};

			return licenseInformation;
		}
		#endregion

		#region private members
		/// <summary>
		/// Set only by the constructor, and only when a device is given. With a null device it
		/// stays null, and every method that reaches Device or its HidDevice throws
		/// NullReferenceException.
		/// </summary>
		private IWAPlinkBaseClass Device { get; set; }
		/// <summary>
		/// Read timeout applied to the HID device only for the duration of each Read below. The
		/// constructor copies the device's own value, so both start out equal.
		/// </summary>
		public int ReadTimeout { get; set; }
		public int WriteTimeout { get; set; }
		/// <summary>
		/// Copied into every relay request and into the RebootAndSwitch request.
		/// </summary>
		public WacpTransportChannel TransportChannel { get; set; }
		/// <summary>
		/// Destination of relayed requests; null is sent as an empty address. Monitoring and
		/// Monitoring4License clear it, and Relay sets it from a WACP_MONITORING_CFM answer, so a
		/// Monitoring call also decides where the following commands are sent.
		/// </summary>
		public byte[] DestAddress { get; set; }
		/// <summary>
		/// Acknowledgement flag copied into every relay request and into the RebootAndSwitch
		/// request.
		/// </summary>
		public bool AckRequest { get; set; }
		/// <summary>
		/// Used both as the byte sent in monitoring and sync requests and as the key into both
		/// category tables.
		/// </summary>
		public CreatorTxCategories CreatorTXCategory { get; set; }
		/// <summary>
		/// Looks up the six-byte array for CreatorTXCategory and returns null when the category has
		/// no entry. The array returned is the one stored in the static table and shared by all
		/// instances, so writing into it changes what every later request sends.
		/// </summary>
		public byte[] AllowedTxCategory {
			get {
				byte[] data = new byte[6];
				if (!AllowedTXCategories.TryGetValue(CreatorTXCategory, out data))
					return null;
				return data;
			}
		}

		/// <summary>
		/// Also looked up by CreatorTXCategory, not by a separate receiver category; null when the
		/// category is missing.
		/// </summary>
		public byte[] AllowedRxCategory {
			get {
				byte[] data = new byte[6];
				if (!AllowedRXCategories.TryGetValue(CreatorTXCategory, out data))
					return null;
				return data;
			}
		}


		/// <summary>
		/// Cast to a byte for the monitoring and license monitoring requests.
		/// </summary>
		public MonitoringTypes MonitoringType { get; set; }

		/// <summary>
		/// Wacp Request logging callback
		/// </summary>
		public LogCommand CallbackLogRequest { get; set; }

		/// <summary>
		/// Wacp Confirmation logging callback
		/// </summary>
		public LogCommand CallbackLogConfirmation { get; set; }

		/// <summary>
		/// Tracks whether the relay is considered running. Start, Stop and RebootAndSwitch set it
		/// from their confirmations, ForcesRelayStatus overrides it, and Relay calls Start before
		/// sending whenever it is false.
		/// </summary>
		private bool RelayStarted { get; set; }

		#endregion

		#region public methods

		/// <summary>
		/// Overrides RelayStarted without any device traffic. True makes the next Relay skip Start;
		/// false makes it call Start first.
		/// </summary>
		public void ForcesRelayStatus(bool started) {
			RelayStarted = started;
		}

		/// <summary>
		/// Copies the given device's HID read and write timeouts as the defaults. With a null
		/// device nothing is set and both timeouts stay 0.
		/// </summary>
		public WACPRelay(IWAPlinkBaseClass dev) {
			if (dev != null) {
				this.Device = dev;
				this.ReadTimeout = dev.HidDevice.ReadTimeout;
				this.WriteTimeout = dev.HidDevice.WriteTimeout;
			}
		} // WACPRelay

		~WACPRelay() {
		} // ~WACPRelay

		#endregion

		#region private methods

		/// <summary>
		/// Sends one WACP payload through the relay and returns the WACP payload of the answer. The
		/// steps, in order: start the relay if RelayStarted is false, write the relay request and
		/// log it, poll for the relay confirmation, validate and log it, then map its status. Only
		/// e_transfer_complete returns; every other status throws a WACPRelayExceptions.
		/// </summary>
		private byte[] Relay(byte[] message) {
			if (message == null) {
				throw new WACPRelayExceptions(WACPRelayExceptions.Failure.WACPRelayException_INT_InvalidParameters, "Relay error: there's no message to send. Check parameters.");
			} // if

			// Start relay if needed
			if (!RelayStarted) {
				// Start reasons that mean a bad start confirmation become RelayCouldNotBeStarted.
				// Every other Start failure, including a request that could not be written or a
				// confirmation that was not read, becomes RECV_UnexpectedError. A Start that
				// returns false without throwing does not prevent the send below.
				try {
					Start();
				} // start relay

				catch (WACPRelayExceptions ex) {
					WACPRelayExceptions.Failure failureCode = ex.Reason;
					switch (failureCode) {
						case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayStartConfirmationContainsIssues:
						case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayStopConfirmationContainsIssues:
						case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayStopConfirmationHasBadStatus:
						case WACPRelayExceptions.Failure.WACPRelayException_INT_RelayStartConfirmationHasBadStatus:
							throw new WACPRelayExceptions(WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeStarted, "Relay error: relay couldn't be started.");

						default:
							throw new WACPRelayExceptions(WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedError, "Relay error: unknown error code received from starting relay.");
					}
				} // WACPRelayExceptions
			} // if

			// Sending the message to the relay
			var WacpRelayReq = new Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol.RelayWACPReq(this.Device.HidDevice, this.Device.Id);
			WacpRelayReq.TransportChannel = TransportChannel;
			// A null DestAddress is sent as an empty address.
			WacpRelayReq.DeviceAddress = DestAddress ?? new byte[0];
			WacpRelayReq.AckRequestStatus = AckRequest;
			WacpRelayReq.Message = message;
			// Write returns false when the HID write fails. That is reported as
			// SEND_RequestCouldNotBeSent, which the commands map to MissingRelay.
			if (!Write(WacpRelayReq.GetReportData())) {
				throw new WACPRelayExceptions(WACPRelayExceptions.Failure.WACPRelayException_SEND_RequestCouldNotBeSent, "Relay error: can't send request through relay.");
			} // WACPRelayException

			// Log the request
			if (CallbackLogRequest != null) {
				// The request is logged only after it was written, with its first byte as the
				// command id.
				CallbackLogRequest(message[0], message);
			}

			// Waiting for CFM while msg hasn't been read and we don't reach the time out.
			bool gotCfmFromRelay = false;
			byte[] msgToForward = new byte[1];

			// Polls up to MaxNumberOfAttemptsToPollForRelayCfm (6) times, with a 500 ms pause
			// after each null or empty read. Each Read can also block for up to ReadTimeout, so
			// six empty reads take six read time-outs plus 3 s of pauses. The first non-empty
			// report ends the loop.
			for (int attempt = 0; attempt < MaxNumberOfAttemptsToPollForRelayCfm && !gotCfmFromRelay; ++attempt) {
				msgToForward = Read();

				if (msgToForward == null) {
					Thread.Sleep(500);
					continue;
				} else {
					if (msgToForward.Length == 0) {
						Thread.Sleep(500);
						continue;
					}

					gotCfmFromRelay = true;
				} // if (msgToForward == null)
			} // for

			// Six empty polls raise RECV_ConfirmationDataWasntReceived.
			if (!gotCfmFromRelay) {
				throw new WACPRelayExceptions(WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataWasntReceived, "Relay error: can't receive confirmation through relay.");
			} // if

			// Build the CFM message received
			Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol.RelayWACPCfm WacpRelayCfm = new Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol.RelayWACPCfm(msgToForward, false);

			// Checking if the cfm received is valid.
			if (WacpRelayCfm == null) {
				throw new WACPRelayExceptions(WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataIsEmpty, "Relay error: confirmation data received is empty.");
			}

			// A report that the confirmation parser flags as an error or as not valid raises
			// ConfirmationDataFormatIsInvalid before its status is examined.
			if (WacpRelayCfm.IsError || !WacpRelayCfm.IsValid) {
				throw new WACPRelayExceptions(WACPRelayExceptions.Failure.WACPRelayException_RECV_ConfirmationDataFormatIsInvalid, "Relay error: confirmation data received is invalid.");
			}

			// Log the confirmation
			if (CallbackLogConfirmation != null && WacpRelayCfm.LengthMessage > 0) {
				// The confirmation is logged only when it carries a payload, with its first byte
				// as the command id. Logging happens before the status is mapped, so failed
				// transfers that carry a payload are logged too.
				CallbackLogConfirmation(WacpRelayCfm.Message[0], WacpRelayCfm.Message);
			}

			switch ((WacpRelayStatus)WacpRelayCfm.Status) {
				case WacpRelayStatus.e_transfer_complete:
					// Only a WACP_MONITORING_CFM answer updates DestAddress; this is how
					// Monitoring learns the answering device's address.
					if (WacpRelayCfm.LengthMessage > 0 && (WacpRelayCfm.Message[0] == (byte)WACPCommand.WACP_MONITORING_CFM)) {
						DestAddress = WacpRelayCfm.DeviceAddress;
					}

					// The returned bytes are the WACP payload. Byte 0 selects the parser in
					// ToWACPMessageCfm, and the error fallbacks in the commands read byte 2.
					return WacpRelayCfm.Message;

				case WacpRelayStatus.e_transfer_failed:
					throw new WACPRelayExceptions(WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedADeliveryFailure, "Relay error: stack indicated a delivery failure.");

				case WacpRelayStatus.e_transfer_timed_out_in_stack:
					throw new WACPRelayExceptions(WACPRelayExceptions.Failure.WACPRelayException_RECV_PWPStackIndicatedATimeOutWhileWaitingAConfirmation, "Relay error: stack indicated a time out waiting from CFM.");

				case WacpRelayStatus.e_transfer_timed_out_in_relay:
					throw new WACPRelayExceptions(WACPRelayExceptions.Failure.WACPRelayException_RECV_TimeoutAtRelayLevel, "Relay error: relay itslelf reached a time out.");

				case WacpRelayStatus.e_transfer_relay_unexpected_answer_received:
					throw new WACPRelayExceptions(WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedAnswerReceived, "Relay error: unexpected answer received.");

				case WacpRelayStatus.e_transfer_relay_unexpected_time_out_received:
					throw new WACPRelayExceptions(WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedTimeOutReceived, "Relay error: unexpected time out received.");

				default:
					// Any status other than the named ones raises RECV_UnexpectedError, with the
					// numeric status in the message.
					throw new WACPRelayExceptions(WACPRelayExceptions.Failure.WACPRelayException_RECV_UnexpectedError, "Relay error: unknown error code received from relay:'" + WacpRelayCfm.Status.ToString() + "'.");
			}
		}


		/// <summary>
		/// Turns a payload into a confirmation object chosen by its first byte. Callers check that
		/// the buffer is not empty before calling, since an empty buffer fails at index 0. Unknown
		/// command ids still produce an object, an UnknownWACPMessage, so callers get null only
		/// from their own 'as' casts.
		/// </summary>
		private WACPMessage ToWACPMessageCfm(List<byte> buffer) {
			WACPCommand commandId = (WACPCommand)buffer.ToArray()[0];

			// Find the solution for the message to be generated
			WACPMessage wacpMessageToGenerate = null;
			// ContainsKey and the indexer both look up the command id. The stored delegate is cast
			// to FromBuffer, and its result is cast to WACPMessage.
			if (cfmDictionnary.ContainsKey(commandId)) {
				wacpMessageToGenerate = (WACPMessage)((FromBuffer)cfmDictionnary[commandId]).Invoke(buffer);
			} else {
				// Unknown message: wrap, but not analysed.
				wacpMessageToGenerate = new UnknownWACPMessage();
				wacpMessageToGenerate.ReadFromBuffer(buffer);
			}
			return wacpMessageToGenerate;
		}

		public bool IsRelayStarted() {
			return this.RelayStarted;
		}

		/// <summary>
		/// Wacp Start request
		/// </summary>
		/// <returns>True if Done, false otherwise.</returns>
		public bool Start() {
			// Sends a relay start request, waits 500 ms and reads one report as the start
			// confirmation. Only the four device types listed below get an extended phase that
			// repeats the request while the relay is not started. A failed write or a null read
			// throws, while a bad confirmation only leads to false.
			byte[] recvMessage = new byte[1];
			StartWACPReq startMsg = new StartWACPReq(this.Device.HidDevice, this.Device.Id);

			// Writing start
			bool BufferWrote = Write(startMsg.GetReportData());

			if (BufferWrote == false) {
				throw new WACPRelayExceptions(WACPRelayExceptions.Failure.WACPRelayException_INT_RelayStartRequestCouldntBeSent, "Relay error: failed to send WACP_Start_REQ.");
			}

			// Wait 500 ms
			Thread.Sleep(500);

			// Check if start has been ok
			recvMessage = Read();

			// Checking confirmation message
			if (recvMessage == null) {
				throw new WACPRelayExceptions(WACPRelayExceptions.Failure.WACPRelayException_INT_RelayStartConfirmationWasntReceived, "Relay error: failed to recv WACP_Start_CFM.");
			}

			// Parsing data received
			StartWACPCfm startCfm = new StartWACPCfm(recvMessage, false);
			// RelayStarted becomes true when the confirmation is valid, is not an error, and has
			// status RelayStatusDone (1) or RelayStatusStartAlreadyDone (5). The extended phase
			// below uses the same test.
			this.RelayStarted = startCfm != null
								&& startCfm.IsValid
								&& !startCfm.IsError
								&& ((startCfm.Status == RelayStatusDone) || startCfm.Status == RelayStatusStartAlreadyDone);

			// Only these devices need the extended start
			switch (this.Device.Type) {
				case ElrotoDeviceType.CovertC:
				case ElrotoDeviceType.TitaniaMicrophone:
				case ElrotoDeviceType.RogerTouchscreenMic_S:
				case ElrotoDeviceType.RogerSFTouchscreenMic:
					break;

				// Device types not listed return the result of the single exchange, true or false.
				default:
					return this.RelayStarted;
			}

			// At this stage we're trying to poll receiver, with StartWACP whether it is started or not.
			// This will be an extended format.
			int numberOfTries = 1;
			// Extended phase: up to MaxNumberOfTry (20) more requests, each followed by a 500 ms
			// pause and one read, stopping once a confirmation reports a started relay. Twenty
			// failures take at least 10 s of pauses on top of the first 0.5 s and return false. A
			// failed write or a null read during this phase throws its own ExtendedPhase reason.
			while ((numberOfTries <= MaxNumberOfTry) && !(this.RelayStarted)) {


				// Writing start
				StartWACPReq pollMsg = new StartWACPReq(this.Device.HidDevice, this.Device.Id);
				if (Write(pollMsg.GetReportData()) == false) {
					throw new WACPRelayExceptions(WACPRelayExceptions.Failure.WACPRelayException_INT_RelayStartRequestCouldntBeSentDuringExtendedPhase, "Relay error: failed to send WACP_Start_REQ during polling.");
				}

				// Wait 500 ms
				Thread.Sleep(500);

				// Reading confirmation
				recvMessage = Read();
				if (recvMessage == null) {
					throw new WACPRelayExceptions(WACPRelayExceptions.Failure.WACPRelayException_INT_RelayStartConfirmationWasntReceivedDuringExtendedPhase, "Relay error: failed to recv WACP_Start_CFM during polling.");
				}

				// Checking confirmation message
				StartWACPCfm startcfm = new StartWACPCfm(recvMessage, false);
				this.RelayStarted = startcfm != null
									&& startcfm.IsValid
									&& !startcfm.IsError
									&& ((startcfm.Status == RelayStatusDone) || startcfm.Status == RelayStatusStartAlreadyDone);

				numberOfTries++;
			}
			return this.RelayStarted;
		}


		/// <summary>
		/// Wacp Stop request
		/// </summary>
		/// <returns>True if Done, false otherwise.</returns>
		public bool Stop() {
			// Sends a relay stop request and reads one report as its confirmation, with no pause
			// before the read. RelayStarted is cleared only when the confirmation is valid, is not
			// an error, and has status RelayStatusDone (1) or RelayStatusStopAlreadyDone (6); in
			// every other case it is set to true. Returns true when the relay is now considered
			// stopped.
			StopWACPReq stopMsg = new StopWACPReq(this.Device.HidDevice, this.Device.Id);

			// Writing stop
			if (Write(stopMsg.GetReportData()) == false) {
				throw new WACPRelayExceptions(WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeStoppedRequestCantBeWritten, "Relay error: failed to send WACP_Stop_REQ.");
			}

			// Reading confirmation
			byte[] recvMessage = Read();
			if (recvMessage == null) {
				throw new WACPRelayExceptions(WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeStoppedConfirmationNotReceived, "Relay error: failed to recv WACP_Stop_CFM.");
			}

			// Checking confirmation message
			StopWACPCfm confirmation = new StopWACPCfm(recvMessage, false);
			this.RelayStarted = confirmation == null
								|| !confirmation.IsValid
								|| confirmation.IsError
								|| (confirmation.Status != RelayStatusDone && !(confirmation.Status == RelayStatusStopAlreadyDone));
			return !this.RelayStarted;
		}

		/// <summary>
		/// Wacp Reboot and Switch request - old boot method not standard-compliant..
		/// </summary>
		/// <returns>True if Done, false otherwise.</returns>
		public bool RebootAndSwitch() {
			// Sends the reboot-and-switch request with the current transport channel and
			// acknowledgement flag, then reads its confirmation with a timeout of 3100 instead of
			// ReadTimeout. An unread, invalid or error confirmation throws. For status 1 or 5,
			// RelayStarted is cleared and the method returns true; any other status leaves
			// RelayStarted true and returns false.
			RebootSwitchWACPReq rebootSwitchMsg = new RebootSwitchWACPReq(this.Device.HidDevice, this.Device.Id);
			rebootSwitchMsg.TransportChannel = TransportChannel;
			rebootSwitchMsg.AckRequestStatus = AckRequest;

			// Writing reboot switch
			if (Write(rebootSwitchMsg.GetReportData()) == false) {
				throw new WACPRelayExceptions(WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeRebootedRequestCantBeWritten, "Can't reboot and switch the WACP relay to WFU ! The RebootSwitch request could not be written.");
			}

			// Reading confirmation
			byte[] recvMessage = Read(3100);
			if (recvMessage == null) {
				throw new WACPRelayExceptions(WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeRebootedConfirmationNotReceived, "Can't reboot and switch the WACP relay to WFU ! The RebootSwitch CFM could not be read.");
			}

			// Checking confirmation message
			RebootSwitchWACPCfm confirmation = new RebootSwitchWACPCfm(recvMessage, false);
			if (confirmation == null || !confirmation.IsValid || confirmation.IsError) {
				throw new WACPRelayExceptions(WACPRelayExceptions.Failure.WACPRelayException_INT_RelayCouldNotBeRebootedConfirmationContainsIssues, "Can't reboot and switch the WACP relay to WFU ! The RebootSwitch CFM contains errors.");
			}

			this.RelayStarted = confirmation == null
								|| !confirmation.IsValid
								|| confirmation.IsError
								|| ((confirmation.Status != RelayStatusDone) && !(confirmation.Status == RelayStatusStartAlreadyDone));

			return !this.RelayStarted;
		}
		/// <summary>
		/// Returns the string representation of the object.
		/// </summary>
		/// <returns>The string representation of the object.</returns>
		public override string ToString() {
			// Uses the device's own text, so an instance built without a device throws
			// NullReferenceException here.
			return String.Format(CultureInfo.InvariantCulture, "Relay WACP [{0}]", this.Device.ToString());
		} // ToString

		#endregion

		#region internal method

		/// <summary>
		/// Swaps this instance's ReadTimeout into the shared HID device for one read and puts the
		/// previous value back afterwards, so other users of the HID device keep their own timeout.
		/// </summary>
		private byte[] Read() {
			int backup = this.Device.HidDevice.ReadTimeout;
			this.Device.HidDevice.ReadTimeout = this.ReadTimeout;
			byte[] returnValue = this.Device.HidDevice.Read();
			this.Device.HidDevice.ReadTimeout = backup;
			return returnValue;
		}

		/// <summary>
		/// Works like Read() but with an explicit timeout; RebootAndSwitch calls it with 3100.
		/// </summary>
		private byte[] Read(int specialTimeOut) {
			int backup = this.Device.HidDevice.ReadTimeout;
			this.Device.HidDevice.ReadTimeout = specialTimeOut;
			byte[] returnValue = this.Device.HidDevice.Read();
			this.Device.HidDevice.ReadTimeout = backup;
			return returnValue;
		}

		/// <summary>
		/// Uses the same save-and-restore pattern for the write timeout and returns the HID write's
		/// boolean result unchanged.
		/// </summary>
		private bool Write(byte[] data) {
			int backup = this.Device.HidDevice.WriteTimeout;
			this.Device.HidDevice.WriteTimeout = this.WriteTimeout;
			bool returnValue = this.Device.HidDevice.Write(data);
			this.Device.HidDevice.WriteTimeout = backup;
			return returnValue;
		}

		#endregion
	} // WACPRelay
} // Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP
