/*
 * Exception that carries a Failure code saying which step of device detection failed; the code is
 * fixed at construction and read through Reason.
 */
namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    public class DetectDeviceException : DeviceException
    {
        public enum Failure
        {
            DmRelayNotDetected,
            DmWacpError,

            DeviceNotDetected,
            SwitchToWfuError,
        }

        private readonly Failure _reason;
        public DetectDeviceException(Failure reason)
        {
            _reason = reason;
        }

        public Failure Reason { get { return _reason; } }
    }
}
