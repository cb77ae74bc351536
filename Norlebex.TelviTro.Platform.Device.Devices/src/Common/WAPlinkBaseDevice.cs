/*
 * Base class for devices that speak the WAPlink protocol. The constructor opens the HID handle.
 * The class holds the protocol flags, such as the CRC check, encryption, a pending reboot and the
 * platform generation, together with the AccessoryInfo from pairing. Id and both layout versions
 * come from AccessoryInfo. Id falls back to 0 while AccessoryInfo is null, but the two layout
 * versions throw. Command helpers such as WAPlinkCommandImpl and WAPlinkDisplayControlImpl take
 * this object and use its handle, Id and CrcCheck.
 */
using System;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol;

namespace Norlebex.TelviTro.Platform.Device.Devices.Common
{
	public abstract class WAPlinkBaseDevice : IWAPlinkBaseClass, IElrotoDevice
	{
		#region Fields

		protected HidDevice hidDevice;

		/// <summary>
		///  Accessory Info Found at pairing stage
		/// </summary>
		protected AccessoryInfo accessoryInfo;

		/// <summary>
		/// Defaults to true. WAPlinkDisplayControlImpl passes this value to every confirmation it
		/// parses.
		/// </summary>
		protected bool crcCheck = true;

		protected bool encryption = false;

		/// <summary>
		/// Stays 0 unless a subclass sets it. It is exposed read-only through platformGeneration.
		/// </summary>
		protected byte platformGen = 0x00;

		protected bool pendingReboot = false;

		#endregion

		#region ContructorDestructor

		internal WAPlinkBaseDevice(HidDevice hidDevice)
		{
			this.hidDevice = hidDevice;
			hidDevice.Open();
		}

		public void ForceHandleClosing()
		{
			if (hidDevice != null) {
				hidDevice.Close();
			}
		}

		#endregion

		#region Properties

		#region IWAPlinkBaseClass
		#region Parameter

		internal bool Encryption {
			get { return encryption; }
			set { encryption = value; }
		}

		#endregion

		#region Info

		public abstract ElrotoDeviceType Type { get; }

		/// <summary>
		/// Returns 0 until accessoryInfo is set, so requests built before pairing are addressed
		/// with id 0.
		/// </summary>
		public uint Id {
			get {
				if (accessoryInfo != null)
					return accessoryInfo.InternalId;
				else
					return 0;
			}
		}

		public string UniqueKey {
			get { return hidDevice.DevicePath; }
		}

		public abstract string TypeDescription { get; }

		public string HidManufacturer {
			get { return hidDevice.Manufacturer; }
		}

		public string HidProduct {
			get { return hidDevice.Product; }
		}

		public string HidSerialNumber {
			get { return hidDevice.SerialNumber; }
		}

		public int HidVendorId {
			get { return hidDevice.Attributes.VendorId; }
		}

		public int HidProductId {
			get { return hidDevice.Attributes.ProductId; }
		}

		public Interface.Protocols.HID.HidDevice HidDevice {
			get { return hidDevice; }
		}

		public bool CrcCheck {
			get { return crcCheck; }
			set { crcCheck = value;}
		}

        public bool PendingReboot {
            get { return pendingReboot; }
            set { pendingReboot = value; }
        }

		#endregion
		#endregion
		#region WAPlinkBaseClass

		public AccessoryInfo AccessoryInfo {
			get { return accessoryInfo; }
		}

		/// <summary>
		/// Requires accessoryInfo to be set; reading this earlier throws NullReferenceException.
		/// The same holds for commonLayoutVersion.
		/// </summary>
		public int LayoutVersion
		{
			get { return accessoryInfo.VersionDev; }
		}

		public int commonLayoutVersion {
			
			get { return this.accessoryInfo.VersionCommonLayout; }
			
		}

		public byte platformGeneration {
			get { return platformGen; }
		}

		#endregion


		#endregion

		#region Methodes

		/// <summary>
		/// Defaults to false. Subclasses override it when they report otherwise.
		/// </summary>
		public virtual bool IsISRU()
		{
			return false;
		}

		/// <summary>
		/// By default no network change takes place: it reports a current network id of 0 and
		/// returns false. Subclasses override it.
		/// </summary>
		public virtual bool NewNet(uint networkId, out uint currentNetworkId)
		{
			currentNetworkId = 0;
			return false;
		}

		#endregion


		#region WAPlinkBase

		/// <summary>
		/// Calls Open again even though the constructor already did, then limits ReadTimeout to 500
		/// for this one query. It restores the previous timeout afterwards and returns whether any
		/// AccessoryInfo came back.
		/// </summary>
		public bool send_GetAccessoryInfo()
		{
			if(hidDevice != null) {
				hidDevice.Open();
				var tempReadTimeout = hidDevice.ReadTimeout;
				hidDevice.ReadTimeout=500;
				AccessoryInfo info = WAPlinkCommandImpl.GetAccessoryInfo(this);
				hidDevice.ReadTimeout = tempReadTimeout;
				return info!=null;
			} else {
				return false;
			}
		}

		public bool send_StopSynchro()
		{
			// Short-circuits, so with a null handle no command is sent and the result is false.
			return (hidDevice != null) && WAPlinkCommandImpl.StopSynchro(this);
		}
		#endregion
	}
}
