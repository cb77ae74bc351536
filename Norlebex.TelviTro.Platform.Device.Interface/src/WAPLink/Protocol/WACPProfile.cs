/*
 * Defines the WACP relay packets: a shared abstract base and request/confirmation pairs for start,
 * stop, relay, reboot-switch and poll. The base takes the command each subclass expects. Its
 * outgoing constructor writes that command into offset 16 for a device and destination, while its
 * incoming constructor keeps it only for comparison with the received byte. IsValid is sealed in
 * the base, so every subclass is validated the same way: base check, WACP relay header type and
 * matching command. Subclasses add fields from offset 17 through private FieldOffset enums, and a
 * status byte at 17 puts the relay confirmation's fields one byte later than the relay request's.
 */
using System;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
   public abstract class WacpProfile : Packet
   {
      /// <summary>
      /// Set once by either constructor and compared with the command byte in IsValid, so received
      /// data wrapped in the wrong subclass fails validation.
      /// </summary>
      private readonly WacpRelayCommand expectedCommand;

      /// <summary>
      /// Writes the command right away, so a new outgoing packet already matches expectedCommand
      /// and passes the command part of IsValid.
      /// </summary>
      public WacpProfile( WacpRelayCommand command, HidDevice dev, uint dest ) : base( dev, ProtocolType.WACPRelay, dest )
      {
         expectedCommand = command;
         Command = command;
      }

      /// <summary>
      /// Received data keeps its command byte, so IsValid compares what was received with the
      /// expected command.
      /// </summary>
      public WacpProfile( WacpRelayCommand command, byte[] data, bool crcCheck ) : base( data, crcCheck )
      {
         expectedCommand = command;
      }

      /// <summary>
      /// Offsets shared through the base: the command byte at 16 and payload data from 17. A
      /// subclass enum of the same name hides this one inside that subclass, while Command here
      /// always resolves to this one.
      /// </summary>
      public enum FieldOffset : short
      {
         Command = 16,
         Data = 17,
      }

      /// <summary>
      /// Sealed so that subclasses cannot replace the check. Each part is computed into its own
      /// local before they are combined, so all three are evaluated even when an earlier one is
      /// false.
      /// </summary>
      public sealed override bool IsValid
      {
         get
         {
            bool baseIsValid = base.IsValid;
            bool headerIsValid = Header.Type == ProtocolType.WACPRelay;
            bool commandIsCorrect = Command == expectedCommand;
            return baseIsValid && headerIsValid && commandIsCorrect;
         }
      }

      public enum FieldSize : short
      {
         Command = 1
      }

      public WacpRelayCommand Command
      {
         get
         {
            return ( WacpRelayCommand )GetInt8U( ( byte )FieldOffset.Command );
         }
         set
         {
            SetInt8U( ( byte )FieldOffset.Command, ( byte )value );
         }
      }
   }

   public class StartWACPReq : WacpProfile
   {
      public StartWACPReq( HidDevice dev, uint dest ) : base( WacpRelayCommand.StartWACPReq, dev, dest ) { }
   }
   public class StartWACPCfm : WacpProfile
   {
      public StartWACPCfm( byte[] data, bool crcCheck ) : base( WacpRelayCommand.StartWACPCfm, data, crcCheck ) { }

      private enum FieldOffset : short
      {
         Status = 17,
      }
      private enum FieldSize : short
      {
         Status = 1,
      }

      /// <summary>
      /// Status occupies offset 17, the same position as the base's Data field, and this
      /// confirmation exposes it read-only.
      /// </summary>
      public byte Status
      {
         get
         {
            return GetInt8U( ( byte )FieldOffset.Status );
         }
      }
   }
   public class StopWACPReq : WacpProfile
   {
      public StopWACPReq( HidDevice dev, uint dest ) : base( WacpRelayCommand.StopWACPReq, dev, dest ) { }
   }
   public class StopWACPCfm : WacpProfile
   {
      public StopWACPCfm( byte[] data, bool crcCheck ) : base( WacpRelayCommand.StopWACPCfm, data, crcCheck ) { }

      private enum FieldOffset : short
      {
         Status = 17,
      }
      private enum FieldSize : short
      {
         Status = 1,
      }

      /// <summary>
      /// Read-only status at offset 17, the same position used by the start and reboot-switch
      /// confirmations.
      /// </summary>
      public byte Status
      {
         get
         {
            return GetInt8U( ( byte )FieldOffset.Status );
         }
      }
   }
   public class RelayWACPReq : WacpProfile
   {
      public RelayWACPReq( HidDevice dev, uint dest ) : base( WacpRelayCommand.RelayWACPReq, dev, dest ) { }

      /// <summary>
      /// The byte at offset 17 is cast to the enum without checking that it names a defined member.
      /// </summary>
      public WacpTransportChannel TransportChannel
      {
         get
         {
            return ( WacpTransportChannel )GetInt8U( ( byte )FieldOffset.TransportChannel );
         }
         set
         {
            SetInt8U( ( byte )FieldOffset.TransportChannel, ( byte )value );
         }
      }

      /// <summary>
      /// Reads the length byte that the DeviceAddress setter writes. It has no setter of its own,
      /// so assigning DeviceAddress is the only way to change it.
      /// </summary>
      public byte LengthDeviceAddress
      {
         get
         {
            return GetInt8U( ( byte )FieldOffset.LengthOfDeviceAddress );
         }
      }
      /// <summary>
      /// The getter sizes its result from the stored length byte, so a length of 1 returns just
      /// offset 19. The setter accepts 0, 1 or 6 bytes, copies them into the six-byte slot from 19
      /// to 24 and then records the length at 18. Any other length throws before anything is
      /// written.
      /// </summary>
      public byte[] DeviceAddress
      {
         get
         {
            byte[] array = new byte[LengthDeviceAddress];

            GetBytes( ( byte )FieldOffset.DeviceAddress, array );

            return array;
         }
         set
         {
            if( value.Length == 0 || value.Length == 1 || value.Length == 6 )
            {
               SetBytes( ( byte )FieldOffset.DeviceAddress, value );
               SetInt8U( ( byte )FieldOffset.LengthOfDeviceAddress, ( byte )value.Length );
            }
            else
            {
               throw new ArgumentException( "The device adress must be either 0, 1 or 6 bytes long" );
            }
         }
      }

      /// <summary>
      /// Only a stored 1 reads as true, and 0 or any other value reads as false. The setter writes
      /// only 0 or 1.
      /// </summary>
      public bool AckRequestStatus
      {
         get
         {
            return GetInt8U( ( byte )FieldOffset.AckRequestStatus ) == 1;
         }
         set
         {
            SetInt8U( ( byte )FieldOffset.AckRequestStatus, value ? ( byte )1 : ( byte )0 );
         }
      }

      public byte LengthMessage
      {
         get
         {
            return GetInt8U( ( byte )FieldOffset.LengthOfMessage );
         }
      }
      /// <summary>
      /// The getter returns LengthMessage bytes from offset 27, so a length byte of 5 yields
      /// offsets 27 to 31. The setter copies the bytes first and then stores value.Length as a
      /// byte.
      /// </summary>
      public byte[] Message
      {
         get
         {
            byte[] array = new byte[LengthMessage];

            GetBytes( ( byte )FieldOffset.Message, array );

            return array;
         }
         set
         {
            SetBytes( ( byte )FieldOffset.Message, value );

            // This is up to the user to check, we don't have the knowledge.
            // Cannot be greater than 32-(bytes used to send message-LengthMessage)
            SetInt8U( ( byte )FieldOffset.LengthOfMessage, ( byte )value.Length );
         }
      }

      /// <summary>
      /// Fields follow the command byte: channel at 17, address length at 18, then a fixed six-byte
      /// address slot from 19 to 24 whatever the actual length. After that come the acknowledgement
      /// flag at 25, the message length at 26 and the message from 27.
      /// </summary>
      private enum FieldOffset : short
      {
         TransportChannel = 17,
         LengthOfDeviceAddress = 18,
         DeviceAddress = 19,
         AckRequestStatus = 25,
         LengthOfMessage = 26,
         Message = 27,
      }
      private enum FieldSize : short
      {
         TransportChannel = 1,
         LengthOfDeviceAddress = 1,
         DeviceAddress = 6,
         AckRequestStatus = 1,
         LengthOfMessage = 1,
      }
   }
   public class RelayWACPCfm : WacpProfile
   {
      public RelayWACPCfm( byte[] data, bool crcCheck ) : base( WacpRelayCommand.RelayWACPCfm, data, crcCheck ) { }

      /// <summary>
      /// The status byte at 17 pushes every following field one byte later than in RelayWACPReq.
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

      public WacpTransportChannel TransportChannel
      {
         get
         {
            return ( WacpTransportChannel )GetInt8U( ( byte )FieldOffset.TransportChannel );
         }
         set
         {
            SetInt8U( ( byte )FieldOffset.TransportChannel, ( byte )value );
         }
      }

      public byte LengthDeviceAddress
      {
         get
         {
            return GetInt8U( ( byte )FieldOffset.LengthOfDeviceAddress );
         }
      }
      /// <summary>
      /// Unlike the request, the setter accepts only 1 or 6 bytes, so an empty address throws
      /// ArgumentException. Accepted bytes go into the slot from 20 to 25 and the length into 19.
      /// </summary>
      public byte[] DeviceAddress
      {
         get
         {
            byte[] array = new byte[LengthDeviceAddress];

            GetBytes( ( byte )FieldOffset.DeviceAddress, array );

            return array;
         }
         set
         {
            if( value.Length == 1 || value.Length == 6 )
            {
               SetBytes( ( byte )FieldOffset.DeviceAddress, value );
               SetInt8U( ( byte )FieldOffset.LengthOfDeviceAddress, ( byte )value.Length );
            }
            else
            {
               throw new ArgumentException( "The device adress must be either 1 or 6 bytes long" );
            }
         }
      }

      public bool AckRequestStatus
      {
         get
         {
            return GetInt8U( ( byte )FieldOffset.AckRequestStatus ) == 1;
         }
         set
         {
            SetInt8U( ( byte )FieldOffset.AckRequestStatus, value ? ( byte )1 : ( byte )0 );
         }
      }

      public byte LengthMessage
      {
         get
         {
            return GetInt8U( ( byte )FieldOffset.LengthOfMessage );
         }
      }
      /// <summary>
      /// Read from offset 28 for the length stored at 27, so a length of 3 returns offsets 28 to
      /// 30.
      /// </summary>
      public byte[] Message
      {
         get
         {
            byte[] array = new byte[LengthMessage];

            GetBytes( ( byte )FieldOffset.Message, array );

            return array;
         }
         set
         {
            SetBytes( ( byte )FieldOffset.Message, value );

            // This is up to the user to check, we don't have the knowledge.
            // Cannot be greater than 32-(bytes used to send message-LengthMessage)
            SetInt8U( ( byte )FieldOffset.LengthOfMessage, ( byte )value.Length );
         }
      }

      private enum FieldOffset : short
      {
         Status = 17,
         TransportChannel = 18,
         LengthOfDeviceAddress = 19,
         DeviceAddress = 20,
         AckRequestStatus = 26,
         LengthOfMessage = 27,
         Message = 28,
      }
      private enum FieldSize : short
      {
         Status = 1,
         TransportChannel = 1,
         LengthOfDeviceAddress = 1,
         DeviceAddress = 6,
         AckRequestStatus = 1,
         LengthOfMessage = 1,
      }
   }
   /// <summary>
   /// Uses the same layout as RelayWACPReq up to the acknowledgement flag at 25, but carries no
   /// message length or message.
   /// </summary>
   public class RebootSwitchWACPReq : WacpProfile
   {
      public RebootSwitchWACPReq( HidDevice dev, uint dest ) : base( WacpRelayCommand.RebootSwitchWACPReq, dev, dest ) { }

      public WacpTransportChannel TransportChannel
      {
         get
         {
            return ( WacpTransportChannel )GetInt8U( ( byte )FieldOffset.TransportChannel );
         }
         set
         {
            SetInt8U( ( byte )FieldOffset.TransportChannel, ( byte )value );
         }
      }

      public byte LengthDeviceAddress
      {
         get
         {
            return GetInt8U( ( byte )FieldOffset.LengthOfDeviceAddress );
         }
      }
      /// <summary>
      /// Accepts 0, 1 or 6 bytes like the relay request, writing them from offset 19 and the length
      /// at 18.
      /// </summary>
      public byte[] DeviceAddress
      {
         get
         {
            byte[] array = new byte[LengthDeviceAddress];

            GetBytes( ( byte )FieldOffset.DeviceAddress, array );

            return array;
         }
         set
         {
            if( value.Length == 0 || value.Length == 1 || value.Length == 6 )
            {
               SetBytes( ( byte )FieldOffset.DeviceAddress, value );
               SetInt8U( ( byte )FieldOffset.LengthOfDeviceAddress, ( byte )value.Length );
            }
            else
            {
               throw new ArgumentException( "The device adress must be either 0, 1 or 6 bytes long" );
            }
         }
      }

      public bool AckRequestStatus
      {
         get
         {
            return GetInt8U( ( byte )FieldOffset.AckRequestStatus ) == 1;
         }
         set
         {
            SetInt8U( ( byte )FieldOffset.AckRequestStatus, value ? ( byte )1 : ( byte )0 );
         }
      }

      private enum FieldOffset : short
      {
         TransportChannel = 17,
         LengthOfDeviceAddress = 18,
         DeviceAddress = 19,
         AckRequestStatus = 25,
      }
      private enum FieldSize : short
      {
         TransportChannel = 1,
         LengthOfDeviceAddress = 1,
         DeviceAddress = 6,
         AckRequestStatus = 1,
      }
   }
   public class RebootSwitchWACPCfm : WacpProfile
   {
      public RebootSwitchWACPCfm( byte[] data, bool crcCheck ) : base( WacpRelayCommand.RebootSwitchWACPCfm, data, crcCheck ) { }

      private enum FieldOffset : short
      {
         Status = 17,
      }
      private enum FieldSize : short
      {
         Status = 1,
      }

      public byte Status
      {
         get
         {
            return GetInt8U( ( byte )FieldOffset.Status );
         }
      }
   }
   public class PollWACPReq : WacpProfile
   {
      public PollWACPReq( HidDevice dev, uint dest ) : base( WacpRelayCommand.PollWACPReq, dev, dest ) { }
   }
   /// <summary>
   /// A read-only view of a poll answer. Four status and counter bytes sit at 17 to 20, then the
   /// same channel, address, flag and message sequence as the relay packets, starting four bytes
   /// later than in RelayWACPReq.
   /// </summary>
   public class PollWACPCfm : WacpProfile
   {
      public PollWACPCfm( byte[] data, bool crcCheck ) : base( WacpRelayCommand.PollWACPCfm, data, crcCheck ) { }

      public byte MessageStatus
      {
         get
         {
            return GetInt8U( ( byte )FieldOffset.MessageStatus );
         }
      }
      public byte StackStatus
      {
         get
         {
            return GetInt8U( ( byte )FieldOffset.StackStatus );
         }
      }
      public byte MessageCount
      {
         get
         {
            return GetInt8U( ( byte )FieldOffset.MessageCount );
         }
      }
      public byte UpdateCount
      {
         get
         {
            return GetInt8U( ( byte )FieldOffset.UpdateCount );
         }
      }
      /// <summary>
      /// The byte at offset 21 is cast to the enum without checking that it names a defined member.
      /// </summary>
      public WacpTransportChannel TransportChannel
      {
         get
         {
            return ( WacpTransportChannel )GetInt8U( ( byte )FieldOffset.TransportChannel );
         }
      }

      public byte LengthDeviceAddress
      {
         get
         {
            return GetInt8U( ( byte )FieldOffset.LengthOfDeviceAddress );
         }
      }
      /// <summary>
      /// Returns as many bytes from offset 23 as the length byte at 22 gives, so a 6 returns
      /// offsets 23 to 28.
      /// </summary>
      public byte[] DeviceAddress
      {
         get
         {
            byte[] array = new byte[LengthDeviceAddress];

            GetBytes( ( byte )FieldOffset.DeviceAddress, array );

            return array;
         }
      }

      /// <summary>
      /// True only when the byte at offset 29 is exactly 1.
      /// </summary>
      public bool AckRequestStatus
      {
         get
         {
            return GetInt8U( ( byte )FieldOffset.AckRequestStatus ) == 1;
         }
      }

      public byte MessageLength
      {
         get
         {
            return GetInt8U( ( byte )FieldOffset.LengthOfMessage );
         }
      }
      /// <summary>
      /// Returns MessageLength bytes starting at offset 31, so a length of 0 gives an empty array.
      /// </summary>
      public byte[] Message
      {
         get
         {
            byte[] array = new byte[MessageLength];

            GetBytes( ( byte )FieldOffset.Message, array );

            return array;
         }
      }

      /// <summary>
      /// Offsets run contiguously from 17 to 31, with the address slot fixed at six bytes from 23
      /// to 28 whatever its recorded length.
      /// </summary>
      private enum FieldOffset : short
      {
         MessageStatus = 17,
         StackStatus = 18,
         MessageCount = 19,
         UpdateCount = 20,
         TransportChannel = 21,
         LengthOfDeviceAddress = 22,
         DeviceAddress = 23,
         AckRequestStatus = 29,
         LengthOfMessage = 30,
         Message = 31,
      }
      private enum FieldSize : short
      {
         MessageStatus = 1,
         StackStatus = 1,
         MessageCount = 1,
         UpdateCount = 1,
         TransportChannel = 1,
         LengthOfDeviceAddress = 1,
         DeviceAddress = 6,
         AckRequestStatus = 1,
         LengthOfMessage = 1,
      }
   }
}
