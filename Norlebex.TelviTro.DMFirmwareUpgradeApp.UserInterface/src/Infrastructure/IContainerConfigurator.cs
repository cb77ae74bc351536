namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Infrastructure
{
    /// <summary>
    /// Registers the user interface layer's types.
    /// </summary>
    public interface IContainerConfigurator
    {
        void Configure(IContainerRegistration containerRegistration);
    }
}
