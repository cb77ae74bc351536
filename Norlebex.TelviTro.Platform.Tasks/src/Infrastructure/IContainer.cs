namespace Norlebex.TelviTro.Platform.Tasks.Infrastructure
{
    /// <summary>
    /// Resolves services for the platform tasks layer.
    /// </summary>
    public interface IContainer
    {
        T Resolve<T>();
    }
}
