using System;

namespace Norlebex.TelviTro.Platform.Tasks.Device.Managers.DM_Devices { 
    /// <summary>
    /// Exception that can be raised from a DMDevice derived classes.
    /// </summary>
    public class DMDeviceExceptions : Exception {
        #region Enums

        /// <summary>
        /// Exception list
        /// </summary>
        public enum Failure {
            /// <summary>
            /// The captured DM_Device ajson consitency is not correct.           
            /// </summary>
            DMDeviceDatabaseOperations_CapturedDatabaseHasAnInconsistentFormat = 1            
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Contains the reason of the exception 
        /// </summary>
        private readonly Failure _reason;

        /// <summary>
        /// detailed optional description message
        /// </summary>
        private string _details;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for the exception
        /// </summary>
        /// <param name="reason"> Exception reason</param>
        public DMDeviceExceptions (Failure reason) {
            // Only the reason is kept; Details stays null for exceptions built with this overload.
            _reason = reason;
        }


        /// <summary>
        /// Same as the reason-only constructor, plus an optional detail message exposed through
        /// Details; the base Exception message is left at its default.
        /// </summary>
        public DMDeviceExceptions (Failure reason, string msg) {
            _reason = reason;
            _details = msg;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Read-only property that provides the reason of the exception
        /// </summary>
        public Failure Reason {
            // Fixed at construction; there is no way to change the reason afterwards.
            get {
                return _reason;
            }
        }

        /// <summary>
        /// Provides optional additional detailed message 
        /// </summary>
        public string Details {
            // May be null when the reason-only constructor was used, so callers must check before
            // formatting it.
            get {
                return _details;
            }
        }
        #endregion
    }
}
