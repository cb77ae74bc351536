/*
 * Each class here holds one typed configuration value and converts it between three forms: the
 * boxed object behind Value, the raw bytes behind Data, and the text behind XmlString, with
 * StringValue as a read-only text view. Every class keeps its value in one private field, so
 * setting any form replaces what the other forms return. Multi-byte numbers use little-endian byte
 * order, and the two string classes use fixed-size, zero-padded buffers sized from Length.
 * Instances are built only inside the assembly, through the internal constructors taking a
 * ConfigItemDesc.
 */
using System;
using System.Text;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;
using System.Xml.Schema;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration
{
	/// <summary>
	/// Signed 8-bit value whose Data form is a single byte holding its two's-complement bits, so -1
	/// becomes 0xFF and 0x80 reads back as -128.
	/// </summary>
	public class ConfigItemSByte : ConfigItem
	{
		private sbyte configValue;

		override public string StringValue
		{
			get
			{
				return configValue.ToString();
			}
		}

		internal ConfigItemSByte(ConfigItemDesc desc)
			: base(desc)
		{ }

		#region ConfigItem

		override public object Value
		{
			get
			{
				return configValue;
			}

			set
			{
				// This is an unboxing cast, so value must be a boxed sbyte; a boxed int holding
				// the same number throws InvalidCastException.
				configValue = (sbyte) value;
			}
		}

		override public byte[] Data
		{
			get
			{
				return new byte[] { (byte) configValue };
			}

			set
			{
				configValue = (sbyte) value[0];
			}
		}

		override public string XmlString
		{
			get
			{
				return Convert.ToString(configValue);
			}

			set
			{
				// The text is trimmed before parsing; out-of-range text such as "200" makes
				// Convert.ToSByte throw OverflowException, and non-numeric text throws
				// FormatException.
				configValue = Convert.ToSByte(value.Trim());
			}
		}

		#endregion
	}

	public class ConfigItemSInt32 : ConfigItem
	{
		private int configValue;

		override public string StringValue
		{
			get 
			{
				return configValue.ToString(); 
			}
		}

		internal ConfigItemSInt32(ConfigItemDesc desc)
			: base(desc)
		{ }

		#region ConfigItem

		override public object Value
		{
			get
			{
				return configValue;
			}

			set
			{
				configValue = (Int32) value;
			}
		}

		override public byte[] Data
		{
			get
			{
				// Little-endian order: 0x12345678 becomes the bytes 78 56 34 12.
				return new byte[]
				{
					(byte) configValue,
					(byte) (configValue >> 8),
					(byte) (configValue >> 16),
					(byte) (configValue >> 24),
				};
			}

			set
			{
				// Reads exactly the first four bytes; a shorter array throws
				// IndexOutOfRangeException and any extra bytes are ignored.
				configValue = value[0] | (value[1] << 8) | (value[2] << 16) | (value[3] << 24);
			}
		}

		override public string XmlString
		{
			get
			{
				return Convert.ToString(configValue);
			}

			set
			{
				configValue = Convert.ToInt32(value.Trim());
			}
		}

		#endregion
	}

	public class ConfigItemSShort : ConfigItem
	{
		private Int16 configValue;

		override public string StringValue
		{
			get 
			{
				return configValue.ToString(); 
			}
		}

		internal ConfigItemSShort(ConfigItemDesc desc)
			: base(desc)
		{ }

		#region ConfigItem

		override public object Value
		{
			get
			{
				return configValue;
			}

			set
			{
				configValue = (Int16) value;
			}
		}

		override public byte[] Data
		{
			get
			{
				return new byte[]
				{
					(byte) configValue,
					(byte) (configValue >> 8),
				};
			}

			set
			{
				// The shifted bytes form an int, and the cast keeps its low 16 bits, so FF FF
				// gives -1 rather than 65535.
				configValue = (Int16) (value[0] | (value[1] << 8));
			}
		}

		override public string XmlString
		{
			get
			{
				return Convert.ToString(configValue);
			}

			set
			{
				configValue = Convert.ToInt16(value.Trim());
			}
		}

		#endregion
	}

	public class ConfigItemString : ConfigItem
	{
		private string configValue;

		override public string StringValue
		{
			get
			{
				return configValue;
			}
		}

		internal ConfigItemString(ConfigItemDesc desc)
			: base(desc)
		{ }


		#region ConfigItem

		override public object Value
		{
			get
			{
				return configValue;
			}

			set
			{
				configValue = (string) value;
			}
		}

		override public byte[] Data
		{
			get
			{
				Int32 length = Length;
				byte[] data = new byte[length];

				// Strings longer than Length are cut to Length characters, and shorter ones leave
				// the rest of the buffer zero; "abc" with Length 5 gives 61 62 63 00 00, and
				// characters outside ASCII become '?'.
				if (configValue.Length < length)
				{
					length = configValue.Length;
				}

				Encoding.ASCII.GetBytes(configValue, 0, length, data, 0);

				return data;
			}

			set
			{
				// The string ends at the first zero byte, or at the end of the array when there is
				// none.
				Int32 index = 0;

				for (; index < value.Length; index++)
				{
					if (value[index] == 0)
					{
						break;
					}
				}

				configValue = Encoding.ASCII.GetString(value, 0, index);
			}
		}

		override public string XmlString
		{
			get
			{
				return configValue;
			}

			set
			{
				// Unlike the numeric types, the text is stored untrimmed.
				configValue = value;
			}
		}


		#endregion
	}

	public class ConfigItemUInt32 : ConfigItem
	{
		private UInt32 configValue;

		override public string StringValue
		{
			get 
			{
				return configValue.ToString(); 
			}
		}

		internal ConfigItemUInt32(ConfigItemDesc desc)
			: base(desc)
		{ }

		#region ConfigItem

		override public object Value
		{
			get
			{
				return configValue;
			}

			set
			{
				// Convert.ToUInt32 converts rather than unboxes, so other numeric types and
				// numeric strings are accepted here, unlike the casts in the sibling classes;
				// negative or too-large values throw OverflowException.
				configValue = Convert.ToUInt32(value);
			}
		}

		override public byte[] Data
		{
			get
			{
				return new byte[]
				{
					(byte) configValue,
					(byte) (configValue >> 8),
					(byte) (configValue >> 16),
					(byte) (configValue >> 24),
				};
			}

			set
			{
				// A top byte of 0x80 or more makes the int expression negative, and in the default
				// unchecked context the cast to UInt32 restores the bit pattern, so 00 00 00 80
				// gives 2147483648.
				configValue = (UInt32) (value[0] | (value[1] << 8) | (value[2] << 16) | (value[3] << 24));
			}
		}

		override public string XmlString
		{
			get
			{
				return Convert.ToString(configValue);
			}

			set
			{
				configValue = Convert.ToUInt32(value.Trim());
			}
		}

		#endregion
	}

	public class ConfigItemUnicodeString : ConfigItem
	{
		private string configValue;

		override public string StringValue
		{
			get
			{
				return configValue;
			}
		}

		internal ConfigItemUnicodeString(ConfigItemDesc desc)
			: base(desc)
		{ }


		#region ConfigItem

		override public object Value
		{
			get
			{
				return configValue;
			}

			set
			{
				configValue = (string) value;
			}
		}

		override public byte[] Data
		{
			get
			{
				Int32 length = Length;
				// Length counts characters, so the buffer holds Length UTF-16 little-endian code
				// units of two bytes each; "Hi" with Length 3 gives 48 00 69 00 00 00.
				byte[] data = new byte[length * 2];

				if (configValue.Length < length)
				{
					length = configValue.Length;
				}

				Encoding.Unicode.GetBytes(configValue, 0, length, data, 0);

				return data;
			}

			set
			{
				Int32 index = 0;

				// The scan moves in two-byte steps looking for a 00 00 code unit, so a terminator
				// is only recognised at an even offset.
				for (; index < value.Length; index += 2)
				{
					if (value[index] == 0 && value[index + 1] == 0)
					{
						break;
					}
				}

				configValue = Encoding.Unicode.GetString(value, 0, index);
			}
		}

		override public string XmlString
		{
			get
			{
				return configValue;
			}

			set
			{
				configValue = value;
			}
		}


		#endregion
	}

	public class ConfigItemUShort : ConfigItem
	{
		private UInt16 configValue;

		override public string StringValue
		{
			get 
			{
				return configValue.ToString(); 
			}
		}

		internal ConfigItemUShort(ConfigItemDesc desc)
			: base(desc)
		{ }

		#region ConfigItem

		override public object Value
		{
			get
			{
				return configValue;
			}

			set
			{
				configValue = (UInt16) value;
			}
		}

		override public byte[] Data
		{
			get
			{
				return new byte[]
				{
					(byte) configValue,
					(byte) (configValue >> 8),
				};
			}

			set
			{
				configValue = (UInt16) (value[0] | (value[1] << 8));
			}
		}

		override public string XmlString
		{
			get
			{
				return Convert.ToString(configValue);
			}

			set
			{
				configValue = Convert.ToUInt16(value.Trim());
			}
		}

		#endregion
	}
}
