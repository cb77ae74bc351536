/*
 * Defines two exception types for WACP failures: one for single messages and one for whole
 * operations. Each carries a value from its own nested Failure enum and an optional details
 * string. Both are filled only through their constructors and exposed through read-only
 * properties, so a catch block tells failures apart by switching on Reason.
 */
using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP
{
   /// <summary>
   /// Message-level WACP failure with a reason code and optional details. The base exception
   /// message is not set, so read Reason and Details.
   /// </summary>
   public class WACPMessageExceptions : Exception
   {
      /// <summary>
      /// Values are implicit and sequential. The seven prefixed names take 0 to 6, and Failure
      /// through MessageUnsupported follow as 7 to 18, so inserting or reordering a member shifts
      /// every later value.
      /// </summary>
      public enum Failure
      {
         WACPMsgException_InternalError,
         WACPMsgException_MissingRelay,
         WACPMsgException_ReceiverDoesntAnswerCorrectly,
         WACPMsgException_ReceiverAnswerWithACfmIndicatingAnIssue,
         WACPMsgException_ErrorAtReboot_BadStatusRecv,
         WACPMsgException_DeliveryIssueInStack,
         WACPMsgException_ReceiverRepliedWithErrorCfm,

         Failure,
         NoDevice,
         NoReply,
         WrongReply,
         WrongCRC,
         DeviceIsBusy,
         HardwareError,
         InvalidInput,
         MessageInvalidPayload,
         MessageProcessingError,
         MessageUnknown,
         MessageUnsupported,
      }

      /// <summary>
      /// With this constructor Details stays null.
      /// </summary>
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
      /// <summary>
      /// Not readonly, but only the two-argument constructors assign it, so it is null whenever no
      /// details were passed.
      /// </summary>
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

         /// <summary>
         /// Implicit numbering continues after ReceiverAnsweredWithAnErrorStatus at 7, giving
         /// Failure 8 through RELAY_ERROR 13.
         /// </summary>
         Failure,
         NoDevice,
         WrongReply,
         BAD_PARAMETER,
         OPERATION_FAILED,
         RELAY_ERROR,
         /// <summary>
         /// These three aliases reuse earlier values: INTERNAL_ERROR is 0,
         /// SERVICE_MODE_DISABLE_ERROR is 3 and NoReply is 6. So Reason == Failure.NoReply is also
         /// true for WACPOperationException_ReceiverDidntAnswer, and ToString on such a value may
         /// print either name.
         /// </summary>
         INTERNAL_ERROR = WACPOperationException_InternalError,
         SERVICE_MODE_DISABLE_ERROR = WACPOperationException_ServiceModeDisablingFailed,
         NoReply = WACPOperationException_ReceiverDidntAnswer,
      }

      /// <summary>
      /// As in the message exception, Details stays null here.
      /// </summary>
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
}
