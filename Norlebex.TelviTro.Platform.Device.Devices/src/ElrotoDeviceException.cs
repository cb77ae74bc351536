/*
 * Defines the exception type for device errors, with the standard constructors that pass the
 * message and any inner exception straight to Exception.
 */
using System;
using System.Xml.Serialization;

namespace Norlebex.TelviTro.Platform.Device.Devices
{
    /// <summary>
    /// Represents errors that occur during the execution of the ElrotoDevice.
    /// </summary>
    [Serializable]
    public class ElrotoDeviceException : Exception
    {
        #region Construction
        public ElrotoDeviceException() { }
        public ElrotoDeviceException(string message) : base(message) { }
        public ElrotoDeviceException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Rebuilds an instance from serialized data; together with the Serializable attribute,
        /// this lets the exception be serialized and restored.
        /// </summary>
        protected ElrotoDeviceException(
        System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
        #endregion
    }
}
