/*
 * Choices for how a disabled element looks: not dimmed, or dimmed out.
 */
namespace Norlebex.Chinook.UserInterface.Foundation
{
    public enum DisableEffectType
    {
        NoDim,
        DimOut
    }
}
