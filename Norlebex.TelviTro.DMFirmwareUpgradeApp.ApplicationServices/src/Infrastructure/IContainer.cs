namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Infrastructure
{
    /// <summary>
    /// Resolves services for the application-services layer.
    /// </summary>
    public interface IContainer
    {
        T Resolve<T>();
    }
}
