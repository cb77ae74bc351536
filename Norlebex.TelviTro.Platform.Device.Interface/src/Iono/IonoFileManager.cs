using System.IO;
using Iono;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.ProtoBuff
{
  /// <summary>
  /// The content of an .iono file: the image infos and the binary code, each one protobuf message.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"IonoImage")]
  public class IonoImage : global::ProtoBuf.IExtensible
  {
    public IonoImage() {}

    private ImageInfos _infos;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"infos", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ImageInfos infos
    {
      get { return _infos; }
      set { _infos = value; }
    }
    private BinaryCode _code;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"code", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public BinaryCode code
    {
      get { return _code; }
      set { _code = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  /// <summary>
  /// Reads an .iono firmware image file into its protobuf message.
  /// </summary>
  public class IonoFileManager
  {
    private IonoFileManager(IonoImage metadata)
    {
      Metadata = metadata;
    }

    /// <summary>
    /// The deserialized content of the file.
    /// </summary>
    public IonoImage Metadata { get; private set; }

    /// <summary>
    /// Loads the file at the given path. Returns null when the file does not exist.
    /// </summary>
    public static IonoFileManager GetInstance(string path)
    {
      if (!File.Exists(path))
        return null;

      using (FileStream stream = File.OpenRead(path))
      {
        return new IonoFileManager(global::ProtoBuf.Serializer.Deserialize<IonoImage>(stream));
      }
    }
  }
}
