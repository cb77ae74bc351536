namespace Norlebex.TelviTro.Platform.Tasks.Infrastructure
{
    /// <summary>
    /// Configures the registrations of the platform tasks layer.
    /// </summary>
    public interface IContainerConfigurator
    {
        void Configure(IContainerRegistration containerRegistration);
    }
}
