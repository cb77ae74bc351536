/*
 * Signals an inventory file format error. It offers the standard exception constructors, including
 * the serialization one that a Serializable exception needs.
 */
using System;
using System.Runtime.Serialization;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory
{
    [Serializable]
    public class InventoryFileFormatException : Exception
    {
        public InventoryFileFormatException()
        {
        }

        public InventoryFileFormatException(string message) : base(message)
        {
        }

        public InventoryFileFormatException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// This protected constructor lets the exception be rebuilt from SerializationInfo when it
        /// is deserialized.
        /// </summary>
        protected InventoryFileFormatException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
