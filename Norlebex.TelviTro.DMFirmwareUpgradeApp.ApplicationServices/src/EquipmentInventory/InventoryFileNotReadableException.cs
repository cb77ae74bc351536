/*
 * Signals that an inventory file could not be read. It offers the standard exception constructors,
 * including the serialization one that a Serializable exception needs.
 */
using System;
using System.Runtime.Serialization;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory
{
    [Serializable]
    public class InventoryFileNotReadableException : Exception
    {
        public InventoryFileNotReadableException()
        {
        }

        public InventoryFileNotReadableException(string message) : base(message)
        {
        }

        public InventoryFileNotReadableException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// This protected constructor lets the exception be rebuilt from SerializationInfo when it
        /// is deserialized.
        /// </summary>
        protected InventoryFileNotReadableException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
