/*
 * Represents a Soundfield accessory running its application firmware over HID, and sends each
 * configuration, network and reboot request to WAPlinkCommandImpl with this device as the target.
 * Reboot requests set PendingReboot before the command goes out. Dispose checks that flag, so once
 * a reboot has been requested the instance is never marked disposed. The finalizer goes through
 * the same Dispose, and overlays are built directly on the inherited HidDevice.
 */
using System;
using System.Collections.Generic;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Types;
using Norlebex.TelviTro.Platform.Device.Devices.Common;
namespace Norlebex.TelviTro.Platform.Device.Devices.ARM9
{
	public class SoundfieldDevice : ARM9Device, IConfigurationClass, IWAPlinkBaseClass,  IElrotoDevice, IRebootClass, IOverlayClass , IDisposable
	{
		protected bool isDisposed = false;

		internal SoundfieldDevice(HidDevice hidDevice) : base(hidDevice)
		{
			// Starts with no reboot requested, so Dispose can mark the instance disposed until
			// RebootInMode is called.
			this.PendingReboot = false;
		}
		
		~ SoundfieldDevice()
		{
			this.Dispose();
		}
		
		#region IElrotoDevice implementation
		public override ElrotoDeviceType Type {
			get { return ElrotoDeviceType.Soundfield; }
		}
		public override string TypeDescription {
			get {
				return "Elroto Soundfield";
			}
		}

		public override string ToString()
		{
			return "Soundfield " + AccessoryInfo.DeviceSerialNumber;
		}
		#endregion
		
		#region IDisposable implementation

		/// <summary>
		/// Only changes isDisposed. Once PendingReboot is true, the flag stays false on every call,
		/// and no handle is closed here.
		/// </summary>
		public void Dispose()
		{
			if (!this.isDisposed)
			{
				if (!this.PendingReboot)
				{
					this.isDisposed = true;
				}
			}
		}
		
		#endregion
		#region IWAPlinkBaseClass implementation

		public bool StopSynchro()
		{
			return WAPlinkCommandImpl.StopSynchro(this);
		}

		public bool Ping()
		{
			// Uses a fixed timeout of 1000 and a test value of 19 for the round trip.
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
			// Rejects a null list before any command reaches the device. The single-type overload
			// needs no such check because a ushort cannot be null.
			if (types == null) {
				throw new ArgumentNullException("types");
			}
			return WAPlinkCommandImpl.ReadData(this, types);
		}
		
		public IList<ConfigItem> ReadData(ICollection<ushort> types, uint currentPct, int currentStep, int totalNbOfSteps, Norlebex.TelviTro.Platform.Globals.Globals.InstallFirmwareProgressCallback callBackProcedure)
		{
			if (types == null) {
				throw new ArgumentNullException("types");
			}
			return WAPlinkCommandImpl.ReadData(this, types, currentPct, currentStep, totalNbOfSteps, callBackProcedure);
		}

		public ConfigItem ReadData(ushort type)
		{
			return WAPlinkCommandImpl.ReadData(this, type);
		}
		
		public int WriteData(ICollection<ConfigItem> items)
		{
			if (items == null) {
				throw new ArgumentNullException("items");
			}
			return WAPlinkCommandImpl.WriteData(this, items);
		}
		
		public bool WriteData(ConfigItem item)
		{
			if (item == null) {
				throw new ArgumentNullException("item");
			}
			return WAPlinkCommandImpl.WriteData(this, item);
		}
		
		public bool CommitData(FlashPartitionType type)
		{
			return WAPlinkCommandImpl.CommitData(this, type);
		}
		
		#endregion

		#region IRebootClass implementation

		public bool RebootInMode(RebootType type)
		{
			// Set before the command is sent and not cleared if the command fails, so Dispose
			// skips this instance from then on.
			PendingReboot = true;
			switch (type)
			{
				case RebootType.Bootloader:
					return WAPlinkCommandImpl.RebootInMode(this, 2, false);
				case RebootType.Program:
					return WAPlinkCommandImpl.RebootInMode(this, 1, false);
				default:
					// Any type other than Bootloader falls back to mode value 1, the same as
					// Program.
					return WAPlinkCommandImpl.RebootInMode(this, 1, false);
			}
		}

		public bool RebootInMode(RebootType type, bool bLeaveIOHandleOpened)
		{
			PendingReboot = true;
			switch (type)
			{
				case RebootType.Bootloader:
					return WAPlinkCommandImpl.RebootInMode(this, 2, bLeaveIOHandleOpened);
				case RebootType.Program:
					return WAPlinkCommandImpl.RebootInMode(this, 1, bLeaveIOHandleOpened);
				default:
					return WAPlinkCommandImpl.RebootInMode(this, 1, bLeaveIOHandleOpened);
			}
		}
		
		#endregion

		#region IOverlayClass implementation

		public Overlay LoadOverlay(string fileName)
		{
			if (fileName == null) {
				throw new ArgumentNullException("fileName");
			}
			// The overlay is built on the inherited HidDevice and the given file name, not on this
			// wrapper.
			return new Overlay(this.HidDevice, fileName);
		}
		
		#endregion
	}
}
