/*
 * Models the request and confirmation packets that start a remote firmware update over the WFU
 * relay protocol. Each packet has a command byte at offset 16, and the confirmation adds a status
 * byte at 17. The request constructor stamps its own command. The confirmation is parsed from
 * received bytes and keeps whatever command byte arrived, so IsValid is what tells a matching
 * confirmation apart.
 */
using System;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
   public class StartRemoteWFUReq : Packet
   {
      public StartRemoteWFUReq( HidDevice dev, uint dest ) : base( dev, ProtocolType.WFURelay, dest )
      {
         Command = WfuRelayCommand.StartRemoteWfuReq;
      }

      private enum FieldOffset : short
      {
         Command = 16,
      }
      private enum FieldSize : short
      {
         Command = 1,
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

      public override bool IsValid
      {
         get
         {
            // These packets share ProtocolType.WFURelay with the relay-frame packets, so only the
            // command byte separates this request from them.
            return base.IsValid && Header.Type == ProtocolType.WFURelay && Command == WfuRelayCommand.StartRemoteWfuReq;
         }
      }
   }

   public class StartRemoteWFUCfm : Packet
   {
      /// <summary>
      /// Fields are read straight from data without further checks here, so check IsValid before
      /// trusting Status.
      /// </summary>
      public StartRemoteWFUCfm( byte[] data, bool crcCheck ) : base( data, crcCheck )
      {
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
            return base.IsValid && Header.Type == ProtocolType.WFURelay && Command == WfuRelayCommand.StartRemoteWfuCfm;
         }
      }
   }
}
