/*
 * Builds the resource keys under which enum values are translated. Each key is a namespace derived
 * from the enum's type, optionally suffixed with an alternative meaning, followed by the value
 * name and a suffix for the translation type. The instance method serves
 * IEnumLocalizationKeyProvider for the translation manager Bootstrapper creates; the static
 * overloads expose the same steps.
 */
using System;
using Norlebex.General.Core;
using Norlebex.General.Presentation.Localization;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Localization
{
    public class EnumLocalizationKeyProvider : IEnumLocalizationKeyProvider
    {
        /// <summary>
        /// A null or empty alternativeMeaning selects the plain namespace. For example, value Red
        /// of Norlebex.Chinook.X.MyEnum with Short and no alternative gives
        /// Enums.X.MyEnum.Red.Short.
        /// </summary>
        public string GetEnumValueLocalizationKey(object enumValue, EnumTranslationType translationType, string alternativeMeaning)
        {
            enumValue.ArgumentNotNull("enumValue");
            return GetEnumValueLocalizationKey(
                string.IsNullOrEmpty(alternativeMeaning) 
                ? GetEnumLocalizationNamespaceFromType(enumValue.GetType()) 
                : GetEnumLocalizationNamespaceFromType(enumValue.GetType(), alternativeMeaning), enumValue, translationType);
        }

        /// <summary>
        /// A type in Norlebex.Chinook.X.MyEnum maps to "Enums.X.MyEnum.", and any other type to
        /// "Enums." + full name + ".". The result always ends with a dot, ready for the value name.
        /// Note that Replace removes every occurrence, not only the leading one.
        /// </summary>
        public static string GetEnumLocalizationNamespaceFromType(Type type)
        {
            type.ArgumentNotNull("type");
            var typeFullName = type.FullName;
            // FullName can be null, for example for a generic type parameter. The namespace is
            // then empty, and the key becomes the value name plus its suffix.
            if (string.IsNullOrEmpty(typeFullName))
            {
                return string.Empty;
            }

            // A type outside that prefix keeps its full name: Norlebex.TelviTro.A.Kind gives
            // Enums.Norlebex.TelviTro.A.Kind. A nested enum's FullName contains a plus sign, so
            // Norlebex.Chinook.X.Outer+Kind gives Enums.X.Outer+Kind.
            return typeFullName.StartsWith("Norlebex.Chinook.") 
                ? typeFullName.Replace("Norlebex.Chinook.", "Enums.") + "."
                : "Enums." + typeFullName + ".";
        }
        
        /// <summary>
        /// With alternativeMeaning "Alt", Norlebex.Chinook.X.MyEnum maps to "Enums.X.MyEnum_Alt.".
        /// </summary>
        public static string GetEnumLocalizationNamespaceFromType(Type type, string alternativeMeaning)
        {
            type.ArgumentNotNull("type");
            // The instance method only calls this overload after its IsNullOrEmpty check, so that
            // call path always passes.
            alternativeMeaning.ArgumentNotNullOrEmpty("alternativeMeaning");
            var typeFullName = type.FullName;
            if (string.IsNullOrEmpty(typeFullName))
            {
                return string.Empty;
            }

            // Outside the prefix, Norlebex.TelviTro.A.Kind with Alt gives
            // Enums.Norlebex.TelviTro.A.Kind_Alt., with the suffix still before the final dot.
            return typeFullName.StartsWith("Norlebex.Chinook.") 
                ? typeFullName.Replace("Norlebex.Chinook.", "Enums.") + "_" + alternativeMeaning + "."
                : "Enums." + typeFullName + "_" + alternativeMeaning + ".";
        }

        public static string GetEnumValueLocalizationKey(object enumValue, EnumTranslationType translationType)
        {
            enumValue.ArgumentNotNull("enumValue");
            return GetEnumValueLocalizationKey(GetEnumLocalizationNamespaceFromType(enumValue.GetType()), enumValue, translationType);
        }

        /// <summary>
        /// Concatenation uses the enum's ToString. A named value contributes its member name, an
        /// undefined value its number, and a combined flags value a comma-separated list.
        /// </summary>
        public static string GetEnumValueLocalizationKey(string enumLocalizationNamespace, object enumValue, EnumTranslationType translationType)
        {
            enumLocalizationNamespace.ArgumentNotNull("enumLocalizationNamespace");
            enumValue.ArgumentNotNull("enumValue");

            if (translationType == EnumTranslationType.Description)
            {
                return enumLocalizationNamespace + enumValue + ".Description";
            }

            if (translationType == EnumTranslationType.DescriptionTitle)
            {
                return enumLocalizationNamespace + enumValue + ".DescriptionTitle";
            }

            if (translationType == EnumTranslationType.Short)
            {
                return enumLocalizationNamespace + enumValue + ".Short";
            }

            // Any other translation type gets the bare key, for example Enums.X.MyEnum.Red.
            return enumLocalizationNamespace + enumValue;
        }
    }
}
