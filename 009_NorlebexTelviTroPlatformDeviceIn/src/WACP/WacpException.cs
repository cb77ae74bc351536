using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP
{
   /// <summary>
   /// Message-level WACP failure with a reason code and optional details. The base exception
   /// message is not set, so read Reason and Details.
   /// </summary>
   public class WACPMessageExceptions : Exception
   {
      public enum Failure
      {
         WACPMsgException_InternalError,
         WACPMsgException_MissingRelay,
         WACPMsgException_ReceiverDoesntAnswerCorrectly,
         WACPMsgException_ReceiverAnswerWithACfmIndicatingAnIssue,
         WACPMsgException_ErrorAtReboot_BadStatusRecv,
         WACPMsgException_DeliveryIssueInStack,
         WACPMsgException_ReceiverRepliedWithErrorCfm,
      }

      public WACPMessageExceptions( Failure reason )
      {
         _reason = reason;
      }
      /// <summary>
      /// The details string goes only into Details, not into Exception.Message.
      /// </summary>
      public WACPMessageExceptions( Failure reason, string msg )
      {
         _reason = reason;
         _details = msg;
      }

      public Failure Reason
      {
         get
         {
            return _reason;
         }
      }
      public string Details
      {
         get
         {
            return _details;
         }
      }

      private readonly Failure _reason;
      private string _details;
   }

   /// <summary>
   /// Operation-level WACP failure. Like the message exception, it keeps its details outside
   /// Exception.Message.
   /// </summary>
   public class WACPOperationExceptions : Exception
   {
      public enum Failure
      {
         WACPOperationException_InternalError,
         WACPOperationException_InvalidCapturedFormat,
         WACPOperationException_StopStartOfRelayFailed,
         WACPOperationException_ServiceModeDisablingFailed,
         WACPOperationException_RelayLinkStalled,
         WACPOperationException_ReceiverRebootFailed,
         WACPOperationException_ReceiverDidntAnswer,
         WACPOperationException_ReceiverAnsweredWithAnErrorStatus,
      }

      public WACPOperationExceptions( Failure reason )
      {
         _reason = reason;
      }
      public WACPOperationExceptions( Failure reason, string msg )
      {
         _reason = reason;
         _details = msg;
      }

      public Failure Reason
      {
         get
         {
            return _reason;
         }
      }
      public string Details
      {
         get
         {
            return _details;
         }
      }

      private readonly Failure _reason;
      private string _details;
   }

   /// <summary>
   /// Relay-level failure. The INT, SEND and RECV parts of the names group relay setup, sending and
   /// receiving failures.
   /// </summary>
   public class WACPRelayExceptions : Exception
   {
      public enum Failure
      {
         WACPRelayException_INT_InvalidParameters,
         WACPRelayException_INT_RelayCouldNotBeStarted,
         WACPRelayException_INT_RelayStartRequestCouldntBeSent,
         WACPRelayException_INT_RelayStartRequestCouldntBeSentDuringExtendedPhase,
         WACPRelayException_INT_RelayStartConfirmationWasntReceived,
         WACPRelayException_INT_RelayStartConfirmationWasntReceivedDuringExtendedPhase,
         WACPRelayException_INT_RelayCouldNotBeStoppedRequestCantBeWritten,
         WACPRelayException_INT_RelayCouldNotBeStoppedConfirmationNotReceived,
         WACPRelayException_INT_RelayCouldNotBeRebootedRequestCantBeWritten,
         WACPRelayException_INT_RelayCouldNotBeRebootedConfirmationNotReceived,
         WACPRelayException_INT_RelayCouldNotBeRebootedConfirmationContainsIssues,
         WACPRelayException_SEND_RequestCouldNotBeSent,
         WACPRelayException_RECV_ConfirmationDataWasntReceived,
         WACPRelayException_RECV_ConfirmationDataIsEmpty,
         WACPRelayException_RECV_ConfirmationDataFormatIsInvalid,
         WACPRelayException_RECV_PWPStackIndicatedADeliveryFailure,
         WACPRelayException_RECV_PWPStackIndicatedATimeOutWhileWaitingAConfirmation,
         WACPRelayException_RECV_TimeoutAtRelayLevel,
         WACPRelayException_RECV_UnexpectedAnswerReceived,
         WACPRelayException_RECV_UnexpectedTimeOutReceived,
         WACPRelayException_RECV_UnexpectedError,
      }

      public WACPRelayExceptions( Failure reason )
      {
         _reason = reason;
      }
      /// <summary>
      /// Details holds free text; the base Message stays the default.
      /// </summary>
      public WACPRelayExceptions( Failure reason, string msg )
      {
         _reason = reason;
         _details = msg;
      }

      public Failure Reason
      {
         get
         {
            return _reason;
         }
      }
      public string Details
      {
         get
         {
            return _details;
         }
      }

      private readonly Failure _reason;
      private string _details;
   }
}
