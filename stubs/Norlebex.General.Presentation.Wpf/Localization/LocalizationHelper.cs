// Stand-in for the maker's shared Norlebex.General.Presentation library: translation provider over the string resources of assemblies.
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Norlebex.General.Core;

namespace Norlebex.General.Presentation.Localization
{
    public static class LocalizationHelper
    {
        /// <summary>
        /// Loads each named assembly and reads texts from all its neutral .resources, with the
        /// usual satellite-assembly fallback per culture. Earlier assemblies win.
        /// </summary>
        public static ITranslationProvider CreateTranslationProvider(string[] resourceAssemblyNames)
        {
            Guard.ArgumentNotNull(resourceAssemblyNames, "resourceAssemblyNames");

            var resourceManagers = new List<ResourceManager>();
            foreach (var assemblyName in resourceAssemblyNames)
            {
                var assembly = Assembly.Load(assemblyName);
                foreach (var resourceName in assembly.GetManifestResourceNames())
                {
                    if (resourceName.EndsWith(".resources"))
                    {
                        resourceManagers.Add(new ResourceManager(resourceName.Substring(0, resourceName.Length - ".resources".Length), assembly));
                    }
                }
            }

            return new ResourceTranslationProvider(resourceManagers);
        }

        private class ResourceTranslationProvider : ITranslationProvider
        {
            private readonly List<ResourceManager> _resourceManagers;

            public ResourceTranslationProvider(List<ResourceManager> resourceManagers)
            {
                _resourceManagers = resourceManagers;
            }

            public bool TryGetTranslation(string key, CultureInfo language, out string translation)
            {
                foreach (var resourceManager in _resourceManagers)
                {
                    translation = resourceManager.GetString(key, language);
                    if (translation != null)
                    {
                        return true;
                    }
                }

                translation = null;
                return false;
            }
        }
    }
}
