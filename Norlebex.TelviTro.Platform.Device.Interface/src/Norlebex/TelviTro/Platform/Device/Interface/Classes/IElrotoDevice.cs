using System;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    /// <summary>
    /// The possible types of device managed by DLL
    /// </summary>
    public enum ElrotoDeviceType
    {
        /// <summary>
        /// Default when the device type is not known.
        /// </summary>
        None,
        /// <summary>
        /// Wondom device
        /// </summary>
        /// <remarks>
        /// Wondom is a firmware (Studio 2) and usb normalization which allows to get a good compatibility
        /// between WAPlink and Helios. It should be introduced on ID051 whith the firmware 4064h
        /// </remarks>
        WondomDevice,
        /// <summary>
        /// Connect device
        /// </summary>
        /// <remarks>
        /// Connect is a firmware which allows to get a compatibility with Helios
        /// </remarks>
        ConnectDevice,
        /// <summary>
        /// Helios device
        /// </summary>
        /// <remarks>
        /// Helios is a firmware and usb normalization which allows to get a good compatibility
        /// between WAPlink and Helios. Helios is introduced on ID051 whith the firmware 4064h.
        /// </remarks>
        HeliosDevice,

        // Device types with a known accessory type number (AccessoryInfo.DeviceType).
        Saturn = 44,
        Uranus = 53,
        DynSoundField = 63,
        SaturnScPeg = 69,
        SaturnScPegV2 = 71,
        UranusSc = 74,
        AudioDongle = 77,
        Dmx = 78,
        SaturnSc = 79,
        NanoMercury = 1040,
        EasyMercury = 1041,
        TitaniaMicrophone = 1058,
        TitaniaPassaround = 1059,
        TitaniaHub = 1060,
        Sem = 1061,
        Percy = 1064,
        StudioTx = 1065,
        Calais = 1067,
        ChiangMai = 1071,
        Bond007 = 1072,
        Repeater = 1073,
        E2Mic = 1079,
        Ingvar = 1080,
        CalaisDolby = 1082,
        EasyMercuryWim = 1083,
        ChiangMaiWim = 1084,
        IngvarWim = 1086,
        MachuPicchu = 1087,
        MozartWlc = 1088,
        Anik = 1089,
        MachuPicchuDocking = 1095,
        Digimaster2 = 1097,
        Calais3 = 1099,

        // Other device types; their numbers are above every accessory type number above.
        Aero = 0x1000,
        AlphaAud105 = 0x1001,
        AlphaAud115 = 0x1002,
        AlphaAud55 = 0x1003,
        AlphaAud65 = 0x1004,
        AlphaAud75 = 0x1005,
        AlphaAud85 = 0x1006,
        AlphaAud95 = 0x1007,
        AlphaAudSTD = 0x1008,
        AlphaElrotoPresence = 0x1009,
        Audio = 0x100A,
        BadenBaden = 0x100B,
        BadenBaden2 = 0x100C,
        BB12 = 0x100D,
        BB2RtePlus = 0x100E,
        Bootloader = 0x100F,
        BootloaderARM7 = 0x1010,
        BootloaderARM9 = 0x1011,
        BootloaderARM9SF = 0x1012,
        BootloaderARM9v1 = 0x1013,
        BootloaderHelios = 0x1014,
        BTUSB3 = 0x1015,
        CALAIS_INVOX_BB = 0x1016,
        CasablancaCharger = 0x1017,
        Charline = 0x1018,
        CIC_DSP = 0x1019,
        CLIP_ON_MICROPHONE = 0x101A,
        Compilot = 0x101B,
        CovertC = Bond007, // the same accessory type number, under the Covert's own name
        CROS5 = 0x101D,
        CROS6 = 0x101E,
        Deaf = 0x101F,
        Digimaster2_5000 = 0x1020,
        Digimaster2V2 = 0x1021,
        DigiMasterX = 0x1022,
        DSwitchUSB = 0x1023,
        Dynamic = 0x1024,
        DynSL = 0x1025,
        DynSLink = 0x1026,
        GENERIC_ARM9 = 0x1027,
        HEADSET_GENERIC_HELIOS = 0x1028,
        Helios = 0x1029,
        HID = 0x102A,
        Ida7X0 = 0x102B,
        Ida9X0 = 0x102C,
        IWA_FM_USBRC = 0x102E,
        IWA_USBRC = 0x102F,
        IXO_DSP = 0x1030,
        MachuPicchuV2 = 0x1031,
        MFiSXO_BTEClub = 0x1032,
        MFiSXO_BTEPlus = 0x1033,
        MFiSXO_RICClub = 0x1034,
        MFiSXO_RICPlus = 0x1035,
        NEO_BASE = 0x1036,
        NEO_EXT = 0x1037,
        NEON_EXT = 0x1038,
        No_Device = 0x1039,
        NuCareDevice = 0x103A,
        NuCareDeviceOTE = 0x103B,
        Nucleus22 = 0x103C,
        Nucleus24 = 0x103D,
        OpusBte = 0x103E,
        Platinum13 = 0x103F,
        RealityM = 0x1040,
        REMOTE_CONTROL = 0x1041,
        ROGER_MIC_CONNECT = 0x1042,
        ROGER_MIC_CONNECT_2 = 0x1043,
        ROGER_MIC_CONNECT_2_WIMBLEDON = 0x1044,
        ROGER_MULTIMEDIAhub = 0x1045,
        ROGER_ON = 0x1046,
        ROGER_ON_DOCKING = 0x1047,
        ROGER_ON_WIMBLEDON = 0x1048,
        ROGER_PARTNER_MIC = 0x1049,
        ROGER_PEN = 0x104A,
        ROGER_PEN_WIMBLEDON = 0x104B,
        ROGER_REPEATER = 0x104C,
        ROGER_SELECT = 0x104D,
        ROGER_SELECT_WIMBLEDON = 0x104E,
        ROGER_TOUCHSCREEN_MIC_C = 0x104F,
        RogerBaseStation = 0x1050,
        RogerEasyPen = 0x1051,
        RogerNeckLoop = 0x1052,
        RogerSFTouchscreenMic = 0x1053,
        RogerTouchscreenMic_S = 0x1054,
        SaturnBootloader = 0x1055,
        SaturnNewBootloader = 0x1056,
        SaturnTX14 = 0x1057,
        SF_VirtualDevice = 0x1058,
        Sky = 0x1059,
        SlimDesignCharger = 0x105A,
        Soundfield = 0x105B,
        SoundfieldBootloader = 0x105C,
        SoundfieldBootloaderV1 = 0x105D,
        Tango = 0x105E,
        TitaniaMicrophoneV2 = 0x105F,
        TitaniaMicrophoneV3 = 0x1060,
        Trinity = 0x1061,
        Unknown_Device = 0x1062,
        UranusBootloader = 0x1063,
        UranusScV2 = 0x1064,
        UranusTX15 = 0x1065,
        VenusBte = 0x1066,
        Virtuoso = 0x1067,
        WallPilotD = 0x1068,
        WAP = 0x1069,
        WLAN = 0x106A,

        // Other spellings of the types above.
        COVERT_C = CovertC,
        TITANIA_MICROPHONE = TitaniaMicrophone,
        ROGER_TOUCHSCREEN_MIC_S = RogerTouchscreenMic_S,
        ROGER_SF_TOUCHSCREEN_MIC = RogerSFTouchscreenMic,
        TITANIA_PASSAROUND = TitaniaPassaround,
        MOZART_WLC = MozartWlc,
        CALAIS_MEDIA_STREAMER = Calais,
        CALAIS_MEDIA_STREAMER_DOLBY = CalaisDolby,
        CALAIS_STREAMER3 = Calais3,
        SLIM_DESIGN = SlimDesignCharger,
        CASABLANCA = CasablancaCharger,
        HELIOS_BOOTLOADER = BootloaderHelios,
        ROGER_MACHU_PICCHU = MachuPicchu,
        // The Inspiro DM relay is the Saturn family (accessory type 44, INSPIRO in the protected area)
        Inspiro = Saturn,
    }
    
    /// <summary>
    /// Identity and HID descriptor data common to all managed devices.
    /// </summary>
    public interface IElrotoDevice
    {
        ElrotoDeviceType Type { get; }
        uint Id { get; }
        string UniqueKey { get; }
        string TypeDescription { get; }
        string HidManufacturer { get; }
        string HidProduct { get; }
        string HidSerialNumber { get; }
        Int32 HidVendorId { get; }
        Int32 HidProductId { get; }
        /// <summary>
        /// Closes the HID handle even when other work is still pending.
        /// </summary>
        void ForceHandleClosing();
    }
}
