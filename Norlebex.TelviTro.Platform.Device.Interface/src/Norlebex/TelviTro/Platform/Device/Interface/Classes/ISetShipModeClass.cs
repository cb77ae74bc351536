/*
 * Ship mode request contract that returns success, plus a status byte and a failure reason through
 * ref parameters.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    public enum SetShipModedFailure
    {
        SetShipModedFailure_NoAnswer,
        SetShipModedFailure_NoShipModeAvailable,
        SetShipModedFailure_OperationFailed,

        /// <summary>
        /// Unknown takes the next value, 3; the last two names alias earlier members.
        /// </summary>
        Unknown,
        NotAllowed = SetShipModedFailure_NoShipModeAvailable,
        ShipModeFailed = SetShipModedFailure_OperationFailed
    }

    public interface ISetShipModeClass
    {
        bool SetDeviceInShipMode(ref byte status, ref SetShipModedFailure reasonOfFailure);
    }
}
