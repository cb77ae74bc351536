// Stand-in for the maker's shared Norlebex.General.Presentation library: which adapter serves which control type.
using System;
using System.Collections.Generic;
using Norlebex.General.Core;

namespace Norlebex.General.Presentation.Composite
{
    public class RegionAdapterMappings
    {
        private readonly Dictionary<Type, IRegionAdapter> _mappings = new Dictionary<Type, IRegionAdapter>();

        public void RegisterMapping(Type controlType, IRegionAdapter adapter)
        {
            Guard.ArgumentNotNull(controlType, "controlType");
            _mappings[controlType] = Guard.ArgumentNotNull(adapter, "adapter");
        }

        /// <summary>
        /// The adapter registered for the closest type in the control's inheritance chain.
        /// </summary>
        public IRegionAdapter GetMapping(Type controlType)
        {
            for (var type = controlType; type != null; type = type.BaseType)
            {
                IRegionAdapter adapter;
                if (_mappings.TryGetValue(type, out adapter))
                {
                    return adapter;
                }
            }

            throw new KeyNotFoundException("No region adapter is registered for " + controlType + ".");
        }
    }
}
