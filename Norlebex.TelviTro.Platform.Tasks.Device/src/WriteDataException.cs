/*
 * Exception that carries a Failure code for a failed write of device data, fixed at construction
 * and exposed through Reason; it sets no message or details.
 */
namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    public class WriteDataException : DeviceException
    {
        public enum Failure
        {
            DeviceCanNotBeWritten,
            DmRelayNotDetected,
            WriteUserNameNotPossible,

            WriteDMDataProcessError,
            WriteDMReceiverError,
        }

        private readonly Failure _reason;
        public WriteDataException(Failure reason)
        {
            _reason = reason;
        }

        public Failure Reason { get { return _reason; } }
    }
}
