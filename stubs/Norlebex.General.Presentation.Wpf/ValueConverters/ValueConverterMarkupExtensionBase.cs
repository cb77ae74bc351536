// Stand-in for the maker's shared Norlebex.General.Presentation library: lets a converter be written inline in XAML.
using System;
using System.Windows.Markup;

namespace Norlebex.General.Presentation.ValueConverters
{
    /// <summary>
    /// Subclasses implement IValueConverter or IMultiValueConverter; as a markup extension the
    /// converter instance itself is the provided value.
    /// </summary>
    public abstract class ValueConverterMarkupExtensionBase : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
