/*
 * Switches a device in and out of service mode and prepares it for audio tests, using the item
 * read and write and reboot helpers of the base manager. When enabling, SetToServiceMode first
 * runs a preparation step that depends on the device type: it forms a new network with id 0,
 * zeroes an item, or reboots and then nets. In both directions it then writes the service-mode
 * item and reboots, and each failing step maps to an enum value. IsInServiceMode and
 * IsServiceModeSupported check the same item. The ISRU helpers read and write items on the device
 * held in ISRU, not on CurrentDevice.
 */
using System;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;
using Norlebex.TelviTro.Platform.Device.Interface;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using System.Windows;

namespace Norlebex.TelviTro.Platform.Tasks.Device.Managers.USBDevices
{
    public class USBDeviceOperatingManager : USBDeviceBaseManager
    {
        #region Enums

        /// <summary>
        /// Result of SetToServiceMode; NO_ERROR means the service-mode write succeeded and the
        /// final reboot raised no RebootDeviceException.
        /// </summary>
        public enum SetToServiceModeErrorsEnum
        {
            NO_ERROR,
            WRITE_ERROR,
            SYNC_ERROR,
            NET_ERROR,
            ISRU_ERROR,
            INTERNAL_ERROR
        }

        #endregion
        #region Properties

        /// <summary>
        /// The constructor sets this to null, so GetISRUItem returns null and SetISRUItem returns
        /// false until an IConfigurationClass device is assigned.
        /// </summary>
        public IElrotoDevice ISRU { get; set; }

        #endregion

        #region Protected Properties

        /// <summary>
        /// Item names passed to GetItem and SetItem; each must match the device's item name
        /// exactly, or the lookup fails.
        /// </summary>
        protected const string ModeFMDMItemName = "deviceApplicationMode";
        protected const string DSPAnInputGainItemName = "dspAnInputGain";
        protected const string MainVolumeLevelOfDSFItemName = "mainVolumeLevelOfDSF";
        protected const string SyncRangePositionItemName = "SyncRangePosition";
        protected const string AfmaIsOnItemName = "afmaIsOn";

        #endregion

        #region Constructors

