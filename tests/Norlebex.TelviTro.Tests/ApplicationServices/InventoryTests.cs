/*
 * Checks the in-memory inventory's change and selection events, its lookup by device type and
 * serial number, and deleting the selected items.
 */
using System.Linq;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory;
using Xunit;

namespace Norlebex.TelviTro.Tests.ApplicationServices
{
    public class InventoryTests
    {
        [Fact]
        public void AddedItemsReportEditsAndSelection()
        {
            var inventory = new Inventory();
            int changes = 0, selections = 0;
            inventory.InventoryChanged += (s, e) => changes++;
            inventory.SelectionChanged += (s, e) => selections++;

            var item = inventory.AddNew("Roger Pen", "1234AB", null, null, "2.1.0");
            Assert.True(changes > 0);

            // Counting restarts here: one edit between BeginEdit and EndEdit, then selecting, must
            // together raise one change and one selection, so selecting is not counted as an
            // inventory change.
            changes = 0;
            item.BeginEdit();
            item.ClientName = "Muster";
            item.EndEdit();
            item.IsSelected = true;

            Assert.Equal(1, changes);
            Assert.Equal(1, selections);
            Assert.True(inventory.HasSelectedItems);
            // The lookup ignores case and surrounding spaces.
            Assert.Same(item, inventory.FindItemWith(" roger pen ", "1234ab"));
        }

        [Fact]
        public void DeleteSelectedRemovesOnlySelectedItems()
        {
            var inventory = new Inventory();
            var kept = inventory.AddNew("Roger Pen", "1", null, null, null);
            inventory.AddNew("Roger Pen", "2", null, null, null).IsSelected = true;
            // Subscribed after the adds, so only the deletion's changes are counted.
            var changes = 0;
            inventory.InventoryChanged += (s, e) => changes++;

            inventory.DeleteSelected();

            Assert.Equal(new IInventoryItem[] { kept }, inventory.Items.ToArray());
            Assert.True(changes > 0);
            Assert.False(inventory.HasSelectedItems);
        }
    }
}
