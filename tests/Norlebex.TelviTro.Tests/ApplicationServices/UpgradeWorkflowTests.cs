using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Threading;
using Norlebex.General.Presentation.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.Usb;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Xunit;

namespace Norlebex.TelviTro.Tests.ApplicationServices
{
    public class UpgradeWorkflowTests
    {
        [Fact]
        public void ContinueThroughTheWizardInstallsTheLatestFirmware()
        {
            var host = new ApplicationServicesHost();
            var devices = new FakeDeviceServices();
            var wizard = new ContinuingWizard();
            host.Container.RegisterSingletonInstance<IDeviceAccessorService>(devices);
            host.Container.RegisterSingletonInstance<IDeviceFirmwareService>(devices);
            host.Container.RegisterSingletonInstance<IUpgradeUsbDeviceWorkflowController>(wizard);

            var workflow = host.Resolve<IUpgradeUsbDeviceWorkflow>();
            workflow.Initialize();
            var result = workflow.Run();

            Assert.Equal(WorkflowResult.Successful, result);
            Assert.Equal("Prepare DetectDevice SelectFirmware InstallFirmware Finish", string.Join(" ", wizard.Stages));
            Assert.Equal(new[] { "install 2.0.0" }, devices.Calls);
        }

        /// <summary>
        /// Shows no screen; presses Continue on each stage it enters (a press nothing waits for is dropped).
        /// </summary>
        private class ContinuingWizard : IUpgradeUsbDeviceWorkflowController
        {
            public readonly List<EngineStage> Stages = new List<EngineStage>();

            public IDisposable CreateScreen(IUpgradeWizard wizard)
            {
                wizard.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName != "CurrentStage") return;
                    Stages.Add(wizard.CurrentStage);
                    Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => wizard.ContinueCommand.Execute(null)));
                };
                return new MemoryStream();
            }
        }
    }
}
