using System;
using System.Linq;

using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
	/// <summary>
	/// SelectBeamCfm message.
	/// </summary>
	public class SelectBeamCfm : Packet
	{
		private enum FieldOffset : short
		{
			Command     = PACKET_HEADER_SIZE + 0,
			Status      = PACKET_HEADER_SIZE + 1,
		}

		private enum FieldSize : short
		{
			Command     = 1,
			Status      = 1,			
		}

		/// <summary>
		/// Initialize command from raw data.
		/// This is the constructor used by packet reader to parse incoming data.
		/// </summary>
		/// <param name="data">packet raw data</param>
		/// <param name="crcCheck">true=compare calculated CRC with packet</param>
		public SelectBeamCfm(byte[] data, bool crcCheck)
			: base(data, crcCheck)
		{
		}

		/// <summary>
		/// Get and set command field.
		/// </summary>
		public DisplayControl Command
		{
            get { return (DisplayControl)GetInt8U((uint)FieldOffset.Command); }
            set { SetInt8U((uint)FieldOffset.Command, (byte)value); }
		}

		/// <summary>
		/// Get and set Status field.
		/// </summary>
		public byte Status
		{
            get { return GetInt8U((uint)FieldOffset.Status); }
            set { SetInt8U((uint)FieldOffset.Status, value); }
		}

		/// <summary>
		/// Indicates whether this SelectBeamCfm is valid.
		/// </summary>
		public override bool IsValid
		{
			get
			{
              // Requires a status of 1 as well as a matching command and profile.
              return base.IsValid &&
                   Header.Type == ProtocolType.DisplayControlProfile &&
                       Command == DisplayControl.DisplayControlSelectBeamCfm &&
                       Status == 1;
			}
		}
	}
}
