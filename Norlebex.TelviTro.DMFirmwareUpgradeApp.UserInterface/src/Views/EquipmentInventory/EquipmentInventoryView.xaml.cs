  /*
   * Code-behind for the equipment inventory view; it only loads the XAML-defined component.
   */
  using System.Windows.Controls;

#pragma warning disable 1591

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.EquipmentInventory
{
    public partial class EquipmentInventoryView
    {
        public EquipmentInventoryView()
        {
            InitializeComponent();
        }
    }
}
