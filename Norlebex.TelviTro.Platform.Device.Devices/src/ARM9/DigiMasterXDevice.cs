/*
 * Represents a DigiMaster X device and routes configuration, ping, network-clear, commit and
 * reboot requests to the WAPlinkCommandImpl helpers, passing itself as the target device. The
 * methods that take collections or a single item reject null with ArgumentNullException before
 * anything is sent. The reboot methods and Dispose share the PendingReboot flag: a reboot request
 * sets it, and while it is set Dispose does not mark the object as disposed. Overlays are built
 * straight on the underlying HID device rather than through the WAPlink helpers.
 */
using System;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;
using Norlebex.TelviTro.Platform.Device.Devices.Common;
using System.Collections.Generic;
using System.Windows.Forms;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Types;
using Norlebex.TelviTro.Platform.Globals;

namespace Norlebex.TelviTro.Platform.Device.Devices.ARM9
{
    public class DigiMasterXDevice : ARM9Device, IConfigurationClass, IWAPlinkBaseClass, IRebootClass, IOverlayClass, IDisposable
    {
        /// <summary>
        /// Becomes true only inside Dispose, and only when no reboot is pending, so several Dispose
        /// calls are harmless.
        /// </summary>
        protected bool isDisposed = false;

        /// <summary>
        /// PendingReboot starts false, so a Dispose call that comes before any reboot request marks
        /// the object disposed at once.
        /// </summary>
        internal DigiMasterXDevice(HidDevice hidDevice) : base(hidDevice)
        {
            PendingReboot = false;
        }

        ~DigiMasterXDevice()
        {
            // The finalizer takes the same path as an explicit Dispose, so it also leaves the
            // object undisposed while a reboot is pending.
            Dispose();
        }

        public override ElrotoDeviceType Type => ElrotoDeviceType.DigiMasterX;

        public override string TypeDescription => "Elroto DigiMaster X";

        public override string ToString()
        {
            return "DigiMasterX " + AccessoryInfo.DeviceSerialNumber;
        }

        public void Dispose()
        {
            if (!isDisposed)
            {
                // While a reboot is pending the flag stays false, so a later Dispose call can
                // still mark the object disposed.
                if (!PendingReboot)
                {
                    isDisposed = true;
                }
            }
        }

        public bool StopSynchro()
        {
            return WAPlinkCommandImpl.StopSynchro(this);
        }

        public bool Ping()
        {
            // Uses a timeout of 1000 and a test value of 19, passed unchanged to the two-argument
            // overload.
            return Ping(1000, 19);
        }

        public bool Ping(ushort timeout, byte testValue)
        {
            return WAPlinkCommandImpl.Ping(this, timeout, testValue);
        }

        public bool ClearNetworkData()
        {
            return WAPlinkCommandImpl.ClearNetworkData(this);
        }

        public IList<ConfigItem> ReadData(ICollection<ushort> types)
        {
            if (types == null)
            {
                throw new ArgumentNullException("types");
            }
            return WAPlinkCommandImpl.ReadData(this, types);
        }

        public IList<ConfigItem> ReadData(ICollection<ushort> types, uint currentPct, int currentStep,
            int totalNbOfSteps, Globals.Globals.InstallFirmwareProgressCallback callBackProcedure)
        {
            if (types == null)
            {
                throw new ArgumentNullException("types");
            }
            // The progress values and callback are passed unchanged, so the helper can continue a
            // progress bar that an earlier step started.
            return WAPlinkCommandImpl.ReadData(this, types, currentPct, currentStep, totalNbOfSteps, callBackProcedure);
        }

        public ConfigItem ReadData(ushort type)
        {
            // Unlike the collection overloads, this one does no argument check of its own.
            return WAPlinkCommandImpl.ReadData(this, type);
        }

        public int WriteData(ICollection<ConfigItem> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }
            // The int result comes straight from the helper's batch write.
            return WAPlinkCommandImpl.WriteData(this, items);
        }

        public bool WriteData(ConfigItem item)
        {
            if(item == null)
            {
                throw new ArgumentNullException("item");
            }
            return WAPlinkCommandImpl.WriteData(this, item);
        }

        public bool CommitData(FlashPartitionType type)
        {
            return WAPlinkCommandImpl.CommitData(this, type);
        }

        public bool RebootInMode(RebootType type)
        {
            // The flag is set before the command is sent, so it stays true even when the reboot
            // command returns false.
            PendingReboot = true;
            // Application maps to mode 1 and Bootloader to mode 2. Any other RebootType falls back
            // to mode 1, the same as Application.
            switch (type)
            {
                case RebootType.Application:
                    {
                        return WAPlinkCommandImpl.RebootInMode(this, 1);
                    }
                case RebootType.Bootloader:
                    {
                        return WAPlinkCommandImpl.RebootInMode(this, 2);
                    }
                default:
                    {
                        return WAPlinkCommandImpl.RebootInMode(this, 1);
                    }
            }
        }

        public bool RebootInMode(RebootType type, bool bLeaveIOHandleOpened)
        {
            PendingReboot = true;
            switch (type)
            {
                case RebootType.Application:
                    {
                        // Same mode mapping as the overload above, with the handle choice passed
                        // through to the helper.
                        return WAPlinkCommandImpl.RebootInMode(this, 1, bLeaveIOHandleOpened);
                    }
                case RebootType.Bootloader:
                    {
                        return WAPlinkCommandImpl.RebootInMode(this, 2, bLeaveIOHandleOpened);
                    }
                default:
                    {
                        return WAPlinkCommandImpl.RebootInMode(this, 1, bLeaveIOHandleOpened);
                    }
            }
        }

        public Overlay LoadOverlay(string fileName)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }
            // The overlay is constructed on the raw HID device and the given file name; this
            // method does not check whether the file exists.
            return new Overlay(HidDevice, fileName);
        }
    }
}
