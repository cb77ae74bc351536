using System;
using System.Globalization;
using System.Windows.Data;
using Norlebex.General.Presentation.Localization;
using Norlebex.General.Presentation.ValueConverters;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.UiResources
{
	/// <summary>
	/// Shows an enum value (such as a failure reason) in the current language. The first value is
	/// the element's translation context, the second the enum value; without a translation manager
	/// the value's name is shown.
	/// </summary>
	public class EnumTranslationConverter : ValueConverterMarkupExtensionBase, IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			var translationManager = values[0] as ITranslationManager;
			var enumValue = values[1] as Enum;
			if (enumValue == null || translationManager == null)
			{
				return enumValue?.ToString();
			}

			return translationManager.TranslateEnum(enumValue, EnumTranslationType.Default, null);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			// One-way only.
			throw new NotSupportedException();
		}
	}
}
