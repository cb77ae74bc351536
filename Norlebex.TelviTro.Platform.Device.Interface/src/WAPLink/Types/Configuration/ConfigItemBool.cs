/*
 * Holds one boolean configuration value and converts it between a single wire byte, text and the
 * untyped Value property; every accessor reads or writes the same configValue field.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration
{
  using System;

  public class ConfigItemBool : ConfigItem
  {
    internal ConfigItemBool(ConfigItemDesc desc) : base(desc)
    {
    }

    private bool configValue;

    public override string StringValue
    {
      get
      {
        return configValue.ToString();
      }
    }

    public override object Value
    {
      get
      {
        return configValue;
      }
      set
      {
        // Unboxing cast, so anything other than a boxed bool throws InvalidCastException.
        configValue = (bool)value;
      }
    }

    public override byte[] Data
    {
      get 
      {
        byte[] data = new byte[1];
        data[0] = (byte)(configValue ? 1 : 0);
        return data;
      }

      set 
      {
        // Only the first byte counts and any nonzero byte means true, so 0x02 reads as true but is
        // written back as 0x01.
        configValue = value[0] == 0 ? false : true;
      }
    }

    public override string XmlString
    {
      get
      {
        return Convert.ToString(this.configValue);
      }
      set
      {
        this.configValue = Convert.ToBoolean(value.Trim());
      }
    }
  }
}
