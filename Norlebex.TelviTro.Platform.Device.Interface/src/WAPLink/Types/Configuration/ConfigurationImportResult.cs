using System.Collections.Generic;
using System.Linq;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration
{
    /// <summary>
    /// A class that describes the outcome of importing configuration data.
    /// </summary>
    public class ConfigurationImportResult
    {

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="items">The items that were imported.</param>
        /// <param name="layoutUpdated">Whether the layout of the hearing device is in sync with the imported parameters.</param>
        /// <param name="itemsIgnored">Number of items that were ignored during import.</param>
        /// <param name="itemsValueError">Number of items ignored because their value was out of range.</param>
        internal ConfigurationImportResult(IList<ConfigItem> items, bool layoutUpdated, int itemsIgnored, int itemsValueError)
        {
            // Stores the list reference given by the importer; it is not copied.
            Items = items;
            LayoutUpdated = layoutUpdated;
            // Counts items that had no match in the layout; ItemsValueError counts out-of-range
            // values separately.
            ItemsIgnored = itemsIgnored;
            ItemsValueError = itemsValueError;
        }

        /// <summary>
        /// A list of items successfully imported from the device.
        /// </summary>
        public IList<ConfigItem> Items { get; private set; }

        /// <summary>
        /// True when the imported configuration does not match the current layout of the hearing device.
        /// </summary>
        public bool LayoutUpdated { get; private set; }

        /// <summary>
        /// The number of configuration items that have been ignored. Meaning there was no matching
        /// item in the current layout.
        /// </summary>
        public int ItemsIgnored { get; private set; }

        /// <summary>
        /// The number of items that have been ignored since the imported value did not fall 
        /// within range as described by the layout this product.
        /// </summary>
        public int ItemsValueError { get; private set; }
    }
}
