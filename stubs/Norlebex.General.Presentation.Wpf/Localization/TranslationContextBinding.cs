// Stand-in for the maker's shared Norlebex.General.Presentation library: binding to the translation context an element inherits.
using System.Windows;
using System.Windows.Data;

namespace Norlebex.General.Presentation.Localization
{
    public static class TranslationContextBinding
    {
        /// <summary>
        /// A new binding to the translation context inherited by the target element.
        /// </summary>
        public static BindingBase DefaultTranslationContext
        {
            get
            {
                return new Binding
                {
                    RelativeSource = RelativeSource.Self,
                    Path = new PropertyPath(TranslationContext.TranslationProviderProperty)
                };
            }
        }
    }
}
