/*
 * Lists configuration item data types, numbered implicitly from BOOL = 0 through RXLOAD = 13. The
 * aliases below point at those members, so reordering members changes the byte value of each type
 * and of its aliases.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration
{
	public enum ConfigItemType : byte
	{
		BOOL,
		INT8U,
		INT16U,
		INT32U,
		INT8S,
		INT16S,
		INT32S,
		CHL,
		PEGCHAR,
		CHAR,
		DSPCONFIG,
		MACADDRESS,
		MACADDRESSV2,
		RXLOAD,

		// Other names of the types above
		S16 = INT16S,
		U16 = INT16U,
		S32 = INT32S,
		U32 = INT32U,
		UINT16 = INT16U,
		UINT32 = INT32U,
		Enum8 = INT8U,
		String = CHAR,
		Channel = CHL
	}
}
