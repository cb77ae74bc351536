using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Types
{
    /// <summary>
    /// The exception that is thrown when an overlay related operation failed.
    /// </summary>
    [Serializable]
    public class OverlayException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OverlayException"/> class.
        /// </summary>
        public OverlayException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OverlayException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">A message that describes the exception.</param>
        public OverlayException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OverlayException"/> class with a specified error message and
        /// a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">A message that describes the exception.</param>
        /// <param name="innerException">The instance of the exception that is the cause of the exception.</param>
        public OverlayException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OverlayException"/> class with serialized data.
        /// </summary>
        /// <param name="info">
        /// The System.Runtime.Serialization.SerializationInfo that holds the serialized object data about the exception being thrown.
        /// </param>
        /// <param name="context">
        /// The System.Runtime.Serialization.StreamingContext that contains contextual information about the source or destination.
        /// </param>
        protected OverlayException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
