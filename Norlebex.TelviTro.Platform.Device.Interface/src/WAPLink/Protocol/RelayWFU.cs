/*
 * Defines the request and confirmation packets that carry frames over the WFU relay protocol. The
 * request is built for a device and destination: the constructor writes the command byte at offset
 * 16, the caller sets the frame count at 17, and frames are copied into fixed 32-byte slots from
 * offset 18. The confirmation wraps received bytes and puts a status byte at 17, so its count sits
 * at 18 and its slots start at 19. Both IsValid overrides require the base check, the WFU relay
 * type and their own command value.
 */
using System;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
   public class RelayWFUReq : Packet
   {
      internal const Int16 WFUFrameSize = 32;

      public RelayWFUReq( HidDevice dev, uint dest ) : base( dev, ProtocolType.WFURelay, dest )
      {
         Command = WfuRelayCommand.RelayWfuReq;
      }

      private enum FieldOffset : short
      {
         Command = 16,
         FrameCount = 17,
         Frames = 18
      }
      private enum FieldSize : short
      {
         Command = 1,
         FrameCount = 1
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

      public byte FrameCount
      {
         get
         {
            return GetInt8U( ( byte )FieldOffset.FrameCount );
         }
         set
         {
            SetInt8U( ( byte )FieldOffset.FrameCount, value );
         }
      }

      /// <summary>
      /// Writes each array through SetFrame in order, so a fifth array throws only after the first
      /// four are stored. FrameCount is not changed here and must be set separately.
      /// </summary>
      public byte[][] Frames
      {
         set
         {
            for( int frame = 0; frame < value.Length; frame++ )
            {
               SetFrame( frame, value[frame] );
            }
         }
      }

      /// <summary>
      /// Frame index 2 starts at 18 + 2 * 32 = 82. Indices 0 to 3 are accepted, so there are four
      /// slots, and the last one ends at byte 145. A buffer longer than 32 bytes is rejected before
      /// anything is written.
      /// </summary>
      public void SetFrame( Int32 index, byte[] value )
      {
         if( index > 3 ) throw new IndexOutOfRangeException();
         if( value.Length > WFUFrameSize ) throw new Exception( "Unable to set frame: buffer too long" );

         SetBytes( ( byte )FieldOffset.Frames + index * WFUFrameSize, value );
      }

      /// <summary>
      /// Returns 18, the offset of the first frame slot, which is the number of bytes that come
      /// before frame data in a request.
      /// </summary>
      public static uint HeaderSize
      {
         get { return ( byte )FieldOffset.Frames; }
      }

      public override bool IsValid
      {
         get
         {
            return base.IsValid && Header.Type == ProtocolType.WFURelay && Command == WfuRelayCommand.RelayWfuReq;
         }
      }
   }

   public class RelayWFUCfm : Packet
   {
      public RelayWFUCfm( byte[] data, bool crcCheck ) : base( data, crcCheck )
      {
      }

      private enum FieldOffset : short
      {
         Command = 16,
         Status = 17,
         FrameCount = 18,
         Frames = 19
      }
      private enum FieldSize : short
      {
         Command = 1,
         Status = 1,
         FrameCount = 1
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

      public byte FrameCount
      {
         get
         {
            return GetInt8U( ( byte )FieldOffset.FrameCount );
         }
      }

      public byte[][] Frames
      {
         get
         {
            // The array is sized from the count byte in the packet, so a count of 0 yields an
            // empty array. Each listed frame is copied as a full 32-byte slot.
            byte[][] frames = new byte[FrameCount][];

            for( int frame = 0; frame < FrameCount; frame++ )
            {
               frames[frame] = GetFrame( frame );
            }

            return frames;
         }
      }

      /// <summary>
      /// Returns a new 32-byte array copied from the slot at 19 + index * 32, for example offset 51
      /// for index 1.
      /// </summary>
      public byte[] GetFrame( Int32 index )
      {
         if( index > FrameCount ) throw new IndexOutOfRangeException();

         byte[] bytes = new byte[RelayWFUReq.WFUFrameSize];

         GetBytes( ( byte )FieldOffset.Frames + index * RelayWFUReq.WFUFrameSize, bytes );

         return bytes;
      }

      public override bool IsValid
      {
         get
         {
            return base.IsValid && Header.Type == ProtocolType.WFURelay && Command == WfuRelayCommand.RelayWfuCfm;
         }
      }
   }
}
