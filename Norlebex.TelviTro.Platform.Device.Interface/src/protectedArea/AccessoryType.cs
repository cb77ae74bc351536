/*
 * Declares an int-based accessory type enum for protobuf-net. Each member carries a ProtoEnum
 * attribute that repeats its name and numeric value. The values follow no declaration order; for
 * example, INSPIRO_SF_20DBM (71) is declared after INSPIRO_S_20DBM (75). ACCTYPE_UNKNOWN is 0, so
 * it is also the default value of an AccessoryType.
 */
namespace protectedArea
{
  [global::ProtoBuf.ProtoContract(Name=@"AccessoryType")]
  public enum AccessoryType
  {
          
    [global::ProtoBuf.ProtoEnum(Name=@"ACCTYPE_UNKNOWN", Value=0)]
    ACCTYPE_UNKNOWN = 0,
    [global::ProtoBuf.ProtoEnum(Name=@"INSPIRO", Value=44)]
    INSPIRO = 44,
    [global::ProtoBuf.ProtoEnum(Name=@"INSPIRO_S", Value=59)]
    INSPIRO_S = 59,
    [global::ProtoBuf.ProtoEnum(Name=@"INSPIRO_SF", Value=68)]
    INSPIRO_SF = 68,
    [global::ProtoBuf.ProtoEnum(Name=@"INSPIRO_20DBM", Value=69)]
    INSPIRO_20DBM = 69,
    [global::ProtoBuf.ProtoEnum(Name=@"INSPIRO_S_20DBM", Value=75)]
    INSPIRO_S_20DBM = 75,
    [global::ProtoBuf.ProtoEnum(Name=@"INSPIRO_SF_20DBM", Value=71)]
    INSPIRO_SF_20DBM = 71,
    [global::ProtoBuf.ProtoEnum(Name=@"DYNAMIC", Value=53)]
    DYNAMIC = 53,
    [global::ProtoBuf.ProtoEnum(Name=@"DYNAMIC_20DBM", Value=74)]
    DYNAMIC_20DBM = 74,
    [global::ProtoBuf.ProtoEnum(Name=@"AUDIODONGLE", Value=77)]
    AUDIODONGLE = 77,
    [global::ProtoBuf.ProtoEnum(Name=@"DIGIMASTER_5000", Value=63)]
    DIGIMASTER_5000 = 63,
    [global::ProtoBuf.ProtoEnum(Name=@"DIGIMASTER_7000", Value=76)]
    DIGIMASTER_7000 = 76,
    [global::ProtoBuf.ProtoEnum(Name=@"DIGIMASTER_X", Value=78)]
    DIGIMASTER_X = 78,
    [global::ProtoBuf.ProtoEnum(Name=@"WALLPILOT_D", Value=79)]
    WALLPILOT_D = 79,
    /// <summary>
    /// 65535 is 0xFFFF, the largest 16-bit unsigned value, and stands far above every single
    /// accessory value listed.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name=@"ALL_ACCESSORY_TYPES", Value=65535)]
    ALL_ACCESSORY_TYPES = 65535
  }
}
