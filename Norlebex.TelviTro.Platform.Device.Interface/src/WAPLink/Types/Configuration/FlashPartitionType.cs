/*
 * Lists flash partition selectors. FPT_ALL ORs manufacturing (0x01) with log/config (0x02) to give
 * 0x03.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration
{
	public enum FlashPartitionType : byte
	{
		MANUFACTURING_PARTITION = 0x01,
		LOG_CONFIG_PARTITION = 0x02,

		FPT_ALL = MANUFACTURING_PARTITION | LOG_CONFIG_PARTITION,
		ConfigDataFlash = LOG_CONFIG_PARTITION
	}
}
