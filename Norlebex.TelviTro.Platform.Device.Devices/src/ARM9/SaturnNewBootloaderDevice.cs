/*
 * Makes the Saturn bootloader ask the device for its version, revision and minor revision, where
 * the base class returns fixed values, and reports its own type, description and display text. The
 * base constructor calls these virtual readers, so they run during construction.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using JetBrains.Annotations;

using Norlebex.TelviTro.Platform.Device.Devices.Common;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Devices.ARM9
{
    public class SaturnNewBootloaderDevice : SaturnBootloaderDevice
    {
        /// <summary>
        /// All querying happens in the base constructor, under the 1000 ms read timeout it sets,
        /// before this empty body runs.
        /// </summary>
        internal SaturnNewBootloaderDevice([NotNull] HidDevice hidDevice)
            : base(hidDevice)
        {
        }

        [PublicAPI] // Interface implementation API
        public override ElrotoDeviceType Type
        {
            get
            {
                return ElrotoDeviceType.SaturnNewBootloader;
            }
        }

        [PublicAPI] // Interface implementation API
        public override string TypeDescription
        {
            get
            {
                return "Elroto Saturn Bootloader";
            }
        }

        [PublicAPI]
        public override string ToString()
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "Saturn Bootloader 0x{0:X8}",
                Id);
        }

        [PublicAPI, Pure] // Interface implementation API
        public override uint ReadVersion()
        {
            // A result of 0 makes the base constructor close the HID device and throw
            // ElrotoDeviceException.
            return BootloaderCommandsImpl.ReadVersion(this);
        }

        [PublicAPI, Pure] // Interface implementation API
        public override uint? ReadRevision()
        {
            // Called only when the version is 2 or higher; null is stored as revision 0.
            return BootloaderCommandsImpl.ReadRevision(this);
        }

        [PublicAPI, Pure] // Interface implementation API
        public override uint? ReadMinorRevision()
        {
            // Called only when the version is 3 or higher; null leaves the minor revision at 0.
            return BootloaderCommandsImpl.ReadMinorRevision(this);
        }
    }
}
