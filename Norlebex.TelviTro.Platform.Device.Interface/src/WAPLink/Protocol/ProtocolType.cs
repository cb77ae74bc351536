namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
	/// <summary>
	/// Protocol Types
	/// </summary>
	public enum ProtocolType : byte
	{
	  //Control
	  Control = 0x01,

	  //Configuration
	  Configuration = 0x02,

	  //Command
	  Command = 0x03,

	  //Unused
	  Unused = 0x04,

	  //Engineering
	  Engineering = 0x05,

	  //FileSystem
	  FileSystem = 0x06,

	  //Download
	  Download = 0x07,

	  //Relay
	  Relay = 0x08,

	  //WFU Realy
	  WFURelay = 0x09,

	  //WACP Relay
	  WACPRelay = 0x0A,

	  //Bluetooth
	  Bluetooth = 0x0B,

	  //Roger License Transfer
	  RogerLicenseTransfer = 0x0C,
	  RogerLicense = RogerLicenseTransfer,

	  //Display Control
	  DisplayControlProfile = 0x0D,

	  // wap stack internal errors
	  Error = 0xFF
	}
}
