/*
 * Carries a Failure reason and optional Details text in an exception that derives directly from
 * Exception.
 */
using System;

namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    /// <summary>
    /// Derives from Exception rather than DeviceException, so a catch on DeviceException does not
    /// see it. Details is null with the one-argument constructor.
    /// </summary>
    [Serializable()]
    public class SCAException : Exception
    {
        public enum Failure
        {
            MissingUSBDevice,
            MissingWirelessDevice,
            ParamsMismatch,
            InternalDBError,
            InternalParameterError,
            WriteError,
            ParamVersionError,
            DeviceNotSupported,

            /// <summary>
            /// OK is a Failure member with the value 8, not 0, and default(Failure) is
            /// MissingUSBDevice. GENERAL through PARAMETERSINITFAILED take 9 to 11.
            /// </summary>
            OK,
            GENERAL,
            CANNOTVALIDATECONSISTENCY,
            PARAMETERSINITFAILED,
            /// <summary>
            /// These upper-case aliases reuse WriteError (5), ParamVersionError (6) and
            /// DeviceNotSupported (7), so either spelling of each matches the same Reason.
            /// </summary>
            PARAMETERSWRITIINGFAILED = WriteError,
            PARAMETERVERSIONDIFFER = ParamVersionError,
            WRONGDEVICETYPE = DeviceNotSupported,
        }
        private readonly Failure _reason;
        private readonly string _details;
        public SCAException(Failure reason)
        {
            _reason = reason;
        }

        public SCAException(Failure reason, string details)
        {
            _reason = reason;
            _details = details;
        }

        public Failure Reason { get { return _reason; } }

        public string Details { get { return _details; } }
    }
}
