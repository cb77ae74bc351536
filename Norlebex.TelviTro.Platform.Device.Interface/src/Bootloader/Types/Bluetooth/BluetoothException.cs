/*
 * An Exception subclass that adds no state: each constructor passes its arguments straight to
 * Exception. The protected SerializationInfo constructor pairs with [Serializable] so instances
 * can be rebuilt during deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types.Bluetooth
{
    [Serializable]
    public class BluetoothException : Exception
    {
        public BluetoothException()
        {
        }

        public BluetoothException(string message) : base(message)
        {
        }

        public BluetoothException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected BluetoothException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
