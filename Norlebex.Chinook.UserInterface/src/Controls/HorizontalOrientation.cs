/*
 * Lists the two horizontal directions, left-to-right and right-to-left.
 */
namespace Norlebex.Chinook.UserInterface.Controls
{
    public enum HorizontalOrientation
    {
        LeftToRight,
        RightToLeft
    }
}
