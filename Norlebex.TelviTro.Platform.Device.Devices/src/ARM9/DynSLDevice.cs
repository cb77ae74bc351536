/*
 * Represents a HID-attached device that exposes configuration reads, writes and commits, ping,
 * sync stop, reboot and overlay loading. Nearly all of these delegate to WAPlinkCommandImpl. The
 * exception is Bluetooth PIN writing, which builds and exchanges its own store request and
 * confirmation. The PendingReboot flag set by RebootInMode stops Dispose, including the call from
 * the finalizer, from marking the object disposed.
 */
using Norlebex.TelviTro.Platform.Device.Devices.Common;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;
using System;
using System.Collections.Generic;

namespace Norlebex.TelviTro.Platform.Device.Devices.ARM9
{
    public class DynSLDevice : ARM9Device, IConfigurationClass, IWAPlinkBaseClass, IElrotoDevice, IRebootClass, IOverlayClass, IDisposable
    {
        internal DynSLDevice(HidDevice hidDevice)
            : base(hidDevice)
        {
            // A new instance has no reboot pending, so Dispose marks it disposed until a
            // RebootInMode call sets PendingReboot.
            PendingReboot = false;
        }

        ~DynSLDevice()
        {
            Dispose();
        }

        #region IWAPLinkDevice

        public override ElrotoDeviceType Type
        {
            get { return ElrotoDeviceType.DynSL; }
        }
        public override string TypeDescription
        {
            get { return "Elroto Dynamic SmartLink"; }
        }

        public override string ToString()
        {
            return "DynSL " + AccessoryInfo.DeviceSerialNumber;
        }

        #endregion // IWAPLinkDevice

        #region IDisposable

        protected bool isDisposed = false;
        /// <summary>
        /// Only sets isDisposed, and only while no reboot is pending. Nothing is released here, so
        /// repeated calls, including the finalizer's, just set the flag again.
        /// </summary>
        public void Dispose()
        {
            if (!this.PendingReboot)
            { 
                this.isDisposed = true;
            }
        }
        #endregion // IDisposable

        
        #region IWAPlinkSyncClass
        public bool StopSynchro()
        {
            return WAPlinkCommandImpl.StopSynchro(this);
        }
        #endregion // IWAPlinkSyncClass



        #region IWAPLinkPingClass
        public bool Ping()
        {
            // Uses a timeout of 1000 and test value 0x13 with the two-argument overload.
            return Ping(1000, 0x13);
        }

        public bool Ping(ushort timeout, byte testValue)
        {
            return WAPlinkCommandImpl.Ping(this, timeout, testValue);
        }
        #endregion // IWAPLinkPingClass

        #region IConfigurationClass
        public IList<ConfigItem> ReadData(ICollection<ushort> types)
        {
            if (types == null)
                throw new ArgumentNullException("types");

            return WAPlinkCommandImpl.ReadData(this, types);

        }

        /// <summary>
        /// Same read as the one-argument overload, but forwards progress values and a callback so a
        /// longer read can report progress.
        /// </summary>
        public IList<ConfigItem> ReadData(ICollection<ushort> types, uint currentPct, int currentStep, int totalNbOfSteps,
                                        Globals.Globals.InstallFirmwareProgressCallback callBackProcedure)
        {
            if (types == null)
                throw new ArgumentNullException("types");

            return WAPlinkCommandImpl.ReadData(this, types, currentPct, currentStep, totalNbOfSteps, callBackProcedure);
        }

        public ConfigItem ReadData(ushort type)
        {
            return WAPlinkCommandImpl.ReadData(this, type);
        }

        public int WriteData(ICollection<ConfigItem> items)
        {
            if (items == null)
                throw new ArgumentNullException("items");

            return WAPlinkCommandImpl.WriteData(this, items);
        }

        public bool WriteData(ConfigItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            return WAPlinkCommandImpl.WriteData(this, item);
        }

        public bool CommitData(FlashPartitionType type)
        {
            return WAPlinkCommandImpl.CommitData(this, type);
        }

        /// <summary>
        /// Sends a single store request and waits for its confirmation. Returns false if the write
        /// fails or the confirmation is an error or fails validation.
        /// </summary>
        public bool WriteBluetoothPin(string pin)
        {
            if (pin == null)
                throw new ArgumentNullException("pin");

            ConfigItem item = ConfigItems.GetItem(this, "BTPINCODE");
            // The PIN is zero-padded into 16 bytes, so "1234" becomes 0x31 0x32 0x33 0x34 followed
            // by twelve zeros. Each char keeps only its low 8 bits, and a PIN longer than 16 chars
            // throws IndexOutOfRangeException.
            byte[] newData = new byte[16];
            for (int i = 0; i < pin.Length; i++)
                newData[i] = (byte)pin[i];
            item.Data = newData;

            StoreDataReq req = new StoreDataReq(HidDevice, Id);
            req.Item = item;

            if (!HidDevice.Write(req.GetReportData()))
            {
                return false;
            }

            // The reply is read right after the request and checked with CrcCheck before IsError
            // and IsValid are tested.
            StoreDataCfm cfm = new StoreDataCfm(HidDevice.Read(), CrcCheck);
            if (cfm.IsError || !cfm.IsValid)
            {
                return false;
            }
            return true;
        }

        #endregion

        #region IRebootClass
        public bool RebootInMode(RebootType type)
        {
            // PendingReboot is set before the command is sent and stays set even if the reboot
            // fails, so Dispose stops marking the object disposed. Debug maps to mode 2 and every
            // other type to mode 1.
            PendingReboot = true;
            switch (type)
            {
                case RebootType.Debug:
                    return WAPlinkCommandImpl.RebootInMode(this, 2, false);
                case RebootType.Application:
                default:
                    return WAPlinkCommandImpl.RebootInMode(this, 1, false);
            }
        }

        public bool RebootInMode(RebootType type, bool bLeaveIOHandleOpened)
        {
            // Same flag and mode mapping as the one-argument overload, with the caller choosing
            // whether the IO handle stays open.
            PendingReboot = true;
            switch (type)
            {
                case RebootType.Debug:
                    return WAPlinkCommandImpl.RebootInMode(this, 2, bLeaveIOHandleOpened);
                case RebootType.Application:
                default:
                    return WAPlinkCommandImpl.RebootInMode(this, 1, bLeaveIOHandleOpened);
            }
        }

        #endregion // IRebootClass

        #region IOverlayClass
        /// <summary>
        /// The returned Overlay is built on this device's HID connection and the given file name.
        /// </summary>
        public Overlay LoadOverlay(string fileName)
        {
            if (fileName == null)
                throw new ArgumentNullException("fileName");

            return new Overlay(this.HidDevice, fileName);
        }
        #endregion // IOverlayClass
    }
}
