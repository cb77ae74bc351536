/*
 * Holds one byte-sized configuration value and exposes it as one byte of raw data, as decimal text
 * and as a boxed byte, all backed by configValue.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration
{
  using System;

  public class ConfigItemByte : ConfigItem
  {
    internal ConfigItemByte(ConfigItemDesc desc) : base(desc)
    {
    }

    private byte configValue;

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
        // Unboxing needs a boxed byte exactly; a boxed int such as 5 throws InvalidCastException.
        configValue = (byte)value;
      }
    }

    public override byte[] Data
    {
      get
      {
        byte[] data = new byte[1];
        data[0] = (byte)this.configValue;
        return data;
      }

      set
      {
        this.configValue = value[0];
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
        // Convert.ToByte parses the trimmed decimal text, so " 42 " gives 42, while "300" throws
        // OverflowException.
        this.configValue = Convert.ToByte(value.Trim());
      }
    }
  }
}
