using System;

using Norlebex.TelviTro.Platform.Device.Devices.Common;

using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU;

namespace Norlebex.TelviTro.Platform.Device.Devices.Helios
{
    /// <summary>
    /// Covert
    /// </summary>
    public class CovertC : HeliosDevice, IWFUBaseClass, IWACPBaseClass
    {
        #region attribute
        /// <summary>
        /// Created lazily by RelayWFU, so it stays null until first use.
        /// </summary>
        private WFURelay _relayWFU;
        /// <summary>
        /// Created lazily by RelayWACP, so it stays null until first use.
        /// </summary>
        private WACPRelay _relayWACP;
        #endregion
        #region Internal

        internal CovertC(HidDevice hidDevice)
            : base(hidDevice)
        {
            // Generation 3 platform.
            this.platformGen = 3;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the device type.
        /// </summary>
        /// <value>The device type.</value>
        public override ElrotoDeviceType Type
        {
            get
            {
                return ElrotoDeviceType.COVERT_C;
            }
        }

        /// <summary>
        /// Gets the type description.
        /// </summary>
        /// <value>The type description.</value>
        public override string TypeDescription
        {
            get
            {
                return "Roger Covert C/2C";
            }
        }

        /// <summary>
        /// Converts the Roger Covert C/2C to string
        /// </summary>
        /// <returns>The string equivalent of  Roger Covert C/2C</returns>
        public override string ToString()
        {
            // Depends on AccessoryInfo being set when the device was created.
            return "Roger Covert C/2C " + this.AccessoryInfo.DeviceSerialNumber;
        }

        #endregion

        #region Public Methos

        /// <summary>
        /// Stop devices notification and close handle.
        /// </summary>
        public bool StopSynchro()
        {
            return WAPlinkCommandImpl.StopSynchro(this);
        }

        /// <summary>
        /// Pings the specified timeout.
        /// </summary>
        /// <returns></returns>
        public bool Ping()
        {
            // Same 1000/0x13 defaults as the other Helios accessories.
            return this.Ping(1000, 0x13);
        }

        /// <summary>
        /// Pings the specified timeout.
        /// </summary>
        /// <param name="timeout">The timeout.</param>
        /// <param name="testValue">The test value.</param>
        /// <returns></returns>
        public bool Ping(ushort timeout, byte testValue)
        {
            return WAPlinkCommandImpl.Ping(this, timeout, testValue);
        }
        #endregion

        #region IWFUBaseClass Members
        /// <summary>
        /// Accesses to the WFU relay.
        /// </summary>
        public WFURelay RelayWFU
        {
            get
            {
                // Lazy creation with no locking. Two threads reading this at once could each build
                // a relay, and one of them would be lost.
                if (this._relayWFU == null)
                {
                    this._relayWFU = new WFURelay(this);
                }
                return this._relayWFU;
            }
        }

        #endregion
        #region IWACPBaseClass Members
        /// <summary>
        /// Accesses to the WACP relay.
        /// </summary>
        public WACPRelay RelayWACP
        {
            get
            {
                if (this._relayWACP == null)
                {
                    // Lazy creation with the same unlocked pattern as RelayWFU.
                    this._relayWACP = new WACPRelay(this);
                }
                return this._relayWACP;
            }
        }

        /// <summary>
        /// Returns the network identifier from device.
        /// </summary>
        /// <returns></returns>
        public uint RelayID
        {
            get
            {
                // The relay identifier is simply the device's own Id, so both always report the
                // same value.
                return this.Id;
            }
        }
        #endregion
    }
}
