namespace Norlebex.TelviTro.Platform.UserInterface.Infrastructure
{
    /// <summary>
    /// Application facts the user interface shows, such as the window title and the About box.
    /// </summary>
    public interface IUserInterfaceEnvironment
    {
        string ApplicationName { get; }

        string ApplicationVersion { get; }
    }
}
