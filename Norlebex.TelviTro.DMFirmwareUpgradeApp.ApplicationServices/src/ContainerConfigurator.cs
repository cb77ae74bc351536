/*
 * Wires the application-services layer into the dependency container, mapping each service,
 * workflow and stage-factory interface to its implementation so other code can resolve it by
 * interface. Long-lived services go through RegisterSingleton: presentation context, device
 * detection, tools, read-data, upgrade, compatibility, upgrade strategy and inventory. Each
 * workflow and its stage factory goes through RegisterType. UpgradeService below depends on this,
 * because it asks its workflow factory for IUpgradeUsbDeviceWorkflow and IUpgradeDmDeviceWorkflow,
 * and those resolve only through the pairs registered here.
 */
using Norlebex.Chinook.UiFramework.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Repository;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.FmSuccessware;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Infrastructure;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Dm;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Usb;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Tools;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.Dm;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.Usb;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices
{
    public class ContainerConfigurator : IContainerConfigurator
    {
        /// <summary>
        /// Only adds mappings and resolves nothing itself, so a missing or mismatched pair does not
        /// fail here but only when that interface is first requested.
        /// </summary>
        public void Configure(IContainerRegistration containerRegistration)
        {
            // Presentation
            containerRegistration.RegisterSingleton<IWorkflowWithBackgroundTaskContext, WorkflowWithBackgroundTaskContext>();

            // Applications
            containerRegistration.RegisterSingleton<IDetectDmDeviceService, DetectDmDeviceService>();
            containerRegistration.RegisterSingleton<IDetectUsbDeviceService, DetectUsbDeviceService>();
            containerRegistration.RegisterSingleton<IToolsService, ToolsService>();

            // Each read path pairs a workflow with a stage factory for the same transport, USB or
            // DM, and both halves are registered with RegisterType, unlike the ReadDataService
            // that starts them.
            containerRegistration.RegisterSingleton<IReadDataService, ReadDataService>();
            containerRegistration.RegisterType<IReadDataFromUsbDeviceWorkflow, ReadDataFromUsbDeviceWorkflow>();
            containerRegistration.RegisterType<IReadDataFromUsbDeviceStageFactory, ReadDataFromUsbDeviceStageFactory>();

            containerRegistration.RegisterType<IReadDataFromDmDeviceWorkflow, ReadDataFromDmDeviceWorkflow>();
            containerRegistration.RegisterType<IReadDataFromDmDeviceStageFactory, ReadDataFromDmDeviceStageFactory>();

            // UpgradeService keeps per-command running state in its fields, which is why it is a
            // singleton, while the USB and DM upgrade workflows it starts are requested from the
            // factory on every command execution.
            containerRegistration.RegisterSingleton<IUpgradeService, UpgradeService>();
            containerRegistration.RegisterType<IUpgradeUsbDeviceWorkflow, UpgradeUsbDeviceWorkflow>();
            containerRegistration.RegisterType<IUpgradeUsbDeviceStageFactory, UpgradeUsbDeviceStageFactory>();

            containerRegistration.RegisterType<IUpgradeDmDeviceWorkflow, UpgradeDmDeviceWorkflow>();
            containerRegistration.RegisterType<IUpgradeDmDeviceStageFactory, UpgradeDmDeviceStageFactory>();

            containerRegistration.RegisterSingleton<ICompatibilityService, CompatibilityService>();
            containerRegistration.RegisterSingleton<IUpgradeStrategyService, UpgradeStrategyService>();

            // The inventory service, repository, serializer and deserializer are singletons,
            // whereas the save, ask-save-changes, open, delete-selected and detect-and-add
            // workflows are RegisterType mappings.
            containerRegistration.RegisterSingleton<IInventoryService, InventoryService>();
            containerRegistration.RegisterSingleton<IInventoryRepository, InventoryRepository>();
            containerRegistration.RegisterSingleton<IInventorySerializer, InventorySerializer>();
            containerRegistration.RegisterSingleton<IInventoryDeserializer, InventoryDeserializer>();
            containerRegistration.RegisterType<ISaveInventoryWorkflow, SaveInventoryWorkflow>();
            containerRegistration.RegisterType<IAskSaveChangesWorkflow, AskSaveChangesWorkflow>();
            containerRegistration.RegisterType<IOpenInventoryWorkflow, OpenInventoryWorkflow>();
            containerRegistration.RegisterType<IDeleteSelectedDevicesWorkflow, DeleteSelectedDevicesWorkflow>();
            containerRegistration.RegisterType<IDetectAndAddDeviceWorkflow, DetectAndAddDeviceWorkflow>();

            // Of the interfaces named as services, this is the only one registered with
            // RegisterType rather than RegisterSingleton.
            containerRegistration.RegisterType<IFmSuccesswareService, FmSuccesswareService>();
        }
    }
}
