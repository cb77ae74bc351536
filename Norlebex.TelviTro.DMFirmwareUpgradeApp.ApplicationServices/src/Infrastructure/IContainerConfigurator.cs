namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Infrastructure
{
    /// <summary>
    /// Registers a layer's services.
    /// </summary>
    public interface IContainerConfigurator
    {
        void Configure(IContainerRegistration containerRegistration);
    }
}
