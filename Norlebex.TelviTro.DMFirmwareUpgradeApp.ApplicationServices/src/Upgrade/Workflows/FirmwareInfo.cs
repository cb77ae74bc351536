/*
 * Holds the firmware list offered for selection, which Update rebuilds from the given firmwares
 * and the target device. Items are sorted newest version first, the first is flagged as latest and
 * pre-selected, and any item whose version equals the device's current version is flagged as
 * current. For versions 1.2, 2.0 and 1.5 on a device at 1.5, the list becomes 2.0, 1.5, 1.2, with
 * 2.0 latest and selected and 1.5 current.
 */
using Norlebex.Chinook.UiFramework.Common;
using System.Collections.Generic;
using System.Linq;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.General.Presentation.Collections;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows
{
    public class FirmwareInfo : ValidatableBase, IFirmwaresInfo
    {
        private readonly UpdatingState _updatingState;
        private readonly ReferenceTypeRangeAndValue<IFirmwareItem> _validFirmwares;

        public FirmwareInfo()
        {
            _updatingState = new UpdatingState();
            _validFirmwares = new ReferenceTypeRangeAndValue<IFirmwareItem>(_updatingState, null);
        }

        public ICollectionView<IFirmwareItem> Firmwares => _validFirmwares.CollectionView;

        public void Update(IEnumerable<Firmware> firmwares, IDevice device)
        {
            using (_updatingState.MarkAsUpdating())
            {
                UpdateIsValid(true);

                var items = firmwares.OrderByDescending(firmware => firmware.Version).Select(firmware => new FirmwareItem(firmware)).ToList();

                if (items.Any())
                {
                    items.First().IsLatest = true;
                }

                foreach (var item in items)
                {
                    if (item.Version == device.FirmwareVersion)
                    {
                        item.IsCurrent = true;
                    }
                }

                // With no firmwares, no item is flagged and the selected value passed here is
                // null.
                _validFirmwares.Update(items, items.FirstOrDefault());
            }
        }
    }
}
