namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Overview.Internal
{
    /// <summary>
    /// All device enumerators.  These values are defined in the compatibility file.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public enum DeviceEnum
    {
        /// <summary>
        /// Keep these names in step with the compatibility file. Numeric values follow declaration
        /// order, with Inspiro at 0, so inserting a member shifts every later value.
        /// </summary>
        Inspiro,
        DynaMic,
        DigiMaster5000,
        DigiMaster7000,
        DigiMasterX,
        AudioHub,
        RogerInspiro,
        RogerDynaMic,
        RogerDigiMaster5000,
        RogerDigiMaster7000,
        RogerDigiMasterX,
        RogerAudioHub,
        RogerReceivers,
        RogerTouchscreenMic,
        RogerMultimediaHub,
        RogerPassAround,
        RogerSFTouchscreenMic,
        RogerRepeater,
        RogerNeckLoop,
        Digimaster2_5000,
        Digimaster2_7000
    }
}
