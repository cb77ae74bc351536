using System.Windows.Forms;

namespace Norlebex.TelviTro.Platform.Tasks
{
    /// <summary>
    /// Adds the owner control for environments that show UI.
    /// </summary>
    public interface ITaskEnvironmentWithGUI : ITaskEnvironment
    {
        Control Owner { get; } // this owner control is implementing the suitable DragDrop methods
    }
}
