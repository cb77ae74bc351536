// Stand-in for the maker's shared Norlebex.General.Presentation library: region manager and the XAML attached properties that declare regions.
using System.Collections.Generic;
using System.Windows;
using Norlebex.General.Core;

namespace Norlebex.General.Presentation.Composite
{
    /// <summary>
    /// XAML declares a region with RegionManager.RegionName on a control; the manager comes from
    /// the inherited RegionManager.RegionManager property set on an ancestor (usually bound to the
    /// shell view model). The control is attached as soon as both are known.
    /// </summary>
    public class RegionManager : IRegionManager, IRegionCollection
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionTargetChanged));

        public static readonly DependencyProperty RegionManagerProperty = DependencyProperty.RegisterAttached(
            "RegionManager", typeof(IRegionManager), typeof(RegionManager),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, OnRegionTargetChanged));

        private static readonly DependencyProperty AttachedRegionProperty = DependencyProperty.RegisterAttached(
            "AttachedRegion", typeof(IRegion), typeof(RegionManager), new PropertyMetadata(null));

        private readonly RegionAdapterMappings _regionAdapterMappings;
        private readonly Dictionary<string, Region> _regions = new Dictionary<string, Region>();

        public RegionManager(RegionAdapterMappings regionAdapterMappings)
        {
            _regionAdapterMappings = Guard.ArgumentNotNull(regionAdapterMappings, "regionAdapterMappings");
        }

        public IRegionCollection Regions
        {
            get { return this; }
        }

        IRegion IRegionCollection.this[string regionName]
        {
            get { return GetOrCreateRegion(regionName); }
        }

        bool IRegionCollection.ContainsRegionWithName(string regionName)
        {
            return _regions.ContainsKey(regionName);
        }

        public static string GetRegionName(DependencyObject target)
        {
            return (string)target.GetValue(RegionNameProperty);
        }

        public static void SetRegionName(DependencyObject target, string value)
        {
            target.SetValue(RegionNameProperty, value);
        }

        public static IRegionManager GetRegionManager(DependencyObject target)
        {
            return (IRegionManager)target.GetValue(RegionManagerProperty);
        }

        public static void SetRegionManager(DependencyObject target, IRegionManager value)
        {
            target.SetValue(RegionManagerProperty, value);
        }

        /// <summary>
        /// Connects the control to the region through the adapter for its type. A control is
        /// attached once.
        /// </summary>
        public void AttachRegionTarget(string regionName, DependencyObject regionTarget)
        {
            if (regionTarget.GetValue(AttachedRegionProperty) != null)
            {
                return;
            }

            var region = GetOrCreateRegion(regionName);
            _regionAdapterMappings.GetMapping(regionTarget.GetType()).Attach(region, regionTarget);
            regionTarget.SetValue(AttachedRegionProperty, region);
        }

        private Region GetOrCreateRegion(string regionName)
        {
            Guard.ArgumentNotNull(regionName, "regionName");
            Region region;
            if (!_regions.TryGetValue(regionName, out region))
            {
                region = new Region(regionName);
                _regions.Add(regionName, region);
            }

            return region;
        }

        private static void OnRegionTargetChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var regionName = GetRegionName(target);
            var regionManager = GetRegionManager(target) as RegionManager;
            if (regionName != null && regionManager != null)
            {
                regionManager.AttachRegionTarget(regionName, target);
            }
        }
    }
}
