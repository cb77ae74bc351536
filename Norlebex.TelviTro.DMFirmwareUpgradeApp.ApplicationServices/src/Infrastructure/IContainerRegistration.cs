namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Infrastructure
{
    /// <summary>
    /// Registers the services of the application-services layer.
    /// </summary>
    public interface IContainerRegistration
    {
        void RegisterType<TFrom, TTo>() where TTo : TFrom;
        void RegisterSingleton<TFrom, TTo>() where TTo : TFrom;
    }
}
