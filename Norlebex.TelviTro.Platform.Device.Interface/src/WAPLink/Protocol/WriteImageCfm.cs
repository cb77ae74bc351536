using System;
using System.Linq;

using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
	/// <summary>
	/// WriteImageCfm message.
	/// </summary>
	public class WriteImageCfm : Packet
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
		public WriteImageCfm(byte[] data, bool crcCheck)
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
		/// Indicates whether this WriteImageCfm is valid.
		/// </summary>
		public override bool IsValid
		{
			get
			{
              // Valid only with a status of 1, the display profile and a matching command.
              return base.IsValid &&
                   Header.Type == ProtocolType.DisplayControlProfile &&
                       Command == DisplayControl.DisplayControlWriteImageCfm &&
                       Status == 1;
			}
		}
	}
}
