/*
 * Maps the platform user interface service interfaces to their implementations in the container.
 * The dialog service is registered first but depends on the disable effect service and the window
 * factory registered after it. Its logging service is not among these registrations.
 */
using Norlebex.Chinook.UserInterface;
using Norlebex.TelviTro.Platform.Library.Presentation.DpiScaling;
using Norlebex.TelviTro.Platform.UserInterface.Infrastructure;
using FoundationDisableEffect=Norlebex.Chinook.UserInterface.Foundation;
namespace Norlebex.TelviTro.Platform.UserInterface
{
    public class ContainerConfigurator : IContainerConfigurator
    {
        public void Configure(IContainerRegistration containerRegistration)
        {
            containerRegistration.RegisterType<IDialogWindowService, DialogWindowService>();
            containerRegistration.RegisterType<FoundationDisableEffect.IDisableEffectService, FoundationDisableEffect.DisableEffectService>();
            // The window factory given to the dialog service comes from the Foundation namespace,
            // which is aliased here as FoundationDisableEffect.
            containerRegistration.RegisterType<IDialogWindowServiceWindowFactory, FoundationDisableEffect.WindowFactory>();
            containerRegistration.RegisterType<IWindowOwnerService, WindowOwnerService>();
            containerRegistration.RegisterType<IWindowModalityServiceManagement, WindowModalityService>();
            containerRegistration.RegisterType<IPerMonitorWindowScalerFactory, PerMonitorWindowScalerFactory>();
            containerRegistration.RegisterType<FoundationDisableEffect.IScaleSettingsService, FoundationDisableEffect.ScaleSettingsService>();
        }
    }
}
