/*
 * Declares an int-based device class enum for protobuf-net, with each member carrying a ProtoEnum
 * attribute that repeats its name and value. The classes are numbered 1 to 6 in declaration order,
 * and DEVCLASS_UNKNOWN is 0, which is also the enum's default value.
 */
namespace protectedArea
{
  [global::ProtoBuf.ProtoContract(Name=@"DeviceClass")]
  public enum DeviceClass
  {
          
    [global::ProtoBuf.ProtoEnum(Name=@"DEVCLASS_UNKNOWN", Value=0)]
    DEVCLASS_UNKNOWN = 0,
    [global::ProtoBuf.ProtoEnum(Name=@"DEVCLASS_PRIMARY_TX", Value=1)]
    DEVCLASS_PRIMARY_TX = 1,
    [global::ProtoBuf.ProtoEnum(Name=@"DEVCLASS_SECONDARY_TX", Value=2)]
    DEVCLASS_SECONDARY_TX = 2,
    [global::ProtoBuf.ProtoEnum(Name=@"DEVCLASS_SOUNDFIELD", Value=3)]
    DEVCLASS_SOUNDFIELD = 3,
    [global::ProtoBuf.ProtoEnum(Name=@"DEVCLASS_EAR_LEVEL_RECEIVER", Value=4)]
    DEVCLASS_EAR_LEVEL_RECEIVER = 4,
    [global::ProtoBuf.ProtoEnum(Name=@"DEVCLASS_BODY_WORN_RECEIVER", Value=5)]
    DEVCLASS_BODY_WORN_RECEIVER = 5,
    [global::ProtoBuf.ProtoEnum(Name=@"DEVCLASS_SYNCHRONIZER", Value=6)]
    DEVCLASS_SYNCHRONIZER = 6
  }
}
