namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    /// <summary>
    /// Accessory types (AccessoryInfo.DeviceType) of products that need telling apart from others
    /// of their device family.
    /// </summary>
    public enum DeviceProductType : ushort
    {
        /// <summary>
        /// The service version of the Inspiro DM relay.
        /// </summary>
        DMRelay_Service_Inspiro = 79
    }
}
