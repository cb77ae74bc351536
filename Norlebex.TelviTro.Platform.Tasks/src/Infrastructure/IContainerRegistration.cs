namespace Norlebex.TelviTro.Platform.Tasks.Infrastructure
{
    /// <summary>
    /// Registers the services of the platform tasks layer.
    /// </summary>
    public interface IContainerRegistration
    {
        void RegisterType<TFrom, TTo>() where TTo : TFrom;

        void RegisterSingleton<TFrom, TTo>() where TTo : TFrom;

        void RegisterSingletonInstance<T>(T instance);
    }
}
