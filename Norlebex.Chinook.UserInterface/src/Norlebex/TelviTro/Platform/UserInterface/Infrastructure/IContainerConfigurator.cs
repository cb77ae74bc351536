namespace Norlebex.TelviTro.Platform.UserInterface.Infrastructure
{
    /// <summary>
    /// Registers the platform user interface layer's types.
    /// </summary>
    public interface IContainerConfigurator
    {
        void Configure(IContainerRegistration containerRegistration);
    }
}
