using System;
using System.Diagnostics;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP
{
    /// <summary>
    /// This class holds exceptions that could be throw from relay methods.
    /// </summary>
    [Serializable]
    public class WACPRelayExceptions : Exception
    {
        /// <summary>
        /// Gets the failures that could be raised by relay methods.
        /// </summary>
        public enum Failure
        {
            /// <summary>
            /// Start or Stop command on WAPLInk's relay could not be sent.
            /// </summary>
            WACPRelayException_INT_RelayStartRequestCouldntBeSent,

            /// <summary>
            /// WAPLink's Relay Start or Stop confirmation could not be retrieved.
            /// </summary>
            WACPRelayException_INT_RelayStartConfirmationWasntReceived,

            /// <summary>
            /// WAPLink's Relay Start confirmation was received but its content are bad.
            /// </summary>
            WACPRelayException_INT_RelayStartConfirmationContainsIssues,

            /// <summary>
            /// WAPLink's Relay Stop confirmation was received but its content are bad.
            /// </summary>
            WACPRelayException_INT_RelayStopConfirmationContainsIssues,

            /// <summary>
            /// WAPLink's Relay Stop confirmation indicated a bad status (different from success or yet stopped).
            /// </summary>
            WACPRelayException_INT_RelayStopConfirmationHasBadStatus,

            /// <summary>
            /// WAPLink's Relay Start confirmation indicated a bad status (different from success or yet started).
            /// </summary>
            WACPRelayException_INT_RelayStartConfirmationHasBadStatus,

            /// <summary>
            /// WAPLink's Relay Start command could not be resend during polling phase (for some receivers type).
            /// </summary>
            WACPRelayException_INT_RelayStartRequestCouldntBeSentDuringExtendedPhase,

            /// <summary>
            /// WAPLink's Relay Start confirmation could not be retrieved during polling phase (for some receivers type).
            /// </summary>
            WACPRelayException_INT_RelayStartConfirmationWasntReceivedDuringExtendedPhase,

            /// <summary>
            /// WAPLink's Relay could not be stopped - the Relay Stop request could not be written.
            /// </summary>
            WACPRelayException_INT_RelayCouldNotBeStoppedRequestCantBeWritten,

            /// <summary>
            /// WAPLink's Relay could not be stopped - its request could not be read for status checking.
            /// </summary>
            WACPRelayException_INT_RelayCouldNotBeStoppedConfirmationNotReceived,

            /// <summary>
            /// WAPLink's Relay could not be rebooted - the Relay Reboot Switch request could not be written.
            /// </summary>
            WACPRelayException_INT_RelayCouldNotBeRebootedRequestCantBeWritten,

            /// <summary>
            /// WAPLink's Relay could not be rebooted - its request could not be read for status checking.
            /// </summary>
            WACPRelayException_INT_RelayCouldNotBeRebootedConfirmationNotReceived,

            /// <summary>
            /// WAPLink's Relay could not be rebooted - its request contains errors during status checking.
            /// </summary>
            WACPRelayException_INT_RelayCouldNotBeRebootedConfirmationContainsIssues,

            /// <summary>
            /// WAPLink's Relay couldn't be started.
            /// </summary>
            WACPRelayException_INT_RelayCouldNotBeStarted,

            /// <summary>
            /// Relay methods inputs are bad.
            /// </summary>
            WACPRelayException_INT_InvalidParameters,

            /// <summary>
            /// Relay method parameters were good, but the message to send couldn't be written on HID driver.
            /// </summary>
            WACPRelayException_SEND_RequestCouldNotBeSent,

            /// <summary>
            /// Relay method parameters were good, but the message to send couldn't be read from HID driver.
            /// </summary>
            WACPRelayException_RECV_ConfirmationDataWasntReceived,

            /// <summary>
            /// Relay method parameters were good, but the message to send couldn't be confirmed on HID driver.
            /// </summary>
            WACPRelayException_RECV_ConfirmationDataIsEmpty,

            /// <summary>
            /// Relay method parameters were good, but the message to send couldn't be confirmed on HID driver.
            /// </summary>
            WACPRelayException_RECV_ConfirmationDataFormatIsInvalid,

            /// <summary>
            /// Relay method parameters were good, but the message to send has been read from HID driver.
            /// </summary>
            WACPRelayException_RECV_PWPStackIndicatedADeliveryFailure,

            /// <summary>
            /// Relay method parameters were good, but the message to send has been read from HID driver.
            /// </summary>
            WACPRelayException_RECV_PWPStackIndicatedATimeOutWhileWaitingAConfirmation,

            /// <summary>
            /// Relay method parameters were good, but the message to send has been read from HID driver.
            /// </summary>
            WACPRelayException_RECV_TimeoutAtRelayLevel,

            /// <summary>
            /// Relay method parameters were good, but the message to send couldn't be confirmed on HID driver.
            /// </summary>
            WACPRelayException_RECV_UnexpectedAnswerReceived,

            /// <summary>
            /// Relay method parameters were good, but the message to send couldn't be confirmed on HID driver.
            /// </summary>
            WACPRelayException_RECV_UnexpectedTimeOutReceived,

            /// <summary>
            /// Relay method parameters were good, but the message to send couldn't be confirmed on HID driver.
            /// </summary>
            WACPRelayException_RECV_UnexpectedError,
        }

        /// <summary>
        /// Gets or sets the failure code.
        /// </summary>
        public Failure Reason { get; set; }

        /// <summary>
        /// Initializes a new instance of the RelayExceptions class.
        /// </summary>
        public WACPRelayExceptions()
        {
        }

        /// <summary>
        /// Init constructor
        /// </summary>
        /// <param name="code">Failure code</param>
        public WACPRelayExceptions(Failure code) : base()
        {
            // Reason is the only thing callers use. The message from the other constructor is for
            // display only.
            Reason = code;
        }

        /// <summary>
        /// Init constructor
        /// </summary>
        /// <param name="code">Failure code</param>
        /// <param name="message">string message</param>
        public WACPRelayExceptions(Failure code, string message) : base(message)
        {
            Reason = code;
        }
    }
}
