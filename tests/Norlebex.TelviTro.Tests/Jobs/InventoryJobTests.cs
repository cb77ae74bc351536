/*
 * Drives the inventory service as a user would, through JobsHost, whose scripted user answers
 * prompts from properties the test sets (file to save or open, whether to delete, whether to save
 * changes) and records in Seen each prompt shown. The first test builds an inventory by hand,
 * saves it as .xlsx and .xls, then checks with a second host on the same UserSettings which file
 * is loaded at start; the second adds devices by USB and DM detection. Each test instance has its
 * own temporary folder, removed in Dispose.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Configuration;
using Norlebex.TelviTro.DeviceStandIn;
using NPOI.HSSF.UserModel;
using Xunit;

namespace Norlebex.TelviTro.Tests.Jobs
{
    /// <summary>
    /// The equipment inventory through the inventory service's commands (the ones its view
    /// model wraps), pressed only when they are enabled.
    /// </summary>
    [Collection("Jobs")]
    public class InventoryJobTests : IDisposable
    {
        private readonly DirectoryInfo _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));

        public void Dispose()
        {
            _folder.Delete(true);
        }

        [Fact]
        public void InventoryIsKeptInExcelFilesAndReopensAtStart()
        {
            var settings = new UserSettings();
            var xlsx = new FileInfo(Path.Combine(_folder.FullName, "school.xlsx"));
            var xls = new FileInfo(Path.Combine(_folder.FullName, "school.xls"));
            using (var host = new JobsHost(settings))
            {
                var inventory = host.Resolve<IInventoryService>();
                JobsHost.Press(inventory.CreateNewInventoryCommand);
                AddByHand(inventory, "Roger Pen", "1234AB");
                AddByHand(inventory, "Roger Touchscreen Mic", "5678CD");

                // Closing with unsaved edits asks to save them; the scripted answer leaves the
                // inventory open, and the main window's closing is then canceled for the same
                // reason, each adding SavePendingChanges to Seen.
                JobsHost.Press(inventory.CloseInventoryCommand);
                var closing = new CancelEventArgs();
                host.Resolve<IApplicationEventBus>().RaiseMainWindowClosing(this, closing);
                Assert.True(closing.Cancel);
                Assert.True(inventory.HasUnsavedChanges);

                // The first Save as is prompted with an empty name because no file is attached
                // yet; the second shows school.xlsx, the file just saved.
                host.User.FileToSave = xlsx;
                JobsHost.Press(inventory.SaveAsInventoryCommand);
                host.User.FileToSave = xls;
                JobsHost.Press(inventory.SaveAsInventoryCommand);
                // Selects 1234AB for deletion; declining at AreYouSure keeps both items, and
                // accepting then removes it.
                inventory.CurrentInventory.ObserableItems.First().IsSelected = true;
                host.User.ReallyDelete = false;
                JobsHost.Press(inventory.DeleteSelectedDevicesCommand);
                Assert.Equal(2, inventory.CurrentInventory.Items.Count());
                host.User.ReallyDelete = true;
                JobsHost.Press(inventory.DeleteSelectedDevicesCommand);
                // Save writes to school.xls, the file last saved as, so the .xls holds only 5678CD
                // while the .xlsx keeps both; closing then needs no prompt.
                JobsHost.Press(inventory.SaveInventoryCommand);
                JobsHost.Press(inventory.CloseInventoryCommand);
                Assert.Null(inventory.CurrentInventory);

                host.User.FileToOpen = xlsx;
                JobsHost.Press(inventory.OpenInventoryCommand);
                Assert.Equal(new[] { "1234AB", "5678CD" }, inventory.CurrentInventory.Items.Select(i => i.SerialNumber));
                // the program ends, and with it its lock on the file
                host.Resolve<IInventoryRepository>().CloseInventory();
                Assert.Equal(new[] { "SavePendingChanges", "SavePendingChanges", "Save as ''", "Save as 'school.xlsx'", "AreYouSure", "AreYouSure", "Open" }, host.User.Seen);
            }

            // The same settings object carries over, so this host starts with school.xlsx, the
            // file last opened, already loaded.
            using (var host = new JobsHost(settings))
            {
                var inventory = host.Resolve<IInventoryService>();
                Assert.Equal(xlsx.FullName, inventory.AssociatedFile.FullName);
                Assert.Equal(2, inventory.CurrentInventory.Items.Count());

                host.User.FileToOpen = xls;
                JobsHost.Press(inventory.OpenInventoryCommand);
                Assert.Equal("5678CD", inventory.CurrentInventory.Items.Single().SerialNumber);
                // A sheet that is not an inventory raises FormatMismatch and leaves school.xls
                // attached.
                host.User.FileToOpen = NotAnInventory();
                JobsHost.Press(inventory.OpenInventoryCommand);
                Assert.Equal(xls.FullName, inventory.AssociatedFile.FullName);
                // an edit declined at the save prompt stays pending when the open is then canceled
                AddByHand(inventory, "Roger Pen", "9012EF");
                host.User.SaveChanges = UserResponse.No;
                host.User.FileToOpen = null;
                JobsHost.Press(inventory.OpenInventoryCommand);
                Assert.True(inventory.HasUnsavedChanges);
                // Seen restarts with each host: two opens, the mismatch, then the save prompt and
                // the canceled open.
                Assert.Equal(new[] { "Open", "Open", "FormatMismatch", "SavePendingChanges", "Open" }, host.User.Seen);
                host.Resolve<IInventoryRepository>().CloseInventory();
            }
        }

        [Fact]
        public void DevicesAreAddedByDetectionFromUsbAndDmOnce()
        {
            using (var host = new JobsHost())
            {
                var inventory = host.Resolve<IInventoryService>();
                JobsHost.Press(inventory.CreateNewInventoryCommand);
                host.Plug(Arm9Accessory.AudioDongle(0x1001, "AD1234", "2.1.0", "Muster", "Erika").Plug);
                JobsHost.Press(inventory.DetectUsbDeviceCommand);
                host.Plug(DmRelay.Inspiro(0x3003, "IN4455", DmReceiver.Receiver(0x4004, "DM7788", "1.0.0", "Bianchi")).Plug);
                JobsHost.Press(inventory.DetectDmDeviceCommand);
                // A DM detection adds the receiver and selects it.
                Assert.Equal("DM7788", inventory.SelectedItem.SerialNumber);
                inventory.SelectedItem = null;
                // Detecting the same receiver again prompts AddAgain; the inventory still holds it
                // once and selects it again.
                JobsHost.Press(inventory.DetectDmDeviceCommand);

                // The DM receiver has no first name, so its fourth field is empty.
                Assert.Equal(new[] { "Audio Dongle|AD1234|Muster|Erika|2.1.0", "DM Receiver|DM7788|Bianchi||1.0.0" },
                    inventory.CurrentInventory.Items.Select(i => string.Join("|", i.DeviceType, i.SerialNumber, i.ClientName, i.ClientFirstName, i.FirmwareVersion)));
                Assert.Equal("DM7788", inventory.SelectedItem.SerialNumber);
                Assert.True(inventory.HasUnsavedChanges);
                Assert.Equal("AddAgain", host.User.Seen.Last());
            }
        }

        private static void AddByHand(IInventoryService inventory, string deviceType, string serialNumber)
        {
            JobsHost.Press(inventory.AddNewDeviceCommand);
            var item = inventory.SelectedItem;
            item.BeginEdit();
            item.DeviceType = deviceType;
            item.SerialNumber = serialNumber;
            item.EndEdit();
        }

        /// <summary>
        /// An .xls with one sheet named Prices holding a single Price cell, which the service
        /// refuses as an inventory.
        /// </summary>
        private FileInfo NotAnInventory()
        {
            var file = new FileInfo(Path.Combine(_folder.FullName, "prices.xls"));
            var workbook = new HSSFWorkbook();
            workbook.CreateSheet("Prices").CreateRow(0).CreateCell(0).SetCellValue("Price");
            using (var stream = file.Create())
            {
                workbook.Write(stream);
            }
            return file;
        }
    }
}
