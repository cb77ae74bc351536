namespace Norlebex.TelviTro.Platform.UserInterface.Infrastructure
{
    /// <summary>
    /// Lets the platform user interface layer resolve services from the container.
    /// </summary>
    public interface IContainer
    {
        T Resolve<T>();
    }
}
