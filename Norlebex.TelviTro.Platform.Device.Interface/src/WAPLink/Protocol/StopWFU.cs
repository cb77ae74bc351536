/*
 * Pairs the packet that asks to stop a WFU relay session with its confirmation. Both lay out a
 * command byte at offset 16 and a status byte at offset 17. The request is created for a device
 * and destination and writes StopWfuReq into the command byte, while the confirmation wraps
 * received bytes. IsValid on each adds two checks to the base one: the header type must be the WFU
 * relay type, and the command byte must hold its own value.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
   public class StopWFUReq : Packet
   {
      public StopWFUReq( HidDevice dev, uint dest ) : base( dev, ProtocolType.WFURelay, dest )
      {
         Command = WfuRelayCommand.StopWfuReq;
      }

      private enum FieldOffset : short
      {
         Command = 16,
         Status = 17,
      }
      private enum FieldSize : short
      {
         Command = 1,
         Status = 1,
      }

      public WfuRelayCommand Command
      {
         get
         {
            return ( WfuRelayCommand )GetInt8U( ( byte )FieldOffset.Command );
         }
         set
         {
            SetInt8U( ( byte )FieldOffset.Command, ( byte )value );
         }
      }

      /// <summary>
      /// The constructor does not write this byte, so it keeps whatever the base packet set up
      /// until it is assigned.
      /// </summary>
      public byte Status
      {
         get
         {
            return GetInt8U( ( byte )FieldOffset.Status );
         }
         set
         {
            SetInt8U( ( byte )FieldOffset.Status, value );
         }
      }

      public override bool IsValid
      {
         get
         {
            return base.IsValid && Header.Type == ProtocolType.WFURelay && Command == WfuRelayCommand.StopWfuReq;
         }
      }
   }

   public class StopWFUCfm : Packet
   {
      public StopWFUCfm( byte[] data, bool crcCheck ) : base( data, crcCheck ) { }
      private enum FieldOffset : short
      {
         Command = 16,
         Status = 17,
      }
      private enum FieldSize : short
      {
         Command = 1,
         Status = 1,
      }

      public WfuRelayCommand Command
      {
         get
         {
            return ( WfuRelayCommand )GetInt8U( ( byte )FieldOffset.Command );
         }
         set
         {
            SetInt8U( ( byte )FieldOffset.Command, ( byte )value );
         }
      }

      public byte Status
      {
         get
         {
            return GetInt8U( ( byte )FieldOffset.Status );
         }
         set
         {
            SetInt8U( ( byte )FieldOffset.Status, value );
         }
      }

      /// <summary>
      /// Command values differ by direction, so a packet holding StopWfuReq fails this check even
      /// though it shares the layout.
      /// </summary>
      public override bool IsValid
      {
         get
         {
            return base.IsValid && Header.Type == ProtocolType.WFURelay && Command == WfuRelayCommand.StopWfuCfm;
         }
      }
   }
}
