namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP {

  /// <summary>
  /// Byte codes for transmitter categories; the values are sent as single bytes and must stay as
  /// they are.
  /// </summary>
  public enum CreatorTxCategories : byte
  {
    /// <summary>
    /// Premium School Transmitters
    /// </summary>
    PremiumSchoolTransmitters = 0x01,

    /// <summary>
    /// Secondary School Transmitters
    /// </summary>
    SecondarySchoolTransmitters = 0x02,

    /// <summary>
    /// Synchronizer
    /// </summary>
    Synchronizer = 0x03,

    /// <summary>
    /// Soundfield Only
    /// </summary>
    SoundfieldOnly = 0x04,

    /// <summary>
    /// Adult Transmitters
    /// </summary>
    AdultTransmitters = 0x05,

    /// <summary>
    /// Service Transmitters
    /// </summary>
    ServiceTransmitters = 0x06,

    /// <summary>
    /// Car Kit/Security Transmitters
    /// </summary>
    CarKitSecurityTransmitters = 0x07,

    /// <summary>
    /// ReceiverOnly School Transmitters
    /// </summary>
    ReceiverOnlySchoolTransmitters = 0x08,

    /// <summary>
    /// Studio Transmitters
    /// </summary>
    StudioTransmitters = 0x09,

    /// <summary>
    /// Basic Streamers
    /// </summary>
    BasicStreamers = 0x0A,

    /// <summary>
    /// Portable Security Transmitters
    /// </summary>
    PortableSecurityTransmitters = 0x0B,

    /// <summary>
    /// Basic Mics
    /// </summary>
    BasicMics = 0x0C,

    /// <summary>
    /// Calling applications (creators) whose allowed categories WACPRelay looks up.
    /// </summary>
    Unknown = 0x00,
    CreatorSoundTechEVO = 0x0D,
    CreatorSoundTechFlexBR = 0x0E,
    DFU = 0x0F,
    Binaural = 0x10,
    CreatorSoundTechIX_1R = 0x11,
    Ida = 0x12,
    CreatorSoundTechUnderwater = 0x13,
    CreatorSoundTechPED = 0x14,
    BinauralTestbox = 0x15,
    RcFw = 0x16,
    DmTools = 0x17,
    // The DM tools name their creator category TellUser
    TellUser = DmTools,
  }

}
