/*
 * Exception that reports why a device could not be put into ship mode, with a Failure code and
 * optional Details text that stays null when the one-argument constructor is used.
 */
namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    public class SetShipModeException : DeviceException
    {
        public enum Failure
        {
            SetDeviceInShipMode_USB_Generic,
            SetDeviceInShipMode_USB_NoAnswer,
            SetDeviceInShipMode_No_Ship_Mode,
            SetDeviceInShipMode_DM_InternalError,

            /// <summary>
            /// CommandExcecutionFailed continues at 4 after the four earlier members, and
            /// ShipModeNotAllowed is an alias with the value 2.
            /// </summary>
            CommandExcecutionFailed,
            DeviceIncompatible,
            ShipModeFailed,
            ShipModeNotAllowed = SetDeviceInShipMode_No_Ship_Mode,
        }

        private readonly Failure _reason;
        private string _details;
        public SetShipModeException(Failure reason)
        {
            _reason = reason;
        }

        public SetShipModeException(Failure reason, string msg)
        {
            _reason = reason;
            _details = msg;
        }

        public Failure Reason { get { return _reason; } }
        public string Details { get { return _details; } }
    }
}