        public USBDeviceOperatingManager(uint internalID) : base(internalID)
        {
            ISRU = null;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// With enable false the type-specific preparation is skipped and the service-mode item is
        /// written as 0, followed by the same reboot.
        /// </summary>
        public SetToServiceModeErrorsEnum SetToServiceMode(bool enable)
        {
            if (enable)
            {
                #region Netting 

                // Device types not listed here fall to default and get no preparation before the
                // service-mode write.
                switch (CurrentDevice.Type)
                {
                    case ElrotoDeviceType.Trinity:
                        if (!NewNet(0)) return SetToServiceModeErrorsEnum.NET_ERROR;
                        // The mode item is written as 2 only when GetDeviceType returns 0x45;
                        // other Trinity devices are only netted.
                        if (GetDeviceType() == 0x45)
                        {
                            if (!SetItem(ModeFMDMItemName, (byte)2)) return SetToServiceModeErrorsEnum.WRITE_ERROR;
                        }
                        break;
                    case ElrotoDeviceType.CIC_DSP:
                        if (!SetItem(SyncRangePositionItemName, (byte)0)) return SetToServiceModeErrorsEnum.WRITE_ERROR;
                        break;
                    case ElrotoDeviceType.IXO_DSP:
                        if (!SetItem(DSPAnInputGainItemName, (byte)0)) return SetToServiceModeErrorsEnum.WRITE_ERROR;
                        break;
                    case ElrotoDeviceType.Virtuoso:
                    case ElrotoDeviceType.AlphaElrotoPresence:
                        if (!SetItem(EasyGainVolumeItemName, (byte)0)) return SetToServiceModeErrorsEnum.WRITE_ERROR;
                        break;
                    // SNF have to get netted
                    case ElrotoDeviceType.AlphaAud85:
                    case ElrotoDeviceType.AlphaAud95:
                    case ElrotoDeviceType.AlphaAud105:
                    case ElrotoDeviceType.AlphaAud115:
                    case ElrotoDeviceType.Charline:
                    case ElrotoDeviceType.AlphaAudSTD:    // ALPHA_AUD_STD_FW_REV_4
                    case ElrotoDeviceType.AlphaAud75:     // ALPHA_AUD_75
                    case ElrotoDeviceType.AlphaAud65:     // ALPHA_AUD_65 [FW_REV_10], [8033_REV_3] and  later siblings
                    case ElrotoDeviceType.AlphaAud55:
                    case ElrotoDeviceType.Tango:
                        if (!NewNet(0)) return SetToServiceModeErrorsEnum.NET_ERROR;
                        break;
                    // SNFs which get restarted after switching into service mode. They dont work without.
                    case ElrotoDeviceType.MFiSXO_RICClub:
                    case ElrotoDeviceType.MFiSXO_RICPlus:
                    case ElrotoDeviceType.MFiSXO_BTEPlus:
                    case ElrotoDeviceType.MFiSXO_BTEClub:
                        // A failed reboot here returns INTERNAL_ERROR before netting is tried, and
                        // these devices are rebooted a second time after the service-mode write.
                        try { RebootDevice(RebootType.Device); }
                        catch (RebootDeviceException) { return SetToServiceModeErrorsEnum.INTERNAL_ERROR; }
                        if (!NewNet(0)) return SetToServiceModeErrorsEnum.NET_ERROR;
                        break;
                    // SVP and SVP SMART
                    case ElrotoDeviceType.Ida9X0:
                    case ElrotoDeviceType.Ida7X0:
                        if (!SetItem(ExtInputGainOnDSFItemName, (byte)0)) return SetToServiceModeErrorsEnum.WRITE_ERROR;
                        break;
                    default:
                        break;
                }
                #endregion
            }
            // true is written as 1 and false as 0; a failed write returns WRITE_ERROR and the
            // device is not rebooted.
            if (!SetServiceMode(enable ? (byte)1 : (byte)0)) return SetToServiceModeErrorsEnum.WRITE_ERROR;
            // Only RebootDeviceException is caught; any other exception from the reboot propagates
            // to the caller.
            try { RebootDevice(RebootType.Device); }
            catch (RebootDeviceException) { return SetToServiceModeErrorsEnum.INTERNAL_ERROR; }
            return SetToServiceModeErrorsEnum.NO_ERROR;
        }

        /// <summary>
        /// Returns true only if the item exists, has the expected name and Enum8 type, and its
        /// value as an int is above zero, e.g. 1 gives true and 0 gives false.
        /// </summary>
        public bool IsInServiceMode()
        {
            var item = GetItem(ServiceModeItemName);

            if (item == null) return false;
            if (item.Name != ServiceModeItemName) return false;
            if (item.ItemType != ConfigItemType.Enum8) return false;

            return (Convert.ToInt32( item.Value) > 0);
        }

        /// <summary>
        /// Applies the same three checks as IsInServiceMode but ignores the item's value, so a
        /// device currently out of service mode still reports support.
        /// </summary>
        public bool IsServiceModeSupported()
        {
            var item = GetItem(ServiceModeItemName);

            // No ConfigItem / No service mode ConfigItem 
            if (item == null || item.Name != ServiceModeItemName || item.ItemType != ConfigItemType.Enum8) return false;

            return true;
        }

        /// <summary>
        /// Order matters: StopAudioTests runs first and its result is ignored, the relays are
        /// stopped, the item is cleared with a reboot if it was on, and only then is the
        /// stop-synchro command sent.
        /// </summary>
        public bool StartAudioTests()
        {
            StopAudioTests();

            if (CurrentDevice is IWACPBaseClass device)
            {
                device.RelayWACP.Stop();
            }

            if (CurrentDevice is IWFUBaseClass wfu)
            {
                wfu.RelayWFU.Stop();
            }

            # region SVP, STD SVP

            var item = GetItem(AfmaIsOnItemName);

            // A missing item skips this step; a true value is written as false and the device
            // rebooted, and either failure returns false.
            if (item != null && Convert.ToBoolean(item.Value))
            {
                if (!SetItem(AfmaIsOnItemName, (bool)false)) return false;
                try { RebootDevice(RebootType.Device); }
                catch (RebootDeviceException) { return false; }
            }

            #endregion

            if (!(CurrentDevice is IWAPlinkBaseClass wap)) return false;

            return wap.send_StopSynchro();
        }

        /// <summary>
        /// Sends the GetAccessoryInfo command and returns whether it was sent; returns false when
        /// the device is not IWAPlinkBaseClass.
        /// </summary>
        public bool StopAudioTests()
        {
            if (!(CurrentDevice is IWAPlinkBaseClass wap)) return false;
            return wap.send_GetAccessoryInfo();
        }

        #endregion

        #region Private Methods

        private bool SetServiceMode(byte value)
        {
            return SetItem(ServiceModeItemName, value);
        }

        /// <summary>
        /// The out value from the device call is discarded, so callers learn only success or
        /// failure.
        /// </summary>
        private bool NewNet(uint networkId)
        {
            if (!(CurrentDevice is IWAPlinkBaseClass wap)) return false;
            return wap.NewNet(networkId, out _);
        }

        /// <summary>
        /// Finds the item definition by name, then reads its current value through the definition's
        /// Index; any exception yields null.
        /// </summary>
        private ConfigItem GetISRUItem(string itemName)
        {
            try
            {
                if (!(ISRU is IConfigurationClass item)) return null;
                // If ISRU does not implement IWAPlinkBaseClass, this cast throws, and the catch
                // below returns null.
                var temp = ConfigItems.GetItem((IWAPlinkBaseClass)item, itemName);
                return temp == null ? null : item.ReadData(temp.Index);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private bool SetISRUItem(string itemName, object itemValue)
        {
            try
            {
                if (!(ISRU is IConfigurationClass item)) return false;

                var temp = ConfigItems.GetItem((IWAPlinkBaseClass)item, itemName);

                if (temp == null) return false;
                // If the definition has a value, the new value is converted to that type, e.g. int
                // 3 for a byte item becomes (byte)3. A null itemValue leaves the stored value
                // unchanged before writing.
                if (temp.Value != null && itemValue != null)
                {
                    temp.Value = Convert.ChangeType(itemValue, temp.Value.GetType());
                }
                else if (itemValue != null)
                {
                    temp.Value = itemValue;
                }
                return item.WriteData(temp);
            }
            catch (Exception)
            {
                // Conversion errors, such as a string that cannot be parsed as the item's type,
                // end up here and return false.
                return false;
            }
        }
        #endregion
    }
}
