// Stand-in for the maker's shared Norlebex.TelviTro.Platform.UiFramework library: the captions wizard buttons can carry.
namespace Norlebex.TelviTro.Platform.UiFramework.Localization
{
    public enum BasicWord
    {
        Back,
        Continue,
        Cancel
    }
}
