/*
 * Base for WFU packets: a byte buffer with a three-byte header of type, length and command,
 * followed by command-specific fields that subclasses reach by offset.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol
{
  using System;

  public abstract class WFUPacket : ByteManipulator
  {
    internal enum FieldOffset : short
    {
      Type    = 0,
      Length  = 1,
      Command = 2,
      Header  = 3,
    }

    internal enum FieldSize : short
    {
      Type    = 1,
      Length  = 1,
      Command = 1,
    }

    public enum WFUType : byte
    {
      WFU_Version1 = 0xF1
    }

    private byte[] data;
    protected override byte[] Data { get { return this.data; } }

    public WFUType Type
    {
      get { return (WFU.Protocol.WFUPacket.WFUType)GetInt8U((int)FieldOffset.Type); }
      set { SetInt8U((int)FieldOffset.Type, (byte)value); }
    }
    public byte Length
    {
      // Only the low five bits hold the length, so a stored 0xE5 reads as 5 and setting 33 stores
      // 1.
      get { return (byte)(GetInt8U((int)FieldOffset.Length) & 0x1F); }
      set { SetInt8U((int)FieldOffset.Length, (byte)(value & 0x1F)); }
    }
    public ControlCommand Command
    {
      get { return (ControlCommand)GetInt8U((int)FieldOffset.Command); }
      set { SetInt8U((int)FieldOffset.Command, (byte)value); }
    }

    public WFUPacket():base()
    {
      // A new packet gets a 32-byte buffer with its type byte set; subclass constructors then set
      // Command and Length.
      this.data = new byte[32];
      this.Type = WFUType.WFU_Version1;
    }
    public WFUPacket(byte[] data)
    {
      // The caller's array is kept, not copied, so setters change it and GetReportData returns
      // that same array.
      this.data = data;
    }

    /// <summary>
    /// Indicates if this confirmation is valid, or garbage. Check this before using the other properties!
    /// </summary>
    public virtual bool IsValid { get { return true; } }
    public bool IsError { get { return false; } }

    public byte[] GetReportData()
    {
      return data;
    }
  }
}
