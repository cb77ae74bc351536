/*
 * Five comparison operators, from LessThanOrEqualTo up to GreaterThanOrEqualTo.
 */
namespace Norlebex.TelviTro.Platform.Library.Presentation.Converters
{
	public enum EqualityOperator
	{
		LessThanOrEqualTo,
		LessThan,
		EqualTo,
		GreaterThan,
		GreaterThanOrEqualTo
	}
}
