using System;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Devices.Common;

namespace Norlebex.TelviTro.Platform.Device.Devices.Helios
{
    /// <summary>
    /// Accessory with platform generation GEN1. Commands are forwarded to WAPlinkCommandImpl using
    /// this device.
    /// </summary>
    public class RogerBaseStation : HeliosDevice
    {
        #region Constructor
        
        internal RogerBaseStation(HidDevice hidDevice)
            : base(hidDevice) 
        {
            // Marks which platform generation this accessory belongs to.
            platformGen = PlatformDevice.GEN1;
        }
        #endregion


        #region Public Members
        /// <summary>
        ///  Get the general device type.
        /// </summary>
        public override ElrotoDeviceType Type
        {
            get
            {
                return ElrotoDeviceType.RogerBaseStation;
            }
        }

        /// <summary>
        /// Get the type of the sub device.
        /// </summary>
        public override String TypeDescription
        {
            get
            {

                return "Roger Base station";
	        }
        }

        public override string ToString()
        {
            return "Roger Base station " + AccessoryInfo.DeviceSerialNumber;
        }
        
        /// <summary>
        /// Switch off Accessory synchronisation.
        /// </summary>
        public Boolean StopSynchro()
        {
            return WAPlinkCommandImpl.StopSynchro(this);
        }

        /// <summary>
        /// Request a Pong signal on standard test value 19, and default Ping timeout of 1000 ms
        /// </summary>
        /// <returns></returns>
        public Boolean Ping()
        {
            // Defaults are a 1000 ms timeout and test value 19. The result is whatever
            // WAPlinkCommandImpl.Ping returns for this device.
            return Ping(1000, 19);
        }

        /// <summary>
        /// Request a Pong signal with the given timeout and test value
        /// </summary>
        /// <returns></returns>
        public Boolean Ping(UInt16 timeout, byte testValue)
        {
            return WAPlinkCommandImpl.Ping(this, timeout, testValue);
        }

        #endregion  //Public Members
    }

    /// <summary>
    /// GEN2 accessory with the same ping and sync-stop commands as the base station.
    /// </summary>
    public class Digimaster2_5000 : HeliosDevice
    {
        internal Digimaster2_5000(HidDevice hidDevice)
            : base(hidDevice)
        {
            platformGen = PlatformDevice.GEN2;
        }
        #region Public Members
        /// <summary>
        ///  Get the general device type.
        /// </summary>
        public override ElrotoDeviceType Type
        {
            get
            {
                return ElrotoDeviceType.Digimaster2_5000;
            }
        }

        /// <summary>
        /// Get the type of the sub device.
        /// </summary>
        public override String TypeDescription
        {
            get
            {
                return "5000 V2";
            }
        }

        public override string ToString()
        {
            return "5000 V2 " + AccessoryInfo.DeviceSerialNumber;
        }

        /// <summary>
        /// Switch off Accessory synchronisation.
        /// </summary>
        public Boolean StopSynchro()
        {
            return WAPlinkCommandImpl.StopSynchro(this);
        }

        /// <summary>
        /// Request a Pong signal on standard test value 19, and default Ping timeout of 1000 ms
        /// </summary>
        /// <returns></returns>
        public Boolean Ping()
        {
            return Ping(1000, 19);
        }

        /// <summary>
        /// Request a Pong signal with the given timeout and test value
        /// </summary>
        /// <returns></returns>
        public Boolean Ping(UInt16 timeout, byte testValue)
        {
            return WAPlinkCommandImpl.Ping(this, timeout, testValue);
        }

        #endregion  //Public Members
    }

    /// <summary>
    /// GEN2 accessory, and the only one shown here that implements ship mode through
    /// ISetShipModeClass.
    /// </summary>
    public class RogerNeckLoop : HeliosDevice, ISetShipModeClass
    {
        #region Constructor
        
        internal RogerNeckLoop(HidDevice hidDevice)
            : base(hidDevice) 
        {
            platformGen = PlatformDevice.GEN2;
        }
        #endregion


        #region Public Members
        /// <summary>
        ///  Get the general device type.
        /// </summary>
        public override ElrotoDeviceType Type
        {
            get
            {

                return ElrotoDeviceType.RogerNeckLoop;
            }
        }

        /// <summary>
        /// Get the type of the sub device.
        /// </summary>
        public override String TypeDescription
        {
            get
            {
                return "Roger NeckLoop";
            }
        }

        public override string ToString()
        {
            return "Roger NeckLoop " + AccessoryInfo.DeviceSerialNumber;
        }

        /// <summary>
        /// Switch off Accessory synchronisation.
        /// </summary>
        public Boolean StopSynchro()
        {
            return WAPlinkCommandImpl.StopSynchro(this);
        }

        /// <summary>
        /// Request a Pong signal on standard test value 19, and default Ping timeout of 1000 ms
        /// </summary>
        /// <returns></returns>
        public Boolean Ping()
        {
            return Ping(1000, 19);
        }

        /// <summary>
        /// Request a Pong signal with the given timeout and test value
        /// </summary>
        /// <returns></returns>
        public Boolean Ping(UInt16 timeout, byte testValue)
        {
            return WAPlinkCommandImpl.Ping(this, timeout, testValue);
        }


        /// <summary>
        /// Set the connected device in shipping mode, better used with observer
        /// </summary>
        public Boolean EnterShipMode()
        {
            // Status and failure are default locals here, so callers of this overload get only the
            // boolean result. Use SetDeviceInShipMode to read the details.
            var status = new byte();
            var failure = new SetShipModedFailure();
            return SetDeviceInShipMode(ref status, ref failure);
        }

        /// <summary>
        /// Set the connected device in Ship Mode
        /// </summary>
        public Boolean SetDeviceInShipMode(ref byte status, ref SetShipModedFailure failure)
        {
            // status and failure are filled by WAPlinkCommandImpl and are valid only after this
            // call.
            return WAPlinkCommandImpl.SetDeviceInShipMode(this, ref status, ref failure);
        }
        #endregion  //Public Members
    }




    /// <summary>
    /// GEN1 accessory with the same ping and sync-stop commands as the base station.
    /// </summary>
    public class RogerEasyPen : HeliosDevice
    {
        #region Constructor
        
        internal RogerEasyPen(HidDevice hidDevice)
            : base(hidDevice) 
        {
            platformGen = PlatformDevice.GEN1;
        }
        #endregion


        #region Public Members
        /// <summary>
        ///  Get the general device type.
        /// </summary>
        public override ElrotoDeviceType Type
        {
            get
            {
                return ElrotoDeviceType.RogerEasyPen;
            }
        }

        /// <summary>
        /// Get the type of the sub device.
        /// </summary>
        public override String TypeDescription
        {
            get
            {
                return "Roger EasyPen";
            }
        }

        public override string ToString()
        {
            return "Roger EasyPen " + AccessoryInfo.DeviceSerialNumber;
        }

        /// <summary>
        /// Switch off Accessory synchronisation.
        /// </summary>
        public Boolean StopSynchro()
        {
            return WAPlinkCommandImpl.StopSynchro(this);
        }

        /// <summary>
        /// Request a Pong signal on standard test value 19, and default Ping timeout of 1000 ms
        /// </summary>
        /// <returns></returns>
        public Boolean Ping()
        {
            return Ping(1000, 19);
        }

        /// <summary>
        /// Request a Pong signal with the given timeout and test value
        /// </summary>
        /// <returns></returns>
        public Boolean Ping(UInt16 timeout, byte testValue)
        {
            return WAPlinkCommandImpl.Ping(this, timeout, testValue);
        }

        #endregion  //Public Members
    }




}
