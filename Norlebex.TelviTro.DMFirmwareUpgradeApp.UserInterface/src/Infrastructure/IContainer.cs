namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Infrastructure
{
    /// <summary>
    /// Lets the user interface layer resolve views, view models and services from the container.
    /// </summary>
    public interface IContainer
    {
        T Resolve<T>();
    }
}
