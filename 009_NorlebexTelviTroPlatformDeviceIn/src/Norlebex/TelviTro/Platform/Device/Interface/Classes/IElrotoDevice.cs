using System;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    /// <summary>
    /// The possible types of device managed by DLL
    /// </summary>
    public enum ElrotoDeviceType
    {
        /// <summary>
        /// Default when the device type is not known.
        /// </summary>
        None,
        /// <summary>
        /// Wondom device
        /// </summary>
        /// <remarks>
        /// Wondom is a firmware (Studio 2) and usb normalization which allows to get a good compatibility
        /// between WAPlink and Helios. It should be introduced on ID051 whith the firmware 4064h
        /// </remarks>
        WondomDevice,
        /// <summary>
        /// Connect device
        /// </summary>
        /// <remarks>
        /// Connect is a firmware which allows to get a compatibility with Helios
        /// </remarks>
        ConnectDevice,
        /// <summary>
        /// Helios device
        /// </summary>
        /// <remarks>
        /// Helios is a firmware and usb normalization which allows to get a good compatibility
        /// between WAPlink and Helios. Helios is introduced on ID051 whith the firmware 4064h.
        /// </remarks>
        HeliosDevice
    }
    
    /// <summary>
    /// Identity and HID descriptor data common to all managed devices.
    /// </summary>
    public interface IElrotoDevice
    {
        ElrotoDeviceType Type { get; }
        uint Id { get; }
        string UniqueKey { get; }
        string TypeDescription { get; }
        string HidManufacturer { get; }
        string HidProduct { get; }
        string HidSerialNumber { get; }
        Int32 HidVendorId { get; }
        Int32 HidProductId { get; }
        /// <summary>
        /// Closes the HID handle even when other work is still pending.
        /// </summary>
        void ForceHandleClosing();
    }
}
