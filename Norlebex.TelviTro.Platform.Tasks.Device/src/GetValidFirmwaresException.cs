/*
 * Exception raised with a Failure code that explains why the valid firmwares could not be listed
 * for a device; the code is read through Reason.
 */
namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    public class GetValidFirmwaresException : DeviceException
    {
        public enum Failure
        {
            DeviceCanBeReadButNotUpdated,

            DeviceProtocolNotFound,
        }

        private readonly Failure _reason;
        public GetValidFirmwaresException(Failure reason)
        {
            _reason = reason;
        }

        public Failure Reason { get { return _reason; } }
    }
}
