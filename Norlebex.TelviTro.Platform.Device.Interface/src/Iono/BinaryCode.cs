/*
 * Defines protobuf-net message contracts that describe a firmware image and what surrounds it:
 * named memory spans, disassembly lines, code blobs, a record of edits made to an image, build and
 * checksum metadata, typed memory layout entries, command names with ids, and named sets of symbol
 * values. The classes hold no logic. protobuf-net reads the ProtoContract and ProtoMember
 * attributes to map each property to a wire field number, so the numbers, not the C# names, fix
 * the binary layout. Messages refer to one another only through the list properties
 * ImageInfos.change_list and ParameterSet.values.
 */
namespace Iono
{
  /// <summary>
  /// A named span inside a named memory, with start and stop as signed 32-bit ints and an optional
  /// object file name. The four members marked IsRequired are always written by protobuf-net, even
  /// when a value equals its type's default, so a start of 0 still puts a field on the wire.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Symbol")]
  public class Symbol : global::ProtoBuf.IExtensible
  {
    public Symbol() {}
    
    /// <summary>
    /// Required string fields have no initializer, unlike the optional ones in this file, so a
    /// newly constructed Symbol holds null here until it is set.
    /// </summary>
    private string _memory;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"memory", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string memory
    {
      get { return _memory; }
      set { _memory = value; }
    }
    private int _start;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"start", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int start
    {
      get { return _start; }
      set { _start = value; }
    }
    private int _stop;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"stop", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int stop
    {
      get { return _stop; }
      set { _stop = value; }
    }
    private string _name;
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string name
    {
      get { return _name; }
      set { _name = value; }
    }
    /// <summary>
    /// The initializer and the DefaultValue attribute must stay equal. protobuf-net leaves out a
    /// value equal to DefaultValue when writing, and a reader that finds the field absent keeps the
    /// initializer. With both at "", an empty name round-trips as "".
    /// </summary>
    private string _object_file = "";
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"object_file", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string object_file
    {
      get { return _object_file; }
      set { _object_file = value; }
    }
    /// <summary>
    /// Holds fields read from the wire that no member of this class claims.
    /// Extensible.GetExtensionObject creates it lazily, and only when createIfMissing is true.
    /// protobuf-net writes its contents back out, so fields from a larger schema survive a read
    /// followed by a write.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  /// <summary>
  /// Pairs one line of text with a signed offset. Both members are required, so every instance puts
  /// both fields on the wire.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"AssemblyLine")]
  public class AssemblyLine : global::ProtoBuf.IExtensible
  {
    public AssemblyLine() {}
    
