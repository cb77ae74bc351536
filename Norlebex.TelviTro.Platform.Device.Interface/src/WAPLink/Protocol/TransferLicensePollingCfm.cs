/*
 * Interprets the confirmation a device returns when it is polled about a license transfer. The
 * payload is a command byte at offset 16 and a status byte at 17. IsHeaderValid combines the base
 * check with the license-transfer type and the polling-confirmation command. Each Is... property
 * adds one status value on top of that, so at most one of them is true for a packet. IsValid is
 * true when any of them is, which means a status outside 0 to 5 counts as invalid even when the
 * header is sound.
 */
using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
   public class TransferLicensePollingCfm : Packet
   {
      public TransferLicensePollingCfm( byte[] data, bool crcCheck ) : base( data, crcCheck )
      {
         Command = RogerLicenseTransferControlCommand.TransferLicensePollingCfm;
         Header.Length = 2;
      }

      private enum FieldOffset : short
      {
         Command = 16,
         Status  = 17,
      }
      private enum FieldSize : short
      {
         Command = 1,
         Status  = 1,
      }

      /// <summary>
      /// A status of 0 is a defined outcome: it reads as a transfer that is not possible at that
      /// moment, and it still passes IsValid.
      /// </summary>
      public enum StatusValues : byte
      {
         LicenseTransferNotPossibleAtThatMoment = 0,
         LicenseTransferIsASuccess = 1,
         LicenseTransferNoHIpresent = 2,
         LicenseTransferNoLicenseInTX = 3,
         LicenseTransferStalledBadStatus = 4,
         LicenseTransferIsOngoing = 5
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
      /// For example, status 5 makes IsTransferOngoing true and so IsValid true, while status 6
      /// matches none of the six checks and IsValid returns false.
      /// </summary>
      public override bool IsValid
      {
         get
         {
            return IsTransferASuccess || IsTransferOngoing ||
                  IsTransferNotPossibleStalled || IsTransferNotPossibleNoLicense ||
                  IsTransferNotPossibleNoHearinAid || IsTransferNotPossibleAtTheMoment;
         }
      }

      public bool IsHeaderValid
      {
         get
         {
            return base.IsValid && Header.Type == ProtocolType.RogerLicenseTransfer && Command == RogerLicenseTransferControlCommand.TransferLicensePollingCfm;
         }
      }
      /// <summary>
      /// Like its siblings, this reports false whenever the header check fails, whatever the status
      /// byte holds.
      /// </summary>
      public bool IsTransferASuccess
      {
         get
         {
            return IsHeaderValid && Status == ( byte )StatusValues.LicenseTransferIsASuccess;
         }
      }
      public bool IsTransferOngoing
      {
         get
         {
            return IsHeaderValid && Status == ( byte )StatusValues.LicenseTransferIsOngoing;
         }
      }

      public bool IsTransferNotPossibleStalled
      {
         get
         {
            return IsHeaderValid && Status == ( byte )StatusValues.LicenseTransferStalledBadStatus;
         }
      }
      public bool IsTransferNotPossibleNoLicense
      {
         get
         {
            return IsHeaderValid && Status == ( byte )StatusValues.LicenseTransferNoLicenseInTX;
         }
      }

      public bool IsTransferNotPossibleNoHearinAid
      {
         get
         {
            return IsHeaderValid && Status == ( byte )StatusValues.LicenseTransferNoHIpresent;
         }
      }
      public bool IsTransferNotPossibleAtTheMoment
      {
         get
         {
            return IsHeaderValid && Status == ( byte )StatusValues.LicenseTransferNotPossibleAtThatMoment;
         }
      }
   }
}
