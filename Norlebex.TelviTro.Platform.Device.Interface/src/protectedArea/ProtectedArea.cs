/*
 * Defines one protobuf-net message holding a device's identity, trim values and configuration
 * values, with no behaviour of its own. protobuf-net maps each property to the field number in its
 * ProtoMember attribute. Five members are required and always written. The rest are optional
 * varints, strings or a byte array, and each is left out when it equals its default.
 */
namespace protectedArea
{
  /// <summary>
  /// The required members are internal_id, hardware_version, accessory_type, version and
  /// device_name. They have no initializer, so a new instance starts with 0, the zero value of
  /// AccessoryType, and a null device_name.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProtectedArea")]
  public class ProtectedArea : global::ProtoBuf.IExtensible
  {
    public ProtectedArea() {}
    
    private int _internal_id;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"internal_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int internal_id
    {
      get { return _internal_id; }
      set { _internal_id = value; }
    }
    /// <summary>
    /// Optional ints default to 0 and are not written when 0, so a reader cannot tell a trim factor
    /// of 0 from one never set. A negative value, by contrast, is written as a ten-byte varint.
    /// </summary>
    private int _vco_trim_factor_1 = default(int);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"vco_trim_factor_1", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int vco_trim_factor_1
    {
      get { return _vco_trim_factor_1; }
      set { _vco_trim_factor_1 = value; }
    }
    private int _vco_trim_factor_2 = default(int);
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"vco_trim_factor_2", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int vco_trim_factor_2
    {
      get { return _vco_trim_factor_2; }
      set { _vco_trim_factor_2 = value; }
    }
    private int _hardware_version;
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"hardware_version", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int hardware_version
    {
      get { return _hardware_version; }
      set { _hardware_version = value; }
    }
    private int _real_time_clock_prescaler = default(int);
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"real_time_clock_prescaler", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int real_time_clock_prescaler
    {
      get { return _real_time_clock_prescaler; }
      set { _real_time_clock_prescaler = value; }
    }
    private int _start_up_config = default(int);
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"start_up_config", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int start_up_config
    {
      get { return _start_up_config; }
      set { _start_up_config = value; }
    }
    private int _antenna_low = default(int);
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"antenna_low", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int antenna_low
    {
      get { return _antenna_low; }
      set { _antenna_low = value; }
    }
    private int _antenna_high = default(int);
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"antenna_high", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int antenna_high
    {
      get { return _antenna_high; }
      set { _antenna_high = value; }
    }
    /// <summary>
    /// accessory_type goes on the wire as a varint of its numeric value. The numbers behind
    /// AccessoryType's members, not their names, must therefore stay fixed for stored data to keep
    /// reading the same way.
    /// </summary>
    private AccessoryType _accessory_type;
    [global::ProtoBuf.ProtoMember(9, IsRequired = true, Name=@"accessory_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public AccessoryType accessory_type
    {
      get { return _accessory_type; }
      set { _accessory_type = value; }
    }
    private int _version;
    [global::ProtoBuf.ProtoMember(10, IsRequired = true, Name=@"version", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int version
    {
      get { return _version; }
      set { _version = value; }
    }
    private string _device_name;
    [global::ProtoBuf.ProtoMember(11, IsRequired = true, Name=@"device_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string device_name
    {
      get { return _device_name; }
      set { _device_name = value; }
    }
    /// <summary>
    /// device_name_bootloader and serial_number default to "" in both the initializer and
    /// DefaultValue. The two must agree, so that an absent field reads back as the same "" that was
    /// skipped on write.
    /// </summary>
    private string _device_name_bootloader = "";
    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"device_name_bootloader", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string device_name_bootloader
    {
      get { return _device_name_bootloader; }
      set { _device_name_bootloader = value; }
    }
    private string _serial_number = "";
    [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"serial_number", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string serial_number
    {
      get { return _serial_number; }
      set { _serial_number = value; }
    }
    private int _bq_fw_version = default(int);
    [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"bq_fw_version", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int bq_fw_version
    {
      get { return _bq_fw_version; }
      set { _bq_fw_version = value; }
    }
    /// <summary>
    /// Null means the field was not sent, and the class places no limit on the array's length.
    /// </summary>
    private byte[] _rf_power_out_trim_points = null;
    [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"rf_power_out_trim_points", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public byte[] rf_power_out_trim_points
    {
      get { return _rf_power_out_trim_points; }
      set { _rf_power_out_trim_points = value; }
    }
    /// <summary>
    /// boot_in_mnf, service_tx_mode and guideu_tx_mode are plain ints. 0 is both their default and
    /// the value left off the wire, so a 0 on the device cannot be told apart from a field that was
    /// never sent.
    /// </summary>
    private int _boot_in_mnf = default(int);
    [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"boot_in_mnf", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int boot_in_mnf
    {
      get { return _boot_in_mnf; }
      set { _boot_in_mnf = value; }
    }
    private int _service_tx_mode = default(int);
    [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"service_tx_mode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int service_tx_mode
    {
      get { return _service_tx_mode; }
      set { _service_tx_mode = value; }
    }
    private int _guideu_tx_mode = default(int);
    [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"guideu_tx_mode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int guideu_tx_mode
    {
      get { return _guideu_tx_mode; }
      set { _guideu_tx_mode = value; }
    }
    /// <summary>
    /// Keeps fields whose numbers this class does not declare, such as any above 18, so
    /// re-serialising an instance read from such data writes them back out.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
}
