using Norlebex.TelviTro.Platform.Device.Devices.Common;
using Norlebex.TelviTro.Platform.Device.Devices.Helios;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP;

namespace Norlebex.TelviTro.Platform.Device.Devices.Helios
{
    /// <summary>
    /// Roger Pen device.
    /// </summary>
    public class HeliosWimbledonDevice : HeliosDevice, IRogerLicenseMngClass
    {
        #region internal
        /// <summary>
        /// Only internal code can build this wrapper; it takes an already opened HID device and
        /// hands it unchanged to the Helios base.
        /// </summary>
        internal HeliosWimbledonDevice(HidDevice hidDevice) : base(hidDevice)
        {
        }
        #endregion
        #region Public Methods
        #region IRogerLicenseMngClass

        /// <summary>
        /// Deactivates a given number of Roger licenses in the connected device.
        /// </summary>
        /// <param name="nbOfLicenses">The number of licenses to be deactivated in the device.</param>
        /// <param name="status">Returned value: deactivation status</param>
        /// <param name="failure">Returned value: deactivation exception type, if any</param>
        public bool RemoveRogerLicense(byte nbOfLicenses, ref byte status, ref LicenseRemovalFailure failure)
        {
            // Deactivation runs in the shared WAPlink command code. The bool return and the ref
            // status/failure values are whatever that code reports.
            return Common.WAPlinkCommandImpl.RemoveRogerLicense(this, nbOfLicenses, ref status, ref failure);
        }

        /// <summary>
        /// Gets the number of licenses that can be activated from the connected device.
        /// </summary>
        /// <param name="nNbOfTransferrableLicense">Returned value: transferrable number of licenses</param>
        /// <param name="failure">Returned value: get transferrable licenses exception type, if any</param>
        public bool GetTransferrableRogerLicense(ref byte nNbOfTransferrableLicense, ref LicenseReadFailure failure)
        {
            // The count comes back through the ref byte, so it never exceeds 255 licenses.
            return Common.WAPlinkCommandImpl.GetTransferrableRogerLicense(this, ref nNbOfTransferrableLicense, ref failure);
        }

        /// <summary>
        /// Transfers licenses from the connected/helios-conencted device to the helios database or vice-versa. Once the licenses are transfered, the local device sync.
        /// </summary>
        /// <param name="status">Returned value of transfer status</param>
        /// <param name="failure">Returned value: transfer licenses exception type, if any</param>
        public bool TransferRogerLicense(ref byte status, ref LicenseTransferFailure failure)
        {
            // This wrapper adds no checks. Direction and sync behaviour come from the shared
            // command implementation.
            return Common.WAPlinkCommandImpl.TransferRogerLicense(this, ref status, ref failure);
        }

        /// <summary>
        /// Checks synchro status by target Roger Pen.
        /// </summary>
        /// <param name="status">Returned value: synchro status</param>
        /// <param name="failure">Returned value: exception type, if any</param>
        /// <param name="productName">Roger Pen name</param>
        /// <param name="networkId">Network ID</param>
        public bool LaunchASync(ref byte status, ref LicenseSyncFailure failure, ref string productName, uint networkId)
        {
            // productName is passed by ref, so the shared command code may overwrite the caller's
            // string.
            return Common.WAPlinkCommandImpl.SyncADevice(this, ref status, ref failure, ref productName, networkId);
        }
        #endregion
        #endregion
        #region destructor
        /// <summary>
        /// Finalizer.
        /// </summary>
        ~HeliosWimbledonDevice()
        {
            // Set before Dispose so the shared dispose path knows it was reached from the
            // finalizer and not from user code.
            destructionAsked = true;
            // Runs on the finalizer thread. Anything Dispose touches may already have been
            // finalized.
            Dispose();
        }
        #endregion
    }
}