    private int _offset;
    /// <summary>
    /// TwosComplement on an int is the plain protobuf varint. A small non-negative offset takes one
    /// or two bytes (300 encodes in two), while a negative value such as -1 is sign-extended to 64
    /// bits and takes ten.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"offset", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int offset
    {
      get { return _offset; }
      set { _offset = value; }
    }
    private string _code;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"code", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string code
    {
      get { return _code; }
      set { _code = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  /// <summary>
  /// Carries a required code blob and version number, plus an optional second blob under
  /// original_code. The class only stores the two arrays and neither relates nor compares them.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"BinaryCode")]
  public class BinaryCode : global::ProtoBuf.IExtensible
  {
    public BinaryCode() {}
    
    private int _version;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"version", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int version
    {
      get { return _version; }
      set { _version = value; }
    }
    private byte[] _code;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"code", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public byte[] code
    {
      get { return _code; }
      set { _code = value; }
    }
    /// <summary>
    /// Null stands for absent. protobuf-net does not write a null array, so a message without field
    /// 3 reads back with original_code still null, and callers can test for that.
    /// </summary>
    private byte[] _original_code = null;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"original_code", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public byte[] original_code
    {
      get { return _original_code; }
      set { _original_code = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  /// <summary>
  /// Records one edit to an image: who made it and on which host, where it landed (memory name,
  /// address and symbol name), and the bytes before and after. All eight members are optional with
  /// defaults of "", 0 or null, so a reader cannot tell an explicit zero or empty string from an
  /// absent field.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ImageChange")]
  public class ImageChange : global::ProtoBuf.IExtensible
  {
    public ImageChange() {}
    
    private string _login_name = "";
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"login_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string login_name
    {
      get { return _login_name; }
      set { _login_name = value; }
    }
    private string _host_name = "";
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"host_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string host_name
    {
      get { return _host_name; }
      set { _host_name = value; }
    }
    private uint _host_id = default(uint);
    /// <summary>
    /// FixedSize makes this a protobuf fixed32, which always takes four bytes instead of a varint.
    /// A host_id of 300 costs four bytes here against two as a varint, while any value at or above
    /// 2^28 costs four instead of five. Writer and reader must agree on this format, because it
    /// sets the wire type.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"host_id", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint host_id
    {
      get { return _host_id; }
      set { _host_id = value; }
    }
    private string _memory = "";
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"memory", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string memory
    {
      get { return _memory; }
      set { _memory = value; }
    }
    private int _address = default(int);
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"address", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int address
    {
      get { return _address; }
      set { _address = value; }
    }
    private string _symbol_name = "";
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"symbol_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string symbol_name
    {
      get { return _symbol_name; }
      set { _symbol_name = value; }
    }
    /// <summary>
    /// original_content and new_content are stored side by side, and the class ties their lengths
    /// neither to each other nor to address.
    /// </summary>
    private byte[] _original_content = null;
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"original_content", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public byte[] original_content
    {
      get { return _original_content; }
      set { _original_content = value; }
    }
    private byte[] _new_content = null;
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"new_content", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public byte[] new_content
    {
      get { return _new_content; }
      set { _new_content = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  /// <summary>
  /// Gathers build metadata for one image, together with the list of ImageChange records made to
  /// it. Every scalar here is optional and defaults to "", 0 or false, so an unset CRC and a real
  /// CRC of 0 look the same to a reader.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ImageInfos")]
  public class ImageInfos : global::ProtoBuf.IExtensible
  {
    public ImageInfos() {}
    
    private string _user_name = "";
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"user_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string user_name
    {
      get { return _user_name; }
      set { _user_name = value; }
    }
    private string _user_domain = "";
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"user_domain", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string user_domain
    {
      get { return _user_domain; }
      set { _user_domain = value; }
    }
    /// <summary>
    /// The list has no setter and is created with the object, so it is never null. protobuf-net
    /// fills it by adding each ImageChange it reads, which means merging into an instance that
    /// already holds entries appends to them rather than replacing them. Each entry travels as its
    /// own length-prefixed field 3, and an empty list writes nothing.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ImageChange> _change_list = new global::System.Collections.Generic.List<ImageChange>();
    [global::ProtoBuf.ProtoMember(3, Name=@"change_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ImageChange> change_list
    {
      get { return _change_list; }
    }
  
    private string _build_date = "";
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"build_date", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string build_date
    {
      get { return _build_date; }
      set { _build_date = value; }
    }
    private string _image_name = "";
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"image_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string image_name
    {
      get { return _image_name; }
      set { _image_name = value; }
    }
    /// <summary>
    /// image_version and image_revision are signed varints, whereas firmware_version and
    /// rom_version below are unsigned fixed32. Although all of them read like plain version numbers
    /// in C#, the two groups differ in wire cost and type.
    /// </summary>
    private int _image_version = default(int);
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"image_version", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int image_version
    {
      get { return _image_version; }
      set { _image_version = value; }
    }
    private int _image_revision = default(int);
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"image_revision", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int image_revision
    {
      get { return _image_revision; }
      set { _image_revision = value; }
    }
    /// <summary>
    /// False is both the default and the value protobuf-net skips, so only true ever reaches the
    /// wire.
    /// </summary>
    private bool _official_release = default(bool);
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"official_release", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool official_release
    {
      get { return _official_release; }
      set { _official_release = value; }
    }
    private string _subversion_revision = "";
    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"subversion_revision", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string subversion_revision
    {
      get { return _subversion_revision; }
      set { _subversion_revision = value; }
    }
    private string _host_name = "";
    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"host_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string host_name
    {
      get { return _host_name; }
      set { _host_name = value; }
    }
    private uint _host_id = default(uint);
    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"host_id", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint host_id
    {
      get { return _host_id; }
      set { _host_id = value; }
    }
    /// <summary>
    /// The entry point, size and CRC fields for firmware and ROM are all fixed32, at four bytes
    /// each whatever their magnitude.
    /// </summary>
    private uint _firmware_entry_point = default(uint);
    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"firmware_entry_point", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint firmware_entry_point
    {
      get { return _firmware_entry_point; }
      set { _firmware_entry_point = value; }
    }
    private uint _firmware_size = default(uint);
    [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"firmware_size", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint firmware_size
    {
      get { return _firmware_size; }
      set { _firmware_size = value; }
    }
    private uint _firmware_code_crc = default(uint);
    [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"firmware_code_crc", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint firmware_code_crc
    {
      get { return _firmware_code_crc; }
      set { _firmware_code_crc = value; }
    }
    private uint _firmware_crc = default(uint);
    [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"firmware_crc", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint firmware_crc
    {
      get { return _firmware_crc; }
      set { _firmware_crc = value; }
    }
    private uint _rom_entry_point = default(uint);
    [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"rom_entry_point", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint rom_entry_point
    {
      get { return _rom_entry_point; }
      set { _rom_entry_point = value; }
    }
    private uint _rom_size = default(uint);
    [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"rom_size", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint rom_size
    {
      get { return _rom_size; }
      set { _rom_size = value; }
    }
    private uint _rom_crc = default(uint);
    [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"rom_crc", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint rom_crc
    {
      get { return _rom_crc; }
      set { _rom_crc = value; }
    }
    private uint _rom_version = default(uint);
    [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"rom_version", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint rom_version
    {
      get { return _rom_version; }
      set { _rom_version = value; }
    }
    private uint _firmware_version = default(uint);
    [global::ProtoBuf.ProtoMember(20, IsRequired = false, Name=@"firmware_version", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint firmware_version
    {
      get { return _firmware_version; }
      set { _firmware_version = value; }
    }
    /// <summary>
    /// Only true is written, and a message lacking field 21 reads back as false.
    /// </summary>
    private bool _use_new_parameter_format = default(bool);
    [global::ProtoBuf.ProtoMember(21, IsRequired = false, Name=@"use_new_parameter_format", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool use_new_parameter_format
    {
      get { return _use_new_parameter_format; }
      set { _use_new_parameter_format = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  /// <summary>
  /// One typed entry in a memory layout: its category, a name and description, an unsigned offset
  /// and size, how its bytes are typed, and optionally the bytes themselves.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MemoryLayoutItem")]
  public class MemoryLayoutItem : global::ProtoBuf.IExtensible
  {
    public MemoryLayoutItem() {}
    
    /// <summary>
    /// Enum members go on the wire as varints of the numbers in their ProtoEnum attributes, so
    /// renaming a member keeps the binary format but renumbering one breaks it. 0 is
    /// CATEGORY_INVALID, and because category is required it is written even when it holds 0.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"MemoryLayoutCategory")]
    public enum MemoryLayoutCategory
    {
      
      [global::ProtoBuf.ProtoEnum(Name="CATEGORY_INVALID", Value=0)]
      CATEGORY_INVALID = 0,
      [global::ProtoBuf.ProtoEnum(Name="CATEGORY_CONSTANTS", Value=1)]
      CATEGORY_CONSTANTS = 1,
      [global::ProtoBuf.ProtoEnum(Name="CATEGORY_TUNING", Value=2)]
      CATEGORY_TUNING = 2,
      [global::ProtoBuf.ProtoEnum(Name="CATEGORY_FITTING", Value=3)]
      CATEGORY_FITTING = 3,
      [global::ProtoBuf.ProtoEnum(Name="CATEGORY_PRODUCT_GC", Value=4)]
      CATEGORY_PRODUCT_GC = 4,
      [global::ProtoBuf.ProtoEnum(Name="CATEGORY_PRODUCT_MNF", Value=5)]
      CATEGORY_PRODUCT_MNF = 5
    }
      
    /// <summary>
    /// The same numbering rule applies here. 0 is IONO_TYPE_INVALID, which is also what a new
    /// MemoryLayoutItem holds in ionoType until it is set.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"MemoryLayoutIonoType")]
    public enum MemoryLayoutIonoType
    {
      
      [global::ProtoBuf.ProtoEnum(Name="IONO_TYPE_INVALID", Value=0)]
      IONO_TYPE_INVALID = 0,
      [global::ProtoBuf.ProtoEnum(Name="IONO_TYPE_INT24U", Value=1)]
      IONO_TYPE_INT24U = 1,
      [global::ProtoBuf.ProtoEnum(Name="IONO_TYPE_INT48U", Value=2)]
      IONO_TYPE_INT48U = 2,
      [global::ProtoBuf.ProtoEnum(Name="IONO_TYPE_BYTES", Value=3)]
      IONO_TYPE_BYTES = 3
    }
      
    /// <summary>
    /// Required enum fields have no initializer, so a new item starts with category 0,
    /// CATEGORY_INVALID.
    /// </summary>
    private MemoryLayoutItem.MemoryLayoutCategory _category;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"category", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public MemoryLayoutItem.MemoryLayoutCategory category
    {
      get { return _category; }
      set { _category = value; }
    }
    private string _name;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string name
    {
      get { return _name; }
      set { _name = value; }
    }
    private string _description;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"description", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string description
    {
      get { return _description; }
      set { _description = value; }
    }
    /// <summary>
    /// offset and size are uint with TwosComplement, which makes them unsigned varints. An offset
    /// of 300 takes two bytes, and the largest value, 4294967295, takes five.
    /// </summary>
    private uint _offset;
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"offset", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint offset
    {
      get { return _offset; }
      set { _offset = value; }
    }
    private uint _size;
    [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"size", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint size
    {
      get { return _size; }
      set { _size = value; }
    }
    private MemoryLayoutItem.MemoryLayoutIonoType _ionoType;
    [global::ProtoBuf.ProtoMember(6, IsRequired = true, Name=@"ionoType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public MemoryLayoutItem.MemoryLayoutIonoType ionoType
    {
      get { return _ionoType; }
      set { _ionoType = value; }
    }
    /// <summary>
    /// value is the only optional member here. Null leaves field 7 off the wire, and the class does
    /// not relate its length to size or ionoType.
    /// </summary>
    private byte[] _value = null;
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"value", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public byte[] value
    {
      get { return _value; }
      set { _value = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  /// <summary>
  /// Maps a command name to an unsigned numeric id. Both are required, so an id of 0 is still
  /// written.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CustomCommands")]
  public class CustomCommands : global::ProtoBuf.IExtensible
  {
    public CustomCommands() {}
    
    private string _name;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string name
    {
      get { return _name; }
      set { _name = value; }
    }
    private uint _id;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint id
    {
      get { return _id; }
      set { _id = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  /// <summary>
  /// Pairs a symbol name with raw bytes. Both are required, and the bytes carry no type information
  /// of their own.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SymbolValue")]
  public class SymbolValue : global::ProtoBuf.IExtensible
  {
    public SymbolValue() {}
    
    private string _name;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string name
    {
      get { return _name; }
      set { _name = value; }
    }
    private byte[] _value;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"value", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public byte[] value
    {
      get { return _value; }
      set { _value = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  /// <summary>
  /// A named set of SymbolValue entries. As with change_list, the list is created with the object
  /// and has no setter, so it is never null, merging into a populated instance appends, and entries
  /// go on the wire in list order.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ParameterSet")]
  public class ParameterSet : global::ProtoBuf.IExtensible
  {
    public ParameterSet() {}
    
    private string _name;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string name
    {
      get { return _name; }
      set { _name = value; }
    }
    private readonly global::System.Collections.Generic.List<SymbolValue> _values = new global::System.Collections.Generic.List<SymbolValue>();
    [global::ProtoBuf.ProtoMember(2, Name=@"values", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<SymbolValue> values
    {
      get { return _values; }
    }
  
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
}
