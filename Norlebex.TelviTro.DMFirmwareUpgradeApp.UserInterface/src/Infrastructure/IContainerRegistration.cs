namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Infrastructure
{
    /// <summary>
    /// Registrations the user interface layer makes in the container.
    /// </summary>
    public interface IContainerRegistration
    {
        /// <summary>
        /// A new instance on every resolve.
        /// </summary>
        void RegisterType<TFrom, TTo>() where TTo : TFrom;

        /// <summary>
        /// One shared instance, created on first resolve.
        /// </summary>
        void RegisterSingleton<TFrom, TTo>() where TTo : TFrom;

        void RegisterSingletonInstance<T>(T instance);
    }
}
