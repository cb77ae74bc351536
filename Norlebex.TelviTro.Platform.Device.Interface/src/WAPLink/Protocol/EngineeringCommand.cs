namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
	/// <summary>
	/// Engineering Commands
	/// </summary>
	public enum EngineeringCommand : byte
	{
		//Engineering
		SetFmFrequencyReq 		= 0x01,
		/// <summary>
		/// Confirm follows the request at 0x02.
		/// </summary>
		SetFmFrequencyCfm 		= 0x02
	}
}
