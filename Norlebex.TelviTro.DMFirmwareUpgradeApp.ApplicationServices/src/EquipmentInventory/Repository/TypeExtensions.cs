/*
 * Maps a CLR type to a ProjectionType; only string and nullable DateTime are accepted.
 */
using System;
using System.Globalization;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Repository
{
    internal static class TypeExtensions
    {
        public static ProjectionType ToProjectionType(this Type type)
        {
            if (type == typeof(string))
            {
                return ProjectionType.String;
            }
            else if (type == typeof(DateTime?))
            {
                return ProjectionType.Date;
            }

            // Any other type, non-nullable DateTime included, throws with the type's full name.
            throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Type {0} not supported for excel serialization", type.FullName));
        }
    }
}
