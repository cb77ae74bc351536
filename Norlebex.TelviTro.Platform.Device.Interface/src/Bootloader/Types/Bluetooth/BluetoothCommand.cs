namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types.Bluetooth
{
    /// <summary>
    /// List of possible commands
    /// </summary>
    public enum BluetoothCommand : uint
    {
        /// <summary>
        /// No opeartion
        /// </summary>
        BLUETOOTH_COMMAND_NOP = 0,
        /// <summary>
        /// Power off the module immediately
        /// </summary>
        BLUETOOTH_COMMAND_POWEROFF = 1,
        /// <summary>
        /// Power on the module after the given number of 100ms periods. This is 
        /// reset if not done in a minute.
        /// </summary>
        BLUETOOTH_COMMAND_POWERON = 2,
        /// <summary>
        /// Request the local message
        /// </summary>
        BLUETOOTH_COMMAND_MSGREQ = 3,
        /// <summary>
        /// Move into DFU mode
        /// </summary>
        BLUETOOTH_COMMAND_GOINDFU = 4,
        /// <summary>
        /// Set the channels to use
        /// </summary>
        BLUETOOTH_COMMAND_SETCHANNELS = 5,
        /// <summary>
        /// Send an unreliable message
        /// </summary>
        BLUETOOTH_COMMAND_SENDMESSAGE = 6,
        /// <summary>
        /// Send a reliable message
        /// </summary>
        BLUETOOTH_COMMAND_SENDRELIABLE = 7,
    }
}
