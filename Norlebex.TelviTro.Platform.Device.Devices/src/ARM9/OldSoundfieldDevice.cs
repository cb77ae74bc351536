/*
 * Wraps a Soundfield v1 device running its application firmware, which ARM9Device reaches over
 * HID. Configuration reads and writes, ping, synchronisation stop, network data clearing and
 * reboot calls all forward to WAPlinkCommandImpl. Overlays are opened directly on the underlying
 * HidDevice. A PendingReboot flag, cleared at construction and set by either RebootInMode
 * overload, stops Dispose from marking the object as disposed once a reboot has been requested.
 */
using Norlebex.TelviTro.Platform.Device.Devices.Common;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;
using System;
using System.Collections.Generic;
using Norlebex.TelviTro.Platform.Globals;

namespace Norlebex.TelviTro.Platform.Device.Devices.ARM9
{
    public class OldSoundfieldDevice : ARM9Device, IConfigurationClass, IWAPlinkBaseClass, IElrotoDevice, IRebootClass, IOverlayClass, IDisposable
	{
		/// <summary>
		/// This flag is only set by Dispose, and Dispose leaves it unset while a reboot is pending.
		/// </summary>
		protected Boolean isDisposed = false;

		#region Constructor

		public override ElrotoDeviceType Type
		{
			get { return ElrotoDeviceType.Soundfield; }
		}

		public override string TypeDescription
		{
			get { return "Elroto Soundfield v1"; }
		}

        internal OldSoundfieldDevice(HidDevice hidDevice) : base(hidDevice)
        {
            // Starts false, so a fresh device can be marked disposed until one of the RebootInMode
            // overloads sets it.
            this.PendingReboot = false;
        }

        ~OldSoundfieldDevice()
		{
			// The finalizer runs the same flag-only Dispose, so finalization follows the same
			// PendingReboot rule.
			this.Dispose();
		}
		#endregion

		public override string ToString()
		{
			return "Soundfield v1 " + this.AccessoryInfo.DeviceSerialNumber;
		}

		#region IDisposable Members

		public void Dispose()
		{
			// Dispose does nothing if the object is already disposed or a reboot has been
			// requested; otherwise it only sets isDisposed and releases nothing itself.
			if (!this.isDisposed && !this.PendingReboot)
			{
				this.isDisposed = true;
			}
		}

		#endregion

		#region IWAPlinkClass members

		public bool StopSynchro()
		{
			return WAPlinkCommandImpl.StopSynchro(this);
		}

		public Boolean Ping()
        {
            // The parameterless overload uses a fixed timeout of 1000 and test value 0x13.
            return this.Ping(1000, 0x13);
        }

		public Boolean Ping(UInt16 timeout, Byte testValue)
		{
			return WAPlinkCommandImpl.Ping(this, timeout, testValue);
		}

		public bool ClearNetworkData()
		{
			return WAPlinkCommandImpl.ClearNetworkData(this);
		}

		#endregion

		#region IConfigurationClass members


		public IList<ConfigItem> ReadData(ICollection<UInt16> types)
		{
			if (types == null)
			{
				throw new ArgumentNullException("types");
			}
			return WAPlinkCommandImpl.ReadData(this, types);
		}

		/// <summary>
		/// Same as the plain overload, but it also passes the caller's progress position and
		/// callback through to WAPlinkCommandImpl.
		/// </summary>
		public IList<ConfigItem> ReadData(ICollection<UInt16> types, UInt32 currentPct, Int32 currentStep, Int32 totalNbOfSteps, Globals.Globals.InstallFirmwareProgressCallback callBackProcedure)
		{
			if (types == null)
			{
				throw new ArgumentNullException("types");
			}
			return WAPlinkCommandImpl.ReadData(this, types, currentPct, currentStep, totalNbOfSteps, callBackProcedure);
		}

		public ConfigItem ReadData(UInt16 type)
		{
			return WAPlinkCommandImpl.ReadData(this, type);
		}

		public Int32 WriteData(ICollection<ConfigItem> items)
		{
			if (items == null)
			{
				throw new ArgumentNullException("items");
			}
			return WAPlinkCommandImpl.WriteData(this, items);
		}

		public bool WriteData(ConfigItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			return WAPlinkCommandImpl.WriteData(this, item);
		}

		public bool CommitData(FlashPartitionType type)
		{
			return WAPlinkCommandImpl.CommitData(this, type);
		}

		#endregion

		#region IRebootClass

		/// <summary>
		/// Reboot the device in the given mode
		/// </summary>
		/// <param name="type">Type of reboot</param>
		/// <returns>Operation success</returns>
		public bool RebootInMode(RebootType type)
		{
			// The flag is set before the command is sent, so it stays true even when the reboot
			// command returns false.
			PendingReboot = true;
			switch (type)
			{
				case RebootType.ApplicationSdMemory:
					// ApplicationSdMemory maps to mode 2, and every other RebootType to mode 1,
					// the same numbers the bootloader device uses.
					return WAPlinkCommandImpl.RebootInMode(this, 2, false);
				default:
					return WAPlinkCommandImpl.RebootInMode(this, 1, false);
			}
		}

	    /// <summary>
        /// Reboot the device in the given mode
        /// </summary>
        /// <param name="type">Type of reboot</param>
        /// <param name="bLeaveIOHandleOpened">Specifies whether the I/O Handle for HID Communication should stay opened or not</param>
        /// <returns>Operation success</returns>
        public bool RebootInMode(RebootType type, bool bLeaveIOHandleOpened)
        {
            PendingReboot = true;
            switch (type)
            {
                case RebootType.ApplicationSdMemory:
                    return WAPlinkCommandImpl.RebootInMode(this, 2, bLeaveIOHandleOpened);
                default:
                    return WAPlinkCommandImpl.RebootInMode(this, 1, bLeaveIOHandleOpened);
            }
        }

		#endregion

		#region IOverlayClass members

		public Overlay LoadOverlay(String fileName)
		{
			if (fileName == null)
			{
				throw new ArgumentNullException("fileName");
			}
			// The overlay is built on the raw HidDevice and the given file name rather than on
			// WAPlinkCommandImpl.
			return new Overlay(this.HidDevice, fileName);
		}

		#endregion
	}
}
