/*
 * Builds a license-transfer packet for a device and destination whose only payload is the
 * TransferLicenseReq command byte at offset 16, which is read and written through Command.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
   public class TransferLicenseReq : Packet
   {
      public TransferLicenseReq( HidDevice dev, uint dest ) : base( dev, ProtocolType.RogerLicenseTransfer, dest )
      {
         Command = RogerLicenseTransferControlCommand.TransferLicenseReq;
         // The header length of 1 matches that single payload byte.
         Header.Length = 1;
      }

      private enum FieldOffset : short
      {
         Command = 16,
      }
      private enum FieldSize : short
      {
         Command = 1,
      }

      public RogerLicenseTransferControlCommand Command
      {
         get
         {
            return ( RogerLicenseTransferControlCommand )GetInt8U( ( byte )FieldOffset.Command );
         }
         set
         {
            SetInt8U( ( byte )FieldOffset.Command, ( byte )value );
         }
      }
   }
}
